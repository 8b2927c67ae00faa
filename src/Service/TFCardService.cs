/*
 * Handles TF card access and registration through TFCardDao. Before inserting a card, Add assigns
 * its Zigbee addressing. A controller card gets a new network ID row, while any other card reuses
 * the network ID of the card behind its controller. Both kinds then get a new device ID row in
 * that network.
 */
using System.Linq;
using System.Data;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Service
{
	public class TFCardService
	{
		private TFCardDao dao = new TFCardDao();

		public TFCardEntity Get(long cardid)
		{
			var q = dao.QueryByCondition<TFCardEntity>(" AND TFCardID = " + cardid);
			return q.FirstOrDefault();
		}


		public DataTable GeTFCardList(QueryEntity query,TFCardType cardType,out int total)
		{
			return dao.GeTFCardList(query,cardType,out total);
		}

		public TFCardEntity GetByControllerID(long controllerid)
		{
			// The subquery maps a controller ID to its card by selecting the controller row's
			// TFCardID.
			var q = dao.QueryByCondition<TFCardEntity>(" AND TFCardID = (SELECT TFCardID FROM dbo.Home_Controller WHERE ControllerID = " + controllerid + ")");
			return q.FirstOrDefault();
		}
		public ReturnCode Add(TFCardEntity entity,string familyStreet,long controllerid)
		{
			int zigbeeNetID = 0;
			int zigbeeID = 0;
			ReturnCode rc;
			// Only type 1 creates a network; type 2 or any other value takes the else branch and
			// needs an existing controller card.
			if (entity.TFCardType == (int)TFCardType.Controller)
			{
				//生成ZigbeeNetID
				ZigbeeNetIDEntity zigbeeNetIDEntity = new ZigbeeNetIDEntity()
				{
					FamilyStreet = familyStreet,
					CreateUserID = SystemUsers.UserID
				};
				rc = new ZigbeeNetIDDao().Add(zigbeeNetIDEntity);
				if (rc.Code == ReturnStatus.Sucess)
				{
					// The network ID is read from the entity after the dao's Add.
					zigbeeNetID = zigbeeNetIDEntity.ZigbeeNetID;
				}
				else
				{
					return rc;
				}
			}
			else
			{
				// A controller ID of 0, or one with no card, returns the failure below without
				// creating a device ID or a card.
				TFCardEntity cardEntity=GetByControllerID(controllerid);
				if (cardEntity == null)
				{
					ReturnCode rc1 = new ReturnCode();
					rc1.Summary="该家庭不存在控制器";
					return rc1;
				}
				zigbeeNetID=cardEntity.ZigbeeNetID;
			}
			//生成ZigbeeID
			ZigbeeIDEntity zigbeeIDEntity = new ZigbeeIDEntity()
			{
				FamilyStreet = familyStreet,
				ZigbeeNetID = zigbeeNetID,
				CreateUserID = SystemUsers.UserID
			};
			// If this insert fails, its code is returned and the card row is not added.
			rc = new ZigbeeIDDao().Add(zigbeeIDEntity);
			if (rc.Code == ReturnStatus.Sucess)
			{
				zigbeeID = zigbeeIDEntity.ZigbeeID;
				entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
				entity.ZigbeeNetID = zigbeeNetID;
				entity.ZigbeeID = zigbeeID;
				// The card row is written last, carrying the assigned network and device IDs and
				// the current user stamps.
				rc = dao.Add(entity);
			}
			return rc;
		}
	}
}
