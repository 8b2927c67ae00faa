/*
 * Handles lock access through LockDao and registers new locks. AddLock with a family ID checks
 * that the family and its controller exist, registers the TF card and lock under that controller,
 * and then links the lock to the family. Lock–member and lock–family links are written through
 * MemberLockDao.
 */
using System.Linq;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;

namespace ObteLix.Home.Lock.Service
{
	public class LockService
	{
		private LockDao dao = new LockDao();

		public LockEntity Get(long lockid)
		{
			var q = dao.QueryByCondition<LockEntity>(" AND LockID = " + lockid);
			return q.FirstOrDefault();
		}

		public ReturnCode Save(LockEntity entity)
		{
			entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
			ReturnCode rc;
			if (entity.LockID != 0 && dao.Exists(entity.LockID))
			{
				rc = dao.Update(entity);
			}
			else
			{
				rc = dao.Add(entity);
			}
			return rc;
		}

		public ReturnCode AddLock(TFCardEntity tfEntity, long familyid)
		{
			FamilyEntity familyEntity = new FamilyService().Get(familyid);
			// Each failed precondition returns a new ReturnCode that has only a Summary message,
			// and nothing is written.
			if (familyEntity == null)
			{
				ReturnCode rc = new ReturnCode();
				rc.Summary = "该家庭不存在！";
				return rc;
			}
			ControllerEntity controllerEntity = new ControllerService().GetByFamilyID(familyid);
			if (controllerEntity == null)
			{
				ReturnCode rc = new ReturnCode();
				rc.Summary = "该家庭不存在控制器！";
				return rc;
			}
			// The controller is attached before the overload runs, so on success tfEntity carries
			// both the controller and the lock.
			tfEntity.Controller=controllerEntity;
			ReturnCode rcLock = AddLock(tfEntity, familyEntity.FamilyStreet, controllerEntity.ControllerID);
			if (rcLock.Code == ReturnStatus.Sucess)
			{
				// This runs only after success, once the overload has set tfEntity.Lock.
				rcLock = AddLockToFamily(familyid, tfEntity.Lock.LockID);
			}
			return rcLock;

		}
		public ReturnCode AddLock(TFCardEntity tfEntity, string familyStreet, long controllerid)
		{
			ReturnCode rc = new TFCardService().Add(tfEntity, familyStreet, controllerid);
			if (rc.Code == ReturnStatus.Sucess)
			{
				LockEntity entity;
				// The TF card ID is read after TFCardService.Add returns, and the lock is tied to
				// the given controller.
				entity = new LockEntity() { TFCardID = tfEntity.TFCardID, ControllerID = controllerid };
				rc= new LockService().Save(entity);
				tfEntity.Lock = entity;
			}
			return rc;
		}
		public ReturnCode AddLockToMember(long memberid, long lockid)
		{
			return new MemberLockDao().AddLockToMember(memberid, lockid);
		}
		public ReturnCode AddLockToFamily(long familyid, long lockid)
		{
			return new MemberLockDao().AddLockToFamily(familyid, lockid);
		}
	}
}
