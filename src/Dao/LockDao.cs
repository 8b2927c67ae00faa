/*
 * Data access for lock rows in Home_Lock: existence checks, creation, partial updates, lookup by
 * card ID, and building a controller's HTTP address from its stored IP and port. Every method
 * builds a ParameterList and runs SQL through the inherited DataSource. Query is used when rows
 * are read back, and Execute when only a return code is needed. Add is the one method that writes
 * to two tables: in a single SQL batch it creates a lock type row first and then the lock that
 * points at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;


namespace ObteLix.Home.Lock.Dao
{
    public class LockDao : NSDAOBase
    {
        public LockDao()
        {
            TableName = "Home_Lock";
        }

        /// <summary>
        /// True when at least one Home_Lock row has this LockID. The Query return code is not
        /// checked, so a failed query leaves the table empty and gives false.
        /// </summary>
        public bool Exists(long LockID)
        {
            string sql = @"SELECT 1 FROM Home_Lock where LockID = @LockID";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@LockID", System.Data.SqlDbType.BigInt, 0, LockID);
            DataTable Dt = new DataTable();
            DataSource.Query(sql, parameterlist, Dt);
            return Dt.Rows.Count > 0;

        }

        public ReturnCode Add(LockEntity model)
        {
            // One batch does three things in order. It inserts a new Home_LockType row with an
            // empty LockType and fixed status strings, captures that row's identity into
            // @LockTypeID, and then inserts the lock pointing at that type. LockName is a fixed
            // prefix plus one more than the number of locks already on the same controller, so a
            // controller with two locks names the new one with the suffix 3. The final SELECT
            // @@IDENTITY is the only result set and carries the new LockID.
            string sql = @"
INSERT INTO Home_LockType(LockType,DoorLockValidStatus,ControlValidStatus,IsCanceled,CreateDate,CreateUserID,UpdateDate,UpdateUserID)
VALUES('','11111111','11111111',0,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)

DECLARE @LockTypeID BIGINT 
SELECT @LockTypeID = @@IDENTITY

DECLARE @LockName VARCHAR(500)
SET  @LockName = '锁' + CONVERT(VARCHAR(3),(SELECT ISNULL(COUNT(1),0) + 1 FROM Home_Lock WHERE ControllerID = @ControllerID))

INSERT INTO Home_Lock(TFCardID,ControllerID,LockTypeID,LockNumber,LockName,DoorLockStatus,ControlStatus,Remark,IsCanceled,CreateDate,CreateUserID,UpdateDate,UpdateUserID)VALUES (@TFCardID,@ControllerID,@LockTypeID,@LockNumber,@LockName,@DoorLockStatus,@ControlStatus,@Remark,@IsCanceled,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)
SELECT @@IDENTITY";
            ParameterList parameterlist = new ParameterList();
            // The model's LockTypeID is not sent; the new lock always gets the type created at the
            // top of the batch.
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 8, model.TFCardID);
            parameterlist.addParameter("@ControllerID", System.Data.SqlDbType.BigInt, 8, model.ControllerID);
            parameterlist.addParameter("@LockNumber", System.Data.SqlDbType.VarChar, 500, model.LockNumber);
            parameterlist.addParameter("@DoorLockStatus", System.Data.SqlDbType.Char, 8, model.DoorLockStatus);
            parameterlist.addParameter("@ControlStatus", System.Data.SqlDbType.Char, 8, model.ControlStatus);
            parameterlist.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 2000, model.Remark);
            parameterlist.addParameter("@IsCanceled", System.Data.SqlDbType.TinyInt, 1, model.IsCanceled);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);
            parameterlist.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // LockID is written back only when the batch succeeds and returns exactly one row.
            // Otherwise the model keeps its old LockID, and the caller must check rc.
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.LockID = PublicFuction.CNullToInt64(Dt.Rows[0][0]);
            }

            return rc;
        
        }

        /// <summary>
        /// 锁修改
        /// </summary>
        /// <param name="model">锁实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Update(LockEntity model)
        {
            // Only the lock type, the remark and the update audit columns change. Door lock
            // status, control status and the cancel flag are commented out in the SQL and keep
            // their stored values.
            string sql = @"
UPDATE Home_Lock SET
LockTypeID = @LockTypeID,
--DoorLockStatus = @DoorLockStatus,
--ControlStatus = @ControlStatus,
Remark = @Remark,
--IsCanceled = @IsCanceled,
UpdateDate = GETDATE(),
UpdateUserID = @UpdateUserID
WHERE LockID = @LockID";
            ParameterList parameterlist = new ParameterList();   
            parameterlist.addParameter("@LockTypeID", System.Data.SqlDbType.BigInt, 8, model.LockTypeID);
            parameterlist.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 2000, model.Remark);
            parameterlist.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, model.UpdateUserID);
            parameterlist.addParameter("@LockID", System.Data.SqlDbType.BigInt, 8, model.LockID);
            
            // Execute returns only a code with no row count, so a LockID that matches no row
            // simply updates nothing.
            ReturnCode rc = DataSource.Execute(sql, parameterlist);
            return rc;
        }


        /// <summary>
        /// URL
        /// </summary>
        /// <param name="TFCardID"></param>
        public string GetURLbyLockTFCardID(long TFCardID)
        {
            string url = "";
            // The left join keeps the lock row even when it has no controller, and isnull turns a
            // missing address into an empty string, so the method then returns "".
            string sql = @"select isnull(b.IPAddress,'') as IPAddress ,b.Port 
from Home_Lock a 
left join Home_Controller b on b.ControllerID = a.ControllerID  
where a.TFCardID = @TFCardID 
";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 0, TFCardID);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, parameterlist, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string IPAddress = PublicFuction.CNullToStr(dataTable.Rows[0]["IPAddress"]);
                string Port = PublicFuction.CNullToStr(dataTable.Rows[0]["Port"]);
                if (IPAddress != "")
                {
                    url = "http://" + IPAddress;
                    if (Port != "")
                    {
                        url = url + ":" + Port;
                    }
                }
            }
            return url;
        }


        /// <summary>
        /// URL
        /// </summary>
        /// <param name="TFCardID"></param>
        public string GetURLbyControllerTFCardID(long TFCardID)
        {
            string url = "";
            // Same URL building as GetURLbyLockTFCardID, but here the card ID is matched against
            // the controller's own TFCardID, with no lock involved.
            string sql = @"select isnull(b.IPAddress,'') as IPAddress ,b.Port 
from Home_Controller b   
where b.TFCardID = @TFCardID 
";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 0, TFCardID);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, parameterlist, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string IPAddress = PublicFuction.CNullToStr(dataTable.Rows[0]["IPAddress"]);
                string Port = PublicFuction.CNullToStr(dataTable.Rows[0]["Port"]);
                if (IPAddress != "")
                {
                    url = "http://" + IPAddress;
                    if (Port != "")
                    {
                        url = url + ":" + Port;
                    }
                }
            }
            return url;
        }

        /// <summary>
        /// 根据卡号获取锁信息
        /// </summary>
        /// <param name="tfCardID">门锁卡号</param>
        /// <returns>门锁信息</returns>
        public List<LockEntity> GetLockInfo(long tfCardID)
        {
            // Selects every column of every lock on the card and wraps the rows in
            // NSList<LockEntity>; when nothing matches, NSList receives an empty table.
            string sql = "SELECT * FROM Home_Lock WHERE TFCardID = @TFCardID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@TFCardID", SqlDbType.BigInt, 0, tfCardID);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql, ps, dataTable);
            return new NSList<LockEntity>(dataTable);
        }
    }
}
