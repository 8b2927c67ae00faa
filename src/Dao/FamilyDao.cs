/*
 * Manages households in Home_Family and lists them with their members. Add and Update write the
 * household row, with Add setting FamilyID from the new identity; GetList pages households, joins
 * every member and an address built from area names, and counts locks through the household's
 * controllers. Paging numbers households, not result rows, so a page returns one row per member,
 * and DataTable2Entity folds consecutive rows with the same FamilyID into one entity holding its
 * members. The filter string and CreateQueryParameters must agree on which placeholders are
 * present.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class FamilyDao : NSDAOBase
    {
        public FamilyDao()
        {
            TableName = "Home_Family";
        }

        /// <summary>
        /// 家庭是否存在
        /// </summary>
        /// <param name="FamilyID"></param>
        /// <returns></returns>
        public bool Exists(long FamilyID)
        {
            // True when at least one household row has this FamilyID.
            string sql = "SELECT 1 FROM Home_Family WHERE FamilyID = @FamilyID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@FamilyID", SqlDbType.BigInt, 8, FamilyID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode Add(FamilyEntity model)
        {
            // CreateDate and UpdateDate come from GETDATE() while OpenDate comes from the entity;
            // SELECT @@IDENTITY returns the new FamilyID.
            string sql = @"
INSERT INTO Home_Family(FamilyProvince,FamilyCity,FamilyArea,FamilyStreet,FamilyAddress,FamilyPhone,OpenDate,Remark,IsCanceled,CreateDate,CreateUserID,UpdateDate,UpdateUserID)
VALUES(@FamilyProvince,@FamilyCity,@FamilyArea,@FamilyStreet,@FamilyAddress,@FamilyPhone,@OpenDate,@Remark,@IsCanceled,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)
SELECT @@IDENTITY";

            ParameterList paras = new ParameterList();
            paras.addParameter("@FamilyProvince", SqlDbType.VarChar, 20, model.FamilyProvince);
            paras.addParameter("@FamilyCity", SqlDbType.VarChar, 20, model.FamilyCity);
            paras.addParameter("@FamilyArea", SqlDbType.VarChar, 20, model.FamilyArea);
            paras.addParameter("@FamilyStreet", SqlDbType.VarChar, 20, model.FamilyStreet);
            paras.addParameter("@FamilyAddress", SqlDbType.VarChar, 1000, model.FamilyAddress);
            paras.addParameter("@FamilyPhone", SqlDbType.VarChar, 100, model.FamilyPhone);
            paras.addParameter("@OpenDate", SqlDbType.DateTime,0, model.OpenDate);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            paras.addParameter("@IsCanceled", SqlDbType.TinyInt, 1, model.IsCanceled);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paras, dt);
            // FamilyID is set only when the insert succeeded with exactly one returned row.
            if (code.Code == ReturnStatus.Sucess && dt.Rows.Count == 1)
            {
                model.FamilyID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return code;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode Update(FamilyEntity model)
        {
            // OpenDate and IsCanceled are left as stored; IsCanceled is commented out in the SQL
            // and its parameter is not added.
            string sql = @"
UPDATE Home_Family SET
FamilyProvince = @FamilyProvince,
FamilyCity = @FamilyCity,
FamilyArea = @FamilyArea,
FamilyStreet = @FamilyStreet,
FamilyAddress = @FamilyAddress,
FamilyPhone = @FamilyPhone,
Remark = @Remark,
--IsCanceled = @IsCanceled,
UpdateDate = GETDATE(),
UpdateUserID = @UpdateUserID
WHERE FamilyID = @FamilyID";

            ParameterList paras = new ParameterList();
            paras.addParameter("@FamilyProvince", SqlDbType.VarChar, 20, model.FamilyProvince);
            paras.addParameter("@FamilyCity", SqlDbType.VarChar, 20, model.FamilyCity);
            paras.addParameter("@FamilyArea", SqlDbType.VarChar, 20, model.FamilyArea);
            paras.addParameter("@FamilyStreet", SqlDbType.VarChar, 20, model.FamilyStreet);
            paras.addParameter("@FamilyAddress", SqlDbType.VarChar, 1000, model.FamilyAddress);
            paras.addParameter("@FamilyPhone", SqlDbType.VarChar, 100, model.FamilyPhone);
            paras.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            paras.addParameter("@FamilyID", SqlDbType.BigInt, 8, model.FamilyID);
            return DataSource.Execute(sql, paras);
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="query"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public List<FamilyEntity> GetList(QueryEntity query, out int total)
        {
            // Name and phone conditions refer to member alias b and are collected first so they
            // can be wrapped in a single EXISTS below.
            string whereSql = "";
            if (!string.IsNullOrEmpty(query.MemberName))
            {
                whereSql += " AND b.MemberName LIKE @MemberName + '%'";
            }
            if (!string.IsNullOrEmpty(query.MobilePhone))
            {
                whereSql += " AND b.MobilePhone LIKE @MobilePhone + '%'";
            }
            if (whereSql.Length > 0)
            {
                // Wrapping keeps the name and phone tests on the same member: a household matches
                // only if one member meets both, and the listing then still returns all of that
                // household's members.
                whereSql = " AND EXISTS (SELECT 1 FROM Home_FamilyMember b WHERE a.FamilyID = b.FamilyID " + whereSql + ")";
            }
            // Year 1900 or 9999 means the date is not set. The end bound is the day after EndDate
            // with less-than, so OpenDate values on the whole EndDate day match.
            if (query.BeginDate.Year != 1900 && query.BeginDate.Year != 9999)
            {
                whereSql += string.Format(" AND a.OpenDate >='{0}'", query.BeginDate.ToDateString());
            }
            if (query.EndDate.Year != 1900 && query.EndDate.Year != 9999)
            {
                whereSql += string.Format(" AND a.OpenDate <'{0}'", query.EndDate.AddDays(1).ToDateString());
            }

            // ROW_NUMBER runs in the inner query over households only, so Begin 1 and End 10
            // select ten households and the member join then yields a row per member; that inner
            // join drops households with no member. ISNULL on each area name keeps a missing area
            // from turning the whole address into NULL: with a known province and city but unknown
            // area and street, Address is province name, city name and address text run together.
            // LockCount counts locks whose controller belongs to the household.
            string sql = string.Format(@"
SELECT t.FamilyID,t.FamilyPhone,t.OpenDate,t.IsCanceled
      ,c.MemberName,c.MobilePhone,c.MemberType,c.IsOpenApp,c.Gender,c.IsOpenApp
      ,ISNULL(ar1.AreaName,'') + ISNULL(ar2.AreaName,'') + ISNULL(ar3.AreaName,'') + ISNULL(ar4.AreaName,'') + ISNULL(FamilyAddress,'') AS Address
      ,ISNULL((SELECT COUNT(1) FROM Home_Lock a JOIN Home_Controller b ON a.ControllerID = b.ControllerID AND b.FamilyID = t.FamilyID),0) AS LockCount
FROM 
(
    SELECT FamilyID,FamilyProvince,FamilyCity,FamilyArea,FamilyStreet,FamilyAddress,FamilyPhone,OpenDate,IsCanceled
          ,ROW_NUMBER() OVER (ORDER BY FamilyID DESC) _index
    FROM Home_Family a WHERE 1 = 1 {0}
) t 
JOIN Home_FamilyMember c ON t.FamilyID = c.FamilyID
LEFT JOIN System_Area ar1 ON t.FamilyProvince = ar1.AreaCode
LEFT JOIN System_Area ar2 ON t.FamilyCity     = ar2.AreaCode
LEFT JOIN System_Area ar3 ON t.FamilyArea     = ar3.AreaCode
LEFT JOIN System_Area ar4 ON t.FamilyStreet   = ar4.AreaCode
WHERE t._index BETWEEN {1} AND {2}
ORDER BY t.FamilyID DESC", whereSql, query.Begin, query.End);

            DataTable dt = new DataTable();
            DataSource.Query(sql, CreateQueryParameters(query), dt);

            // Counts households matching the same filter, in line with the paged numbering rather
            // than the number of member rows.
            sql = "SELECT COUNT(1) FROM Home_Family a WHERE 1 = 1" + whereSql;

            DataTable dt2 = new DataTable();
            DataSource.Query(sql, CreateQueryParameters(query), dt2);

            total = PublicFuction.CNullToInt(dt2.Rows[0][0]);

            return DataTable2Entity(dt);
        }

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
        /// DataTable转实体
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<FamilyEntity> DataTable2Entity(DataTable dt)
        {
            // model starts as an empty entity only so it is assigned; the first row always
            // replaces it because items is empty then.
            List<FamilyEntity> items = new List<FamilyEntity>();
            FamilyEntity model = new FamilyEntity();

            FamilyMemberEntity member;

            foreach (DataRow row in dt.Rows)
            {
                // A new household starts when the row's FamilyID differs from the last one added,
                // which depends on ORDER BY FamilyID keeping a household's rows together: rows for
                // 7, 7, 5 give two entities, 7 with two members and 5 with one.
                if (items.Count == 0 || items[items.Count - 1].FamilyID != PublicFuction.CNullToInt64(row["FamilyID"]))
                {
                    model = DataRowToFamilyEntity(row);
                    items.Add(model);
                }
                member = DataRowToMemberEntity(row);
                // Members is added to without being created here, so FamilyEntity has to supply
                // the list.
                model.Members.Add(member);
            }
            return items;
        }

        private FamilyEntity DataRowToFamilyEntity(DataRow row)
        {
            // FamilyAddress receives the composed Address column, not the stored street address
            // alone.
            return new FamilyEntity()
            {
                FamilyID = PublicFuction.CNullToInt64(row["FamilyID"]),
                FamilyAddress = row["Address"].ToString(),
                FamilyPhone = row["FamilyPhone"].ToString(),
                OpenDate = PublicFuction.CNullToDate(row["OpenDate"]),
                IsCanceled = PublicFuction.CNullToInt(row["IsCanceled"]),
                LockCount = PublicFuction.CNullToInt(row["LockCount"])
            };
        }

        private FamilyMemberEntity DataRowToMemberEntity(DataRow row)
        {
            return new FamilyMemberEntity()
            {
                MemberType = PublicFuction.CNullToInt(row["MemberType"]),
                MemberName = row["MemberName"].ToString(),
                Gender = PublicFuction.CNullToInt(row["Gender"]),
                MobilePhone = row["MobilePhone"].ToString(),
                IsOpenApp = PublicFuction.CNullToInt(row["IsOpenApp"])
            };
        }
    }
}
