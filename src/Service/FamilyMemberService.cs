/*
 * Handles member access through FamilyMemberDao. Save rejects a mobile phone number that the dao's
 * check fails and otherwise updates or inserts. FamilyService uses GetListByFamilyID when it loads
 * a family's members.
 */
using System.Collections.Generic;
using System.Linq;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Service
{
	public class FamilyMemberService
	{
		private FamilyMemberDao dao = new FamilyMemberDao();

		public FamilyMemberEntity Get(long memberid)
		{
			var q = dao.QueryByCondition<FamilyMemberEntity>(" AND MemberID = " + memberid);
			return q.FirstOrDefault();
		}
		public ReturnCode Save(FamilyMemberEntity entity)
		{
			ReturnCode rc=new ReturnCode();
			// When the check fails, the returned code is a new ReturnCode with only its Summary
			// set, and nothing is written.
			if (!dao.CheckMobilePhone(entity.MemberID,entity.MobilePhone))
			{
				rc.Summary = "该手机号码已被注册！";
				return rc;
			}

			// An ID of 0, or an ID with no row, inserts; otherwise the existing row is updated.
			if (entity.MemberID != 0 && dao.Exists(entity.MemberID))
			{
				rc = dao.Update(entity);
			}
			else
			{
				rc = dao.Add(entity);
			}
			return rc;
		}

		public bool CheckMobilePhone(long memberid, string mobilePhone)
		{
			return dao.CheckMobilePhone(memberid, mobilePhone);
		}

		internal List<FamilyMemberEntity> GetListByFamilyID(long familyid, MemberType memberType)
		{
			string sql = " AND FamilyID = " + familyid;
			// MemberType.None means no type filter; for example, Master appends " AND MemberType =
			// 1".
			if (memberType != MemberType.None)
			{
				sql += " AND MemberType = " + (int)memberType;
			}
			return dao.QueryByCondition<FamilyMemberEntity>(sql);
		}
	}
}
