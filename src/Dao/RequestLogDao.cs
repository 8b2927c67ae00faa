/*
 * Stores and lists request log entries in Home_RequestLog. Add inserts one entry and reads back
 * its identity. GetList builds one WHERE clause from optional filters, then runs a paged query
 * joined to System_Users and a separate COUNT over the same filter to report the total. Because
 * the two queries run separately, each gets its own ParameterList carrying the same keyword
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class RequestLogDao : NSDAOBase
    {
        
        /// <summary>
        /// 请求日志
        /// </summary>
        public RequestLogDao()
        {
            TableName = "Home_RequestLog";
        }

        /// <summary>
        /// 请求日志添加
        /// </summary>
        /// <param name="model">请求日志实体</param>
        /// <returns>返回码</returns>
        public ReturnCode Add(RequestLogEntity model)
        {
            // RequestContent and ResponseContent are declared with size -1, which for
            // SqlDbType.VarChar parameters stands for varchar(max). CreateDate comes from the
            // server's GETDATE().
            string sql = @"
insert into Home_RequestLog(Title,RequestType,RequestContent,ResponseContent,IP,CreateDate,CreateUserID)
values (@Title, @RequestType,@RequestContent,@ResponseContent,@IP,GETDATE(),@CreateUserID)
select @@IDENTITY";
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@Title", System.Data.SqlDbType.VarChar, 500, model.Title);
            parameterlist.addParameter("@RequestType", System.Data.SqlDbType.TinyInt, 1, model.RequestType);
            parameterlist.addParameter("@RequestContent", System.Data.SqlDbType.VarChar, -1, model.RequestContent);
            parameterlist.addParameter("@ResponseContent", System.Data.SqlDbType.VarChar, -1, model.ResponseContent);
            parameterlist.addParameter("@IP", System.Data.SqlDbType.VarChar, 15, model.IP);
            parameterlist.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, model.CreateUserID);

            DataTable Dt = new DataTable();

            ReturnCode rc = DataSource.Query(sql, parameterlist, Dt);
            // model.ID is set only on success with exactly one returned row.
            if (rc.Code == ReturnStatus.Sucess && Dt.Rows.Count == 1)
            {
                model.ID = PublicFuction.CNullToInt64(Dt.Rows[0][0]);
            }

            return rc;
        }

        /// <summary>
        /// 请求日志列表
        /// </summary>
        /// <param name="type">请求类型</param>
        /// <param name="userid">用户ID(0: 所有用户)</param>
        /// <param name="keyword">查询关键词</param>
        /// <param name="beginTime">查询开始时间(1900: 不限制时间)</param>
        /// <param name="endTime">查询结束时间(1900: 不限制时间)</param>
        /// <param name="begin">起始行</param>
        /// <param name="end">终止行</param>
        /// <param name="total">查询结果条数</param>
        /// <returns>列表集合</returns>
        public List<RequestLogEntity> GetList(RequestType type, long userid, string keyword,
            DateTime beginTime, DateTime endTime, int begin, int end, out int total)
        {
            // Starting with "1 = 1" lets every filter be appended with a leading AND, whether or
            // not an earlier filter was added.
            string where = "1 = 1";
            ParameterList listParams = new ParameterList();
            ParameterList countParams = new ParameterList();
            // RequestType.None and userid 0 each mean no filter; any other value is written into
            // the clause as a number.
            if (type != RequestType.None)
            {
                where += " AND RequestType = " + (int)type;
            }
            if (userid != 0)
            {
                where += " AND CreateUserID = " + userid;
            }
            // The keyword matches as a substring of either the request body or the response body.
            // It is bound as @Keyword and added to both parameter lists because the list query and
            // the count query each need it.
            if (!string.IsNullOrEmpty(keyword))
            {
                where += " AND (RequestContent LIKE '%' + @Keyword + '%' OR ResponseContent LIKE '%' + @Keyword + '%')";
                listParams.addParameter("@Keyword", SqlDbType.VarChar, -1, keyword);
                countParams.addParameter("@Keyword", SqlDbType.VarChar, -1, keyword);
            }
            // A year of 1900 or 9999 on either bound leaves that side open. Otherwise the bound is
            // inclusive and is inserted as a quoted literal formatted by ToDateTimeString.
            if (beginTime.Year != 1900
                && beginTime.Year != 9999)
            {
                where += string.Format(" AND CreateDate > = '{0}'", beginTime.ToDateTimeString());
            }
            if (endTime.Year != 1900
                && endTime.Year != 9999)
            {
                where += string.Format(" AND CreateDate < = '{0}'", endTime.ToDateTimeString());
            }

            // ROW_NUMBER numbers the filtered rows newest first, and BETWEEN keeps both ends, so
            // begin 11 and end 20 return the 11th to 20th newest entries. The left join keeps
            // entries whose CreateUserID has no user row, with UserName null.
            string sql = string.Format(@"
SELECT t.*,b.UserName FROM
( 
    SELECT *,ROW_NUMBER() OVER (ORDER BY CreateDate DESC) _index FROM Home_RequestLog WHERE {0} 
) t
LEFT JOIN System_Users b ON t.CreateUserID = b.UserID
WHERE t._index BETWEEN {1} AND {2}
ORDER BY CreateDate DESC", where, begin, end);
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, listParams, dt1);

            // The count reuses the same WHERE text, so total covers all filtered rows, not just
            // the current page.
            sql = "SELECT COUNT(1) FROM Home_RequestLog WHERE " + where;
            DataTable dt2 = new DataTable();
            DataSource.Query(sql, countParams, dt2);

            total = PublicFuction.CNullToInt(dt2.Rows[0][0]);

            return new NSList<RequestLogEntity>(dt1);
        }
    }
}
