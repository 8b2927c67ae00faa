/*
 * Reads and writes rows of the Home_FamilyMember table through the inherited DataSource, passing
 * values as typed parameters in a ParameterList. Add inserts a member and, in the same SQL batch,
 * links any Home_AppUser whose Account equals the member's mobile phone, then writes the new ID
 * back onto the entity. Update rewrites the editable columns of one member by ID. Exists,
 * CheckMobilePhone and GetMemberID answer lookups by ID or phone, the last through the inherited
 * QueryByCondition, which receives only a condition fragment starting with AND.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;

namespace ObteLix.Home.Lock.Dao
{
    public class FamilyMemberDao : NSDAOBase
    {
        public FamilyMemberDao()
        {
            TableName = "Home_FamilyMember";
        }

        public bool Exists(long MemberID)
        {
            string sql = "SELECT 1 FROM Home_FamilyMember WHERE MemberID = @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, MemberID);
            DataTable table = new DataTable();
            DataSource.Query(sql, parameters, table);
            // Only the row count is read: one or more matching rows gives true.
            return table.Rows.Count > 0;
        }

        public ReturnCode Add(FamilyMemberEntity model)
        {
            // The batch sets IsOpenApp to 1 when an app account with this phone already exists,
            // inserts the member with that flag, and takes the new identity with @@IDENTITY. In
            // that case it also stores the new MemberID on the app account, then selects the ID as
            // a single one-column row.
            string sql = @"
--判断是否已经在手机开户
DECLARE @IsOpenApp TINYINT = 0
IF EXISTS(SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone)
BEGIN
    SET @IsOpenApp = 1
END

INSERT INTO Home_FamilyMember(FamilyID,MemberType,MemberName,IDType,IDNumber,Gender,MobilePhone,IsOpenApp,IsLockLocalUser,Remark)
VALUES (@FamilyID,@MemberType,@MemberName,@IDType,@IDNumber,@Gender,@MobilePhone,@IsOpenApp,@IsLockLocalUser,@Remark)

DECLARE @MemberID BIGINT
SET @MemberID = @@IDENTITY

IF(@IsOpenApp = 1)
BEGIN
    UPDATE Home_AppUser SET MemberID = @MemberID WHERE Account = @MobilePhone
END
SELECT @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@FamilyID", SqlDbType.BigInt, 8, model.FamilyID);
            parameters.addParameter("@MemberType", SqlDbType.TinyInt, 1, model.MemberType);
            parameters.addParameter("@MemberName", SqlDbType.NVarChar, 200, model.MemberName);
            parameters.addParameter("@IDType", SqlDbType.VarChar, 10, model.IDType);
            parameters.addParameter("@IDNumber", SqlDbType.VarChar, 100, model.IDNumber);
            parameters.addParameter("@Gender", SqlDbType.TinyInt, 1, model.Gender);
            parameters.addParameter("@MobilePhone", SqlDbType.VarChar, 100, model.MobilePhone);
            parameters.addParameter("@IsLockLocalUser", SqlDbType.TinyInt, 1, model.IsLockLocalUser);
            parameters.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            DataTable table = new DataTable();
            ReturnCode code = DataSource.Query(sql, parameters, table);
            // The ID is copied back only when the query succeeded and returned exactly one row;
            // otherwise model.MemberID keeps its prior value, and the caller must inspect the
            // returned code.
            if (code.Code == ReturnStatus.Sucess && table.Rows.Count == 1)
            {
                model.MemberID = PublicFuction.CNullToInt64(table.Rows[0][0]);
            }
            return code;
        }

        public ReturnCode Update(FamilyMemberEntity model)
        {
            // FamilyID, MobilePhone, IsOpenApp and IsLockLocalUser are not changed by this
            // statement, so a member keeps its family and phone once added.
            string sql = @"
UPDATE Home_FamilyMember SET
MemberType = @MemberType,
MemberName = @MemberName,
IDType = @IDType,
IDNumber = @IDNumber,
Gender = @Gender,
--IsOpenApp = @IsOpenApp,
--IsLockLocalUser = @IsLockLocalUser,
Remark = @Remark
WHERE MemberID = @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MemberType", SqlDbType.TinyInt, 1, model.MemberType);
            parameters.addParameter("@MemberName", SqlDbType.NVarChar, 200, model.MemberName);
            parameters.addParameter("@IDType", SqlDbType.VarChar, 10, model.IDType);
            parameters.addParameter("@IDNumber", SqlDbType.VarChar, 100, model.IDNumber);
            parameters.addParameter("@Gender", SqlDbType.TinyInt, 1, model.Gender);
            parameters.addParameter("@MobilePhone", SqlDbType.VarChar, 100, model.MobilePhone);
            parameters.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            parameters.addParameter("@MemberID", SqlDbType.VarChar, 100, model.MemberID);
            return DataSource.Execute(sql, parameters);
        }

        public bool CheckMobilePhone(long MemberID, string MobilePhone)
        {
            // Looks for any other member using this phone; excluding the member's own ID lets an
            // edit keep its current number.
            string sql = "SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone AND MemberID <> @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, MemberID);
            DataTable table = new DataTable();
            DataSource.Query(sql, parameters, table);
            // True means the phone is free. For example, member 5 that already holds the number
            // finds no other row, so the call returns true.
            return table.Rows.Count == 0;
        }

        public long GetMemberID(string MobilePhone)
        {
            long memberID = 0;
            // Single quotes are doubled before the phone is placed in the literal, so O'1 becomes
            // O''1. Null becomes an empty string so the condition still forms.
            string safePhone = (MobilePhone ?? string.Empty).Replace("'", "''");
            NSList<FamilyMemberEntity> list = QueryByCondition<FamilyMemberEntity>(" AND MobilePhone='" + safePhone + "'");
            // When several members share the phone, the first returned entity wins; with no match
            // the result stays 0.
            if (list.Count > 0)
            {
                memberID = list[0].MemberID;
            }
            return memberID;
        }
    }
}
