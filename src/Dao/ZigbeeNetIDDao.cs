/*
 * Allocates Zigbee network IDs per FamilyStreet and records each one in Home_ZigbeeNetID. Networks
 * are numbered independently for each street, so two streets can both hold network 1. The device
 * IDs that ZigbeeIDDao hands out are counted within a street and one of these networks.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class ZigbeeNetIDDao : NSDAOBase
    {
        
        /// <summary>
        /// Zigbee网络ID
        /// </summary>
        public ZigbeeNetIDDao()
        {
            TableName = "Home_ZigbeeNetID";
        }
        /// <summary>
        /// ZigbeeNetID添加
        /// </summary>
        /// <param name="model">Zigbee网络ID实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Add(ZigbeeNetIDEntity model)
        {
            // The next value is one above the street's highest network ID in Home_ZigbeeNetID. A
            // street with none gives 1.
            string sql = @"
DECLARE @ZigbeeNetID INT
SET @ZigbeeNetID = (SELECT ISNULL(MAX(ZigbeeNetID),0) + 1 FROM Home_ZigbeeNetID WHERE FamilyStreet = @FamilyStreet)

INSERT INTO Home_ZigbeeNetID(FamilyStreet,ZigbeeNetID,CreateDate,CreateUserID)
VALUES (@FamilyStreet,@ZigbeeNetID,GETDATE(),@CreateUserID)
select @ZigbeeNetID";
            ParameterList parameterlist = new ParameterList();
            // Only the street and the creator are sent. The network ID is computed in the SQL, so
            // any ZigbeeNetID already on the model is ignored and then replaced.
            parameterlist.addParameter("@FamilyStreet", System.Data.SqlDbType.VarChar, 20, model.FamilyStreet);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // model.ZigbeeNetID receives the computed number only on success with a single
            // returned row.
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.ZigbeeNetID = PublicFuction.CNullToInt(Dt.Rows[0][0]);
            }

            return rc;

        }
    }

}
