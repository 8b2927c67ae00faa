/*
 * Creates rows in Home_TFCard and produces paged card listings. GeTFCardList chooses its joins by
 * card type: controller cards link directly to Home_Controller, while other cards go through
 * Home_Lock to their controller and an optional lock type. Both paths reach the family's members
 * through the controller's FamilyID. Filters on member name, phone and dates are collected into
 * one WHERE fragment shared by the paged query and the count query.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class TFCardDao : NSDAOBase
    {
        
        /// <summary>
        /// TF卡管理
        /// </summary>
        public TFCardDao()
        {
            TableName = "Home_TFCard";
        }
        /// <summary>
        /// TF卡管理添加
        /// </summary>
        /// <param name="model">TF卡管理实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Add(TFCardEntity model)
        {
            string sql = @"
INSERT INTO Home_TFCard(TFCardType,TFCardNumber,TFCardPublicKey,TFCardCertificate,ZigbeeNetID,ZigbeeID,Remark,IsCanceled,CreateDate,CreateUserID,UpdateDate,UpdateUserID)
VALUES (@TFCardType,@TFCardNumber,@TFCardPublicKey,@TFCardCertificate,@ZigbeeNetID,@ZigbeeID,@Remark,@IsCanceled,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)
SELECT @@IDENTITY";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@TFCardType", System.Data.SqlDbType.TinyInt, 1, model.TFCardType);
            parameterlist.addParameter("@TFCardNumber", System.Data.SqlDbType.VarChar, 500, model.TFCardNumber);
            parameterlist.addParameter("@TFCardPublicKey", System.Data.SqlDbType.VarChar, 500, model.TFCardPublicKey);
            parameterlist.addParameter("@TFCardCertificate", System.Data.SqlDbType.VarChar, -1, model.TFCardCertificate);
            parameterlist.addParameter("@ZigbeeNetID", System.Data.SqlDbType.Int, 4, model.ZigbeeNetID);
            parameterlist.addParameter("@ZigbeeID", System.Data.SqlDbType.Int, 4, model.ZigbeeID);
            parameterlist.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 2000, model.Remark);
            parameterlist.addParameter("@IsCanceled", System.Data.SqlDbType.TinyInt, 1, model.IsCanceled);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);
            parameterlist.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // TFCardID is written back only on success with exactly one row returned. Both dates
            // in the new row come from GETDATE().
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.TFCardID = PublicFuction.CNullToInt64(Dt.Rows[0][0]);
            }

            return rc;

        }

        public DataTable GeTFCardList(QueryEntity query, TFCardType cardType, out int total)
        {
            string where = "";
            ParameterList listParams = new ParameterList();
            ParameterList countParams = new ParameterList();
            // Name and phone filters are exact matches, not substrings. Each is bound on both
            // parameter lists because the list query and the count query run separately.
            if (!string.IsNullOrEmpty(query.MemberName))
            {
                where += " AND d.MemberName = @MemberName";
                listParams.addParameter("@MemberName", SqlDbType.NVarChar, -1, query.MemberName);
                countParams.addParameter("@MemberName", SqlDbType.NVarChar, -1, query.MemberName);
            }
            if (!string.IsNullOrEmpty(query.MobilePhone))
            {
                where += " AND d.MobilePhone = @MobilePhone";
                listParams.addParameter("@MobilePhone", SqlDbType.VarChar, -1, query.MobilePhone);
                countParams.addParameter("@MobilePhone", SqlDbType.VarChar, -1, query.MobilePhone);
            }
            // The member filters are wrapped into one EXISTS over Home_FamilyMember d for the
            // card's family (b.FamilyID). A card matches when any member of that family meets all
            // the given member filters, not only the member shown in the row. This relies on both
            // branches below aliasing the controller as b.
            if (where.Length > 0)
            {
                where = " AND EXISTS (SELECT 1 FROM Home_FamilyMember d WHERE d.FamilyID = b.FamilyID " + where + ")";
            }
            // A year of 1900 or 9999 disables a bound. The end bound adds one day and uses a
            // strict less-than, so an EndDate of day D keeps everything created up to the end of
            // D.
            if (query.BeginDate.Year != 1900
                && query.BeginDate.Year != 9999)
            {
                where += string.Format(" AND a.CreateDate >='{0}'", query.BeginDate.ToDateString());
            }
            if (query.EndDate.Year != 1900
                && query.EndDate.Year != 9999)
            {
                where += string.Format(" AND a.CreateDate <'{0}'", query.EndDate.AddDays(1).ToDateString());
            }
            string selectField = string.Empty;
            string joinString = string.Empty;

            // Controller cards join Home_Controller on the card's own TFCardID and show
            // ControllerType as TFCardTypeName. Every other card type is treated as a lock card:
            // it reaches the controller through Home_Lock and takes LockType from an optional lock
            // type row.
            if (cardType == TFCardType.Controller)
            {
                selectField = ",b.IPAddress,b.Port,b.ControllerType AS TFCardTypeName";
                joinString = @"
    JOIN dbo.Home_Controller b ON a.TFCardID = b.TFCardID";
            }
            else
            {
                selectField = ",l.IsBind,d.LockType AS TFCardTypeName";
                joinString = @"
    JOIN dbo.Home_Lock l ON a.TFCardID = l.TFCardID 
    JOIN dbo.Home_Controller b ON l.ControllerID = b.ControllerID
    LEFT JOIN dbo.Home_LockType d ON l.LockTypeID = d.LockTypeID";
            }

            // Each card row is joined to members with MemberType = 1 in its family, so a family
            // with two such members lists the card twice, and a family with none drops it. The
            // inner join to System_Users drops rows whose creator has no user row. Paging uses
            // ROW_NUMBER newest first, with Begin and End both inclusive.
            string sql = string.Format(@"
SELECT t.*,u.UserName AS CreateUserName FROM 
(
    SELECT a.*,c.MemberName,c.MobilePhone{0}
          ,ROW_NUMBER() OVER(ORDER BY a.CreateDate DESC) _index 
    FROM dbo.Home_TFCard a
    {1}
    JOIN dbo.Home_FamilyMember c ON b.FamilyID = c.FamilyID AND c.MemberType = 1
    WHERE 1 = 1 {2} 
) t
JOIN System_Users u ON t.CreateUserID = u.UserID
WHERE t._index BETWEEN {3} AND {4}
ORDER BY t.CreateDate DESC", 
                selectField,
                joinString,
                where,
                query.Begin,
                query.End);
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, listParams, dt1);


            // The count leaves out the user join, so total can differ from the rows that paging
            // shows.
            sql = string.Format(@"
SELECT COUNT(1) FROM dbo.Home_TFCard a 
{0}
JOIN dbo.Home_FamilyMember c ON b.FamilyID = c.FamilyID AND c.MemberType = 1
WHERE 1 = 1 {1}", joinString, where);
            DataTable dt2 = new DataTable();
            DataSource.Query(sql, countParams, dt2);

            // total comes from the count query's single row. The method returns the raw DataTable
            // rather than entities, so callers read columns such as TFCardTypeName, MemberName and
            // CreateUserName by name.
            total = PublicFuction.CNullToInt(dt2.Rows[0][0]);

            return dt1;
        }
    }
}
