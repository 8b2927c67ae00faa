/*
 * Reads alarm definitions of one type from Home_AlarmInfo and writes alarm history rows to
 * Home_AlarmHistory, both through the DataSource inherited from NSDAOBase. Lookups return entities
 * built by NSList from the query result, while the insert hands back the new identity by writing
 * it onto the entity it was given.
 */
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using ObteLix.Home.Lock.Entity;

namespace ObteLix.Home.Lock.Dao
{
    public class AlarmInfoDao : NSDAOBase
    {
        public AlarmInfoDao()
        {
            TableName = "Home_AlarmInfo";
        }

        /// <summary>
        /// Returns every Home_AlarmInfo row whose InfoType equals the argument; with no match the
        /// table is empty and so is the list, and the query's ReturnCode is not checked here.
        /// </summary>
        public List<AlarmInfoEntity> GetAlarmInfo(int InfoType)
        {
            string sql = @"SELECT * FROM Home_AlarmInfo WHERE InfoType = @InfoType";

            ParameterList paras = new ParameterList();
            paras.addParameter("@InfoType", SqlDbType.Int, 0, InfoType);

            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            NSList<AlarmInfoEntity> item = new NSList<AlarmInfoEntity>(dt);

            return item;
        }

        /// <summary>
        /// 添加报警历史记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode AddAlarmHistory(AlarmHistoryEntity model)
        {
            // Unlike the other inserts, CreateDate comes from the entity as text rather than from
            // the server clock, and the trailing SELECT @@IDENTITY returns the new row's identity
            // as a one-row result.
            string sql = @" 
INSERT INTO Home_AlarmHistory(TFCardID,InfoType,InfoLevel,InfoStatus,IsAlarm,IsGPRS,CreateDate,CreateUserID)
VALUES (@TFCardID,@InfoType,@InfoLevel,@InfoStatus,@IsAlarm,@IsGPRS,@CreateDate,@CreateUserID)
SELECT @@IDENTITY";
            ParameterList paras = new ParameterList();
            paras.addParameter("@TFCardID", SqlDbType.BigInt, 8, model.TFCardID);
            paras.addParameter("@InfoType", SqlDbType.Int, 0, model.InfoType);
            paras.addParameter("@InfoLevel", SqlDbType.Int, 0, model.InfoLevel);
            paras.addParameter("@InfoStatus", SqlDbType.Int, 0, model.InfoStatus);
            paras.addParameter("@IsAlarm", SqlDbType.Int, 0, model.IsAlarm);
            paras.addParameter("@CreateDate", SqlDbType.VarChar, 0, model.CreateDate);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            paras.addParameter("@IsGPRS", SqlDbType.Int, 0, model.IsGPRS);

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paras, dt);
            // The identity is copied to model.ID only when the query succeeded and returned
            // exactly one row; otherwise ID keeps its earlier value and the caller has only the
            // ReturnCode to go by.
            if (code.Code == ReturnStatus.Sucess && dt.Rows.Count == 1)
            {
                model.ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }

            return code;
        }
    }
}
