/*
 * Stores and lists app user accounts in Home_AppUser. Add inserts an account and writes the new
 * identity back to the entity, UpdatePassWord changes one password by AppUserID, and GetList pages
 * through accounts newest first. GetList builds one filter string that serves both its page query
 * and its count query, with CreateAccountParameters supplying the matching parameter for each, and
 * maps each row to an entity with the joined member details nested inside.
 */
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using System.Data;
using COSystemLib;

namespace ObteLix.Home.Lock.Dao
{
    public class AppUserDao : NSDAOBase
    {
        public AppUserDao()
        {
            TableName = "Home_AppUser";
        }

        public ReturnCode Add(AppUserEntity model)
        {
            // RegisterDate is taken from the server's GETDATE() rather than the entity, and the
            // trailing SELECT @@IDENTITY returns the new AppUserID.
            string sql = @"
insert into Home_AppUser(Account,Password,MemberID,AppCertificate,AppPublicKey,RegisterDate)
values (@Account,@Password,@MemberID,@AppCertificate,@AppPublicKey,GETDATE())
select @@IDENTITY";
            ParameterList paras = new ParameterList();
            paras.addParameter("@Account", SqlDbType.VarChar, 100, model.Account);
            paras.addParameter("@Password", SqlDbType.VarChar, 100, model.Password);
            paras.addParameter("@MemberID", SqlDbType.BigInt, 8, model.MemberID);
            // A size of -1 is passed for AppCertificate; in SqlClient that value marks a
            // max-length column, so the certificate is not held to a fixed length.
            paras.addParameter("@AppCertificate", SqlDbType.VarChar, -1, model.AppCertificate);
            paras.addParameter("@AppPublicKey", SqlDbType.VarChar, 500, model.AppPublicKey);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paras, dt);
            if (code.Code == ReturnStatus.Sucess && dt.Rows.Count == 1)
            {
                model.AppUserID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return code;
        }

        /// <summary>
        /// Only the Password column changes; the row is chosen by AppUserID, so an ID with no row
        /// changes nothing.
        /// </summary>
        public ReturnCode UpdatePassWord(AppUserEntity model)
        {
            string sql = @"
update Home_AppUser set
Password=@Password
where AppUserID=@AppUserID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@Password", SqlDbType.VarChar, 100, model.Password);
            paras.addParameter("@AppUserID", SqlDbType.BigInt, 8, model.AppUserID);

            return DataSource.Execute(sql, paras);
        }

        /// <summary>
        /// 获取APP用户列表
        /// </summary>
        /// <param name="account"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public List<AppUserEntity> GetList(string account, int begin, int end, out int total)
        {
            // "1 = 1" lets the optional account condition be appended with a leading AND, and the
            // same string is reused for the count query below.
            string whereSql = "1 = 1";

            if (!string.IsNullOrEmpty(account))
            {
                // Prefix match: an account of "ab" finds "abc" but not "cab". The @Account
                // placeholder is only valid because CreateAccountParameters adds that parameter
                // under the same emptiness test, so the two tests must stay alike.
                whereSql += " AND Account LIKE @Account + '%'";
            }

            // ROW_NUMBER numbers users from 1 by RegisterDate newest first, and begin and end pick
            // an inclusive range of that numbering; begin 11 and end 20 give the second page of
            // ten. Member and parameter-value lookups are left joins, so a user with no matching
            // member still appears with empty member fields.
            string sql = string.Format(@"
SELECT a.Account,a.RegisterDate,b.MemberName,b.MobilePhone,b.Gender,c.ParamValueName AS IDType,b.IDNumber FROM
( 
    SELECT Account,RegisterDate,MemberID,ROW_NUMBER() OVER (ORDER BY RegisterDate DESC) _index
FROM Home_AppUser WHERE {0} 
) a
LEFT JOIN dbo.Home_FamilyMember b ON a.MemberID = b.MemberID
LEFT JOIN dbo.System_ParamValue c ON c.ParamTypeID = '' AND b.IDType = c.ParamValueID
WHERE a._index BETWEEN {1} AND {2}
ORDER BY a.RegisterDate DESC", whereSql, begin, end);

            DataTable dt = new DataTable();
            DataSource.Query(sql, CreateAccountParameters(account), dt);

            // Same filter without paging, giving the total of matching users for the out
            // parameter.
            sql = "SELECT COUNT(1) FROM Home_AppUser WHERE " + whereSql;

            DataTable dt2 = new DataTable();
            // Each query gets its own parameter list, built from the same account value.
            DataSource.Query(sql, CreateAccountParameters(account), dt2);

            total = PublicFuction.CNullToInt(dt2.Rows[0][0]);

            return DataTable2Entity(dt);
        }

        private ParameterList CreateAccountParameters(string account)
        {
            ParameterList paras = new ParameterList();
            if (!string.IsNullOrEmpty(account))
            {
                paras.addParameter("@Account", SqlDbType.VarChar, 100, account);
            }
            return paras;
        }

        /// <summary>
        /// DataTable转实体
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<AppUserEntity> DataTable2Entity(DataTable dt)
        {
            List<AppUserEntity> items = new List<AppUserEntity>();
            AppUserEntity model;
            foreach (DataRow row in dt.Rows)
            {
                model = DataRowToEntity(row);
                items.Add(model);
            }
            return items;
        }

        /// <summary>
        /// The column names read here must match the aliases of the page query, where IDType is the
        /// joined parameter-value name rather than the raw ID type.
        /// </summary>
        private AppUserEntity DataRowToEntity(DataRow row)
        {
            return new AppUserEntity()
            {
                Account = row["Account"].ToString(),
                RegisterDate = PublicFuction.CNullToDate(row["RegisterDate"]),
                Member = new FamilyMemberEntity()
                {
                    MemberName = row["MemberName"].ToString(),
                    MobilePhone = row["MobilePhone"].ToString(),
                    Gender = PublicFuction.CNullToInt(row["Gender"]),
                    IDType = row["IDType"].ToString(),
                    IDNumber = row["IDNumber"].ToString()
                }
            };
        }
    }
}
