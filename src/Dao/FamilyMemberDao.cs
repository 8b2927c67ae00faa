namespace ObteLix.Home.Lock.Dao
{
    using COSystemLib.Base;
    using ObteLix.Home.Lock.Entity;
    using System;
    using System.Data;

    public class FamilyMemberDao : NSDAOBase
    {
        public FamilyMemberDao()
        {
            base.TableName = "Home_FamilyMember";
        }

        /// <summary>
        /// Returns true when at least one row has this MemberID.
        /// </summary>
        public bool Exists(long MemberID)
        {
            string sql = "SELECT 1 FROM Home_FamilyMember WHERE MemberID = @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, MemberID);
            DataTable table = new DataTable();
            COSystemLib.DataSource.Query(sql, parameters, table);
            return (table.Rows.Count > 0);
        }

        public ReturnCode Add(FamilyMemberEntity model)
        {
            // The batch decides IsOpenApp before the INSERT so the new row records whether an app
            // account with this phone already exists, then writes the new MemberID back onto that
            // app account. @@IDENTITY is the last identity value made in the session, so a trigger
            // inserting elsewhere would change what is returned.
            string sql = "\r\n--判断是否已经在手机开户\r\nDECLARE @IsOpenApp TINYINT = 0\r\nIF EXISTS(SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone)\r\nBEGIN\r\n    SET @IsOpenApp = 1\r\nEND\r\n\r\nINSERT INTO Home_FamilyMember(FamilyID,MemberType,MemberName,IDType,IDNumber,Gender,MobilePhone,IsOpenApp,IsLockLocalUser,Remark)\r\nVALUES (@FamilyID,@MemberType,@MemberName,@IDType,@IDNumber,@Gender,@MobilePhone,@IsOpenApp,@IsLockLocalUser,@Remark)\r\n\r\nDECLARE @MemberID BIGINT\r\nSET @MemberID = @@IDENTITY\r\n\r\nIF(@IsOpenApp = 1)\r\nBEGIN\r\n    UPDATE Home_AppUser SET MemberID = @MemberID WHERE Account = @MobilePhone\r\nEND\r\nSELECT @MemberID";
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
            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.Query(sql, parameters, table);
            // MemberID is set only when the query reports code 100 and returns exactly one row;
            // otherwise the model keeps its previous MemberID and the caller must check the
            // returned code.
            if ((code.Code == 100) && (table.Rows.Count == 1))
            {
                model.MemberID = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0][0]);
            }
            return code;
        }

        public ReturnCode Update(FamilyMemberEntity model)
        {
            // MobilePhone, IsOpenApp and IsLockLocalUser are not changed here, so the app-account
            // link made in Add stays as it was. The @MobilePhone parameter is passed but the
            // statement does not use it.
            string sql = "\r\nUPDATE Home_FamilyMember SET\r\nMemberType = @MemberType,\r\nMemberName = @MemberName,\r\nIDType = @IDType,\r\nIDNumber = @IDNumber,\r\nGender = @Gender,\r\n--IsOpenApp = @IsOpenApp,\r\n--IsLockLocalUser = @IsLockLocalUser,\r\nRemark = @Remark\r\nWHERE MemberID = @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MemberType", SqlDbType.TinyInt, 1, model.MemberType);
            parameters.addParameter("@MemberName", SqlDbType.NVarChar, 200, model.MemberName);
            parameters.addParameter("@IDType", SqlDbType.VarChar, 10, model.IDType);
            parameters.addParameter("@IDNumber", SqlDbType.VarChar, 100, model.IDNumber);
            parameters.addParameter("@Gender", SqlDbType.TinyInt, 1, model.Gender);
            parameters.addParameter("@MobilePhone", SqlDbType.VarChar, 100, model.MobilePhone);
            parameters.addParameter("@Remark", SqlDbType.NVarChar, 2000, model.Remark);
            parameters.addParameter("@MemberID", SqlDbType.VarChar, 100, model.MemberID);
            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.Execute(sql, parameters);
            return code;
        }

        public bool CheckMobilePhone(long MemberID, string MobilePhone)
        {
            string sql = "SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone AND MemberID <> @MemberID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, MemberID);
            DataTable table = new DataTable();
            COSystemLib.DataSource.Query(sql, parameters, table);
            // True means the phone is free: no other member uses it. Excluding MemberID lets a
            // member keep its own number; pass 0 for a member not yet saved.
            return (table.Rows.Count == 0);
        }

        public long GetMemberID(string MobilePhone)
        {
            long memberID = 0L;
            // Quotes are doubled because the phone is built into the condition text, so "O'1"
            // becomes "O''1".
            string safePhone = (MobilePhone ?? string.Empty).Replace("'", "''");
            COSystemLib.Base.NSList<FamilyMemberEntity> list = QueryByCondition<FamilyMemberEntity>(" AND MobilePhone='" + safePhone + "'");
            // Returns 0 when no member has this phone; if several match, the first row returned
            // wins.
            if (list.Count > 0)
            {
                memberID = list[0].MemberID;
            }
            return memberID;
        }
    }
}
