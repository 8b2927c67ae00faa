/*
 * Inserts lock type rows into Home_LockType and hands the generated LockTypeID back on the entity
 * that was passed in. The caller supplies the type name, the two eight-character valid-status
 * strings and the audit user IDs, while both dates are set by the database.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class LockTypeDao : NSDAOBase
    {
        
        /// <summary>
        /// 设备/锁类型
        /// </summary>
        public LockTypeDao()
        {
            TableName = "Home_LockType";
        }
        /// <summary>
        /// 门锁类型添加
        /// </summary>
        /// <param name="model">门锁类型实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Add(LockTypeEntity model)
        {
            // Create and update dates are both GETDATE(), so a new row starts with equal
            // timestamps. select @@IDENTITY supplies the single result row holding the new ID.
            string sql = @"
insert into Home_LockType(LockType,DoorLockValidStatus,ControlValidStatus,IsCanceled,CreateDate,CreateUserID,UpdateDate,UpdateUserID)
values (@LockType,@DoorLockValidStatus,@ControlValidStatus,@IsCanceled,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)
select @@IDENTITY";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@LockType", System.Data.SqlDbType.VarChar, 500, model.LockType);
            parameterlist.addParameter("@DoorLockValidStatus", System.Data.SqlDbType.Char, 8, model.DoorLockValidStatus);
            parameterlist.addParameter("@ControlValidStatus", System.Data.SqlDbType.Char, 8, model.ControlValidStatus);
            parameterlist.addParameter("@IsCanceled", System.Data.SqlDbType.TinyInt, 1, model.IsCanceled);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);
            parameterlist.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // On failure or an unexpected row count, model.LockTypeID is left unchanged, so the
            // caller should test rc.Code before using it.
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.LockTypeID = PublicFuction.CNullToInt64(Dt.Rows[0][0]);
            }

            return rc;

        }
    }
}
