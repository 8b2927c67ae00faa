/*
 * Lists lock error reports with their reporting member and the household's MemberType 1 member,
 * paged and with a total, and sets a report's status. GetList builds one filter fragment from a
 * QueryEntity that both the page query and the count query append, while CreateQueryParameters
 * adds a parameter for each name or phone placeholder the fragment contains.
 */
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using System.Data;
using COSystemLib;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class ErrorReportDao:NSDAOBase
    {
        public ErrorReportDao()
        {
            TableName = "Home_LockErrorReport";
        }


        /// <summary>
        /// 获取错误反馈列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<ErrorReportEntity> GetList(QueryEntity query)
        {
            // Each condition begins with AND so it can follow the fixed WHERE 1 = 1 in both
            // queries.
            string whereSql = "";
            if (!string.IsNullOrEmpty(query.MemberName))
            {
                whereSql += " AND b.MemberName LIKE @MemberName + '%'";
            }
            if (!string.IsNullOrEmpty(query.MobilePhone))
            {
                whereSql += " AND b.MobilePhone LIKE @MobilePhone + '%'";
            }
            // A begin or end date in year 1900 or 9999 counts as not set, and no bound is added
            // for it.
            if (query.BeginDate.Year != 1900 && query.BeginDate.Year != 9999)
            {
                whereSql += string.Format(" AND a.OpDate >='{0}'", query.BeginDate.ToDateString());
            }
            // The end bound is the day after EndDate with a strict less-than, so reports at any
            // time on the EndDate day are included.
            if (query.EndDate.Year != 1900 && query.EndDate.Year != 9999)
            {
                whereSql += string.Format(" AND a.OpDate <'{0}'", query.EndDate.AddDays(1).ToDateString());
            }


            // The inner join to the household member of MemberType 1 drops reports whose household
            // has no such member; the count query joins it too.
            string sql = string.Format(@"
SELECT t.*
FROM 
(
    SELECT a.ID,b.MemberName,b.MobilePhone AS MemberMobilePhone,
           c.MemberName AS MasterName,c.MobilePhone AS MasterMobilePhone,
           a.LockErrorContent,a.OpDate,a.BStatus,
           ROW_NUMBER() OVER (ORDER BY a.OpDate DESC) _index
    FROM Home_LockErrorReport a
        JOIN dbo.Home_FamilyMember b ON a.MemberID = b.MemberID
        JOIN dbo.Home_FamilyMember c ON b.FamilyID = c.FamilyID AND c.MemberType = 1
    WHERE 1 = 1 {0}
) t
WHERE t._index BETWEEN {1} AND {2}
ORDER BY t.OpDate DESC", whereSql, query.Begin, query.End);
            DataTable dt = new DataTable();
            DataSource.Query(sql, CreateQueryParameters(query), dt);

            // Same joins and filter as the page query but no paging, so the count covers every row
            // the pages are drawn from.
            sql = "SELECT COUNT(1) FROM Home_LockErrorReport a JOIN dbo.Home_FamilyMember b ON a.MemberID = b.MemberID JOIN dbo.Home_FamilyMember c ON b.FamilyID = c.FamilyID AND c.MemberType = 1 WHERE 1 = 1" + whereSql;

            DataTable dt2 = new DataTable();
            DataSource.Query(sql, CreateQueryParameters(query), dt2);

            // RecodeCount carries the total across all pages, while the list itself holds only the
            // rows numbered query.Begin through query.End.
            return new NSList<ErrorReportEntity>(dt) { RecodeCount = PublicFuction.CNullToInt(dt2.Rows[0][0]) };
        }

        /// <summary>
        /// Must add exactly the parameters whose placeholders GetList put in the filter, using the
        /// same emptiness tests; a new list is built for each of the two queries.
        /// </summary>
        private ParameterList CreateQueryParameters(QueryEntity query)
        {
            ParameterList paras = new ParameterList();
            if (!string.IsNullOrEmpty(query.MemberName))
            {
                paras.addParameter("@MemberName", SqlDbType.NVarChar, 100, query.MemberName);
            }
            if (!string.IsNullOrEmpty(query.MobilePhone))
            {
                paras.addParameter("@MobilePhone", SqlDbType.VarChar, 100, query.MobilePhone);
            }
            return paras;
        }


        /// <summary>
        /// 处理错误反馈
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public ReturnCode ChangeStatus(long id,int status)
        {
            // Writes the given status as is; what each status value means is not decided here.
            string sql = "UPDATE Home_LockErrorReport SET BStatus = @BStatus WHERE ID = @ID";

            ParameterList paras = new ParameterList();
            paras.addParameter("@BStatus", SqlDbType.Int, 4, status);
            paras.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(sql, paras);
        }
    }
}
