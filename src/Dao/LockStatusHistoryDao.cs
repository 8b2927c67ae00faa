/*
 * Appends rows to Home_LockStatusHistory, recording a lock's status snapshot for a card, with the
 * creation time taken from the database clock. Add inserts one row and reads the new identity back
 * into the entity, so the caller gets the generated ID on the same object it passed in.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class LockStatusHistoryDao : NSDAOBase
    {
        
        /// <summary>
        /// 门锁状态记录
        /// </summary>
        public LockStatusHistoryDao()
        {
            TableName = "Home_LockStatusHistory";
        }
        /// <summary>
        /// 门锁状态记录添加
        /// </summary>
        /// <param name="model">门锁状态记录实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Add(LockStatusHistoryEntity model)
        {
            // CreateDate comes from GETDATE() on the server, not from the model. The trailing
            // select @@IDENTITY produces the single result row read below.
            string sql = @"
insert into Home_LockStatusHistory(
LockID,TFCardID,StatusType,DoorLockStatus,DoorLockValidStatus,CreateDate,CreateUserID)
values (@LockID,@TFCardID,@StatusType,@DoorLockStatus,@DoorLockValidStatus,GETDATE(),@CreateUserID)
select @@IDENTITY";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@LockID", System.Data.SqlDbType.BigInt, 8, model.LockID);
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 8, model.TFCardID);
            parameterlist.addParameter("@StatusType", System.Data.SqlDbType.TinyInt, 1, model.StatusType);
            parameterlist.addParameter("@DoorLockStatus", System.Data.SqlDbType.Char, 8, model.DoorLockStatus);
            parameterlist.addParameter("@DoorLockValidStatus", System.Data.SqlDbType.Char, 8, model.DoorLockValidStatus);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // model.ID changes only when the call succeeds and exactly one row comes back;
            // otherwise it keeps its previous value.
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.ID = PublicFuction.CNullToInt64(Dt.Rows[0][0]);
            }

            return rc;

        }
    }
}
