/*
 * Creates an account in a fixed order: save the family with the current time as its open date,
 * save the first member under that family's ID, bind the controller to the family, then link the
 * lock to the member. The first step whose code is not Sucess is returned at once and the later
 * steps are skipped.
 */
using System;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Service
{
	public class AccountService
	{
		public ReturnCode NewAccount(FamilyEntity familyEntity, FamilyMemberEntity memberEntity,long controllerid,long lockid)
		{
			ReturnCode rc = new ReturnCode();
			FamilyMemberService fmservice = new FamilyMemberService();
			familyEntity.OpenDate = DateTime.Now;
			rc = new FamilyService().Save(familyEntity);
			if (rc.Code != ReturnStatus.Sucess)
			{
				return rc;
			}
			memberEntity.FamilyID = familyEntity.FamilyID;
			rc = fmservice.Save(memberEntity);
			if (rc.Code != ReturnStatus.Sucess)
			{
				return rc;
			}
			rc = new ControllerService().UpdateFamilyID(controllerid,familyEntity.FamilyID);
			if (rc.Code != ReturnStatus.Sucess)
			{
				return rc;
			}
			rc=new LockService().AddLockToMember(memberEntity.MemberID,lockid);
			return rc;
			
		}
	}
}
