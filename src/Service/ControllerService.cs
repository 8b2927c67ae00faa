/*
 * Reads and writes controller rows through ControllerDao. Each lookup builds a condition string
 * and returns the first match or null. Save picks update or insert, and AddController registers
 * the TF card first and then creates the controller that points to it.
 */
using System.Linq;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;

namespace ObteLix.Home.Lock.Service
{
	public class ControllerService
	{
		private ControllerDao dao = new ControllerDao();

		public ControllerEntity Get(long controllerid)
		{
			var q = dao.QueryByCondition<ControllerEntity>(" AND ControllerID = " + controllerid);
			return q.FirstOrDefault();
		}
		public ControllerEntity GetByFamilyID(long familyid)
		{
			var q = dao.QueryByCondition<ControllerEntity>(" AND FamilyID = " + familyid);
			return q.FirstOrDefault();
		}

		public ReturnCode Save(ControllerEntity entity)
		{
			// Both user stamps are overwritten with the current system user on every save, updates
			// included.
			entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
			ReturnCode rc;
			// An ID of 0 skips the lookup and always inserts; a nonzero ID with no matching row
			// also inserts.
			if (entity.ControllerID != 0 && dao.Exists(entity.ControllerID))
			{
				rc = dao.Update(entity);
			}
			else
			{
				rc = dao.Add(entity);
			}
			return rc;
		}

		public ReturnCode AddController(TFCardEntity tfEntity,string familyStreet)
		{
			// A controller ID of 0 is passed because TFCardService.Add only reads that argument
			// for non-controller cards.
			ReturnCode rc = new TFCardService().Add(tfEntity, familyStreet, 0);
			if (rc.Code == ReturnStatus.Sucess)
			{
				ControllerEntity entity;
				entity = new ControllerEntity() { TFCardID = tfEntity.TFCardID };
				rc = Save(entity);
				// The controller is attached whether or not Save succeeded.
				tfEntity.Controller = entity;
			}
			return rc;
		}
		public ReturnCode UpdateFamilyID(long controllerid, long familyid)
		{
			return dao.UpdateFamilyID(controllerid, familyid);
		}
	}
}
