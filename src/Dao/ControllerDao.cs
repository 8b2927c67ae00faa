/*
 * Maintains controller rows in Home_Controller: existence checks, insert with identity write-back,
 * edits of connection details and remark, reassignment to a family, and lookup by TFCardID. Some
 * methods address a row by ControllerID and others by TFCardID, so callers need the right key for
 * each. Writes return the DataSource ReturnCode as is, and Add also sets ControllerID on success.
 */
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using System.Data;
using COSystemLib;

namespace ObteLix.Home.Lock.Dao
{
    public class ControllerDao : NSDAOBase
    {
        public ControllerDao()
        {
            TableName = "Home_Controller";
        }

        /// <summary>
        /// 集中器是否存在
        /// </summary>
        /// <param name="ControllerID"></param>
        /// <returns></returns>
        public bool Exists(long ControllerID)
        {
            // Only the presence of a row matters, so the query selects a constant and the result
            // is true when at least one row came back.
            string sql = "SELECT 1 FROM Home_Controller WHERE ControllerID = @ControllerID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ControllerID", SqlDbType.BigInt, 0, ControllerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode Add(ControllerEntity model)
        {
            // CreateDate and UpdateDate both come from the server's GETDATE(), so any dates on the
            // entity are ignored, and SELECT @@IDENTITY returns the new ControllerID.
            string sql = @"
INSERT INTO Home_Controller(TFCardID,FamilyID,IPAddress,Port,Remark,IsCanceled,CreateDate,CreateUserID,UpdateDate,UpdateUserID)
VALUES (@TFCardID,@FamilyID,@IPAddress,@Port,@Remark,@IsCanceled,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)
SELECT @@IDENTITY";

            ParameterList paras = new ParameterList();
            paras.addParameter("@TFCardID", SqlDbType.BigInt, 8, model.TFCardID);
            paras.addParameter("@FamilyID", SqlDbType.BigInt, 8, model.FamilyID);
            paras.addParameter("@IPAddress", SqlDbType.VarChar, 20, model.IPAddress);
            paras.addParameter("@Port", SqlDbType.Int, 4, model.Port);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            paras.addParameter("@IsCanceled", SqlDbType.TinyInt, 1, model.IsCanceled);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paras, dt);
            // The ID is only set when the insert succeeded and exactly one row came back; on
            // failure the entity's ControllerID is left as it was.
            if (code.Code == ReturnStatus.Sucess && dt.Rows.Count == 1)
            {
                model.ControllerID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return code;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode Update(ControllerEntity model)
        {
            // IsCanceled is commented out in the SQL, so this update leaves it as stored;
            // TFCardID, FamilyID and the create fields are not touched either, and FamilyID
            // changes go through UpdateFamilyID.
            string sql = @"
UPDATE Home_Controller SET
IPAddress = @IPAddress,
Port = @Port,
Remark = @Remark,
--IsCanceled = @IsCanceled,
UpdateDate = GETDATE(),
UpdateUserID = @UpdateUserID
WHERE ControllerID = @ControllerID";

            ParameterList paras = new ParameterList();
            paras.addParameter("@IPAddress", SqlDbType.VarChar, 20, model.IPAddress);
            paras.addParameter("@Port", SqlDbType.Int, 4, model.Port);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            // No @IsCanceled parameter is added because the statement does not use it.
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            paras.addParameter("@ControllerID", SqlDbType.BigInt, 8, model.ControllerID);
            return DataSource.Execute(sql, paras);
        }

        /// <summary>
        /// 修改关联家庭
        /// </summary>
        /// <param name="controllerid"></param>
        /// <param name="familyid"></param>
        /// <returns></returns>
        public ReturnCode UpdateFamilyID(long controllerid, long familyid)
        {
            // Moves one controller, found by ControllerID, to another family; UpdateDate and
            // UpdateUserID are not changed by this statement.
            string sql = @"UPDATE Home_Controller SET FamilyID = @FamilyID WHERE ControllerID = @ControllerID";

            ParameterList paras = new ParameterList();

            paras.addParameter("@FamilyID", SqlDbType.BigInt, 8, familyid);
            paras.addParameter("@ControllerID", SqlDbType.BigInt, 8, controllerid);
            return DataSource.Execute(sql, paras);
        }

        /// <summary>
        /// 修改集中器IP
        /// </summary>
        /// <param name="tfCardID"></param>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public ReturnCode UpdateIp(long tfCardID, string ipAddress,int port)
        {
            // Keyed on TFCardID rather than ControllerID, so every row with that TFCardID gets the
            // new address and port; UpdateUserID is not set here.
            string sql = @"
UPDATE Home_Controller
SET IPAddress = @IPAddress,
    Port = @Port,
    UpdateDate = GETDATE() 
WHERE TFCardID = @TFCardID";

            ParameterList paras = new ParameterList();

            paras.addParameter("@TFCardID", SqlDbType.BigInt, 8, tfCardID);
            paras.addParameter("@IPAddress", SqlDbType.VarChar, 20, ipAddress);
            paras.addParameter("@Port", SqlDbType.Int, 4, port);
            
            return DataSource.Execute(sql, paras);
        }

        /// <summary>
        /// 获取集中器信息
        /// </summary>
        /// <param name="tfCardID"></param>
        /// <returns></returns>
        public List<ControllerEntity> GetControllerInfo(long tfCardID)
        {
            // Returns all rows with the given TFCardID as a list, which is empty when none match.
            string sql = @"SELECT * FROM Home_Controller WHERE TFCardID = @TFCardID";

            ParameterList paras = new ParameterList();
            paras.addParameter("@TFCardID", SqlDbType.BigInt, 0, tfCardID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            NSList<ControllerEntity> item = new NSList<ControllerEntity>(dt);

            return item;
        }
    }
}
