/*
 * Allocates Zigbee device IDs within a street and network pair and records each allocation in
 * Home_ZigbeeID. Add computes the next number, inserts it and returns it in one SQL batch, then
 * stores it on the entity.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class ZigbeeIDDao : NSDAOBase
    {
        
        /// <summary>
        /// ZigbeeID
        /// </summary>
        public ZigbeeIDDao()
        {
            TableName = "Home_ZigbeeID";
        }
        /// <summary>
        /// ZigbeeID添加
        /// </summary>
        /// <param name="model">ZigbeeID实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Add(ZigbeeIDEntity model)
        {
            // The next ID is one above the highest ZigbeeID already recorded for the same
            // FamilyStreet and ZigbeeNetID. Existing IDs 1, 2 and 5 give 6, and a new pair starts
            // at 1, so gaps below the maximum are not reused.
            string sql = @"
DECLARE @ZigbeeID INT
SET @ZigbeeID = (SELECT ISNULL(MAX(ZigbeeID),0) + 1 FROM Home_ZigbeeID WHERE FamilyStreet = @FamilyStreet AND ZigbeeNetID = @ZigbeeNetID)

INSERT INTO Home_ZigbeeID(FamilyStreet,ZigbeeNetID,ZigbeeID,CreateDate,CreateUserID)
VALUES (@FamilyStreet,@ZigbeeNetID,@ZigbeeID,GETDATE(),@CreateUserID)
SELECT @ZigbeeID";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@FamilyStreet", System.Data.SqlDbType.VarChar, 20, model.FamilyStreet);
            parameterlist.addParameter("@ZigbeeNetID", System.Data.SqlDbType.Int, 4, model.ZigbeeNetID);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // The batch returns the allocated number itself, not an identity value, and it is read
            // as an int into model.ZigbeeID only on success with one row.
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.ZigbeeID = PublicFuction.CNullToInt(Dt.Rows[0][0]);
            }

            return rc;

        }
    }
}
