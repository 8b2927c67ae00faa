// Stand-in for the maker's framework COSystemLib, which cannot be had: the signed-in back-office
// user, the system parameters and the SMS gateway. Sign-in and the SMS gateway are not rebuilt:
// UserID is a plain setting, and a message is queued as a row of System_SendMobile.
using System.Data;

namespace COSystemLib.Base
{
    public static class SystemUsers
    {
        /// <summary>The signed-in back-office user; System.sql seeds user 1.</summary>
        public static long UserID { get; set; }
    }

    public class SystemParamValue
    {
        /// <summary>ParamValue of the System_ParamValue row; "" when there is none.</summary>
        public string getParamValue(string paramTypeID, string paramValueID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParamTypeID", SqlDbType.VarChar, 20, paramTypeID);
            paras.addParameter("@ParamValueID", SqlDbType.VarChar, 20, paramValueID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID = @ParamTypeID AND ParamValueID = @ParamValueID", paras, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }
    }

    public class SystemSendMobile
    {
        public ReturnCode PrepareToSend(string mobilePhone, string content)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@MobilePhone", SqlDbType.VarChar, 20, mobilePhone);
            paras.addParameter("@Content", SqlDbType.NVarChar, 1000, content);
            return DataSource.Execute("INSERT INTO System_SendMobile(MobilePhone,Content,CreateDate) VALUES (@MobilePhone,@Content,GETDATE())", paras);
        }
    }
}
