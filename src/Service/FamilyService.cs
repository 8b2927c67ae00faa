/*
 * Handles family access through FamilyDao. Get can attach the family's members filtered by type,
 * Save stamps the current user and then updates or inserts, and GetList returns a page for a
 * query.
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
	public class FamilyService
	{
		private FamilyDao dao = new FamilyDao();


		public FamilyEntity Get(long familyid)
		{
			// The short form never loads members.
			return Get(familyid, false, MemberType.None);
		}
		public FamilyEntity Get(long familyid,bool hasMembers,MemberType memberType)
		{
			var q = dao.QueryByCondition<FamilyEntity>(" AND FamilyID = " + familyid);
			FamilyEntity entity= q.FirstOrDefault();
			// Members are loaded only when the family row exists and hasMembers is true; otherwise
			// Members is left as it was.
			if( entity!=null && hasMembers)
			{
				entity.Members = new FamilyMemberService().GetListByFamilyID(familyid, memberType);
			}
			return entity;
		}

		public ReturnCode Save(FamilyEntity entity)
		{
			// Both stamps are set to the current system user, so an update also rewrites
			// CreateUserID.
			entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
			ReturnCode rc;
			if (entity.FamilyID != 0 && dao.Exists(entity.FamilyID))
			{
				rc = dao.Update(entity);
			}
			else
			{
				rc = dao.Add(entity);
			}
			return rc;
		}


		public List<FamilyEntity> GetList(QueryEntity query, out int total)
		{
			return dao.GetList(query, out total);
		}
	}
}
