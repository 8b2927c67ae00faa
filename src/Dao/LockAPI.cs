/*
 * Reads and writes home door-lock data (accounts, family members, locks and their status, local
 * lock users, push settings, verification codes) through the static DataSource, mostly by calling
 * named stored procedures and in a few places by running inline SQL. Nearly every stored-procedure
 * method has the same shape: it builds a ParameterList, runs the procedure into a new DataTable or
 * DataSet, treats a negative ReturnCode.Code as failure, and throws an Exception whose message is
 * the first cell of the first returned row. The inline-SQL helpers and the two time-window checks
 * do not throw on a failed code; they return the raw ReturnCode, a bool, or an empty default
 * instead. The class keeps no state, so its methods can be called in any order. GetVerifyCode is
 * the only caller of the private digit generator and also hands a message to SystemSendMobile.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Cryptography;

using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace ObteLix.Home.Lock.Dao
{
    /// <summary>
    /// Has no fields. Each method creates its own parameter list and result container, so nothing
    /// carries over from one call to the next.
    /// </summary>
    public class LockAPI
    {
        /// <summary>
        /// Returns a string of exactly `length` decimal digits drawn from a cryptographic RNG. A
        /// length of zero or less returns an empty string, because the loop body never runs.
        /// GetVerifyCode calls it with 6.
        /// </summary>
        private string CreateRandomPwd(int length)
        {
            StringBuilder randomStr = new StringBuilder();
            // This is the digit alphabet. It is indexed by a uint taken modulo 10, so the index is
            // always in the range 0 to 9.
            char[] chars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                // One 4-byte buffer is reused on every iteration. Each GetBytes call overwrites
                // all four bytes before they are read.
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    random.GetBytes(buffer);
                    // The four bytes are read in machine byte order as an unsigned value, so the
                    // modulo can never be negative. Example: 4294967295 % 10 = 5, which appends
                    // '5'; 1000 % 10 = 0, which appends '0'.
                    uint value = BitConverter.ToUInt32(buffer, 0);
                    randomStr.Append(chars[value % 10]);
                }
            }
            return randomStr.ToString();
        }

        // 移动APP登录
        public DataTable HomeAppLogin(string MobilePhone, string PassWord)
        {
            // Sends the phone number and password to Home_Lock_Login, each bound as VarChar(100).
            // On success the caller gets the procedure's rows unchanged.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@PassWord", SqlDbType.VarChar, 100, PassWord);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            // RunProc fills dataReturn and returns a status. The same table carries the data on
            // success and the error text on failure, which is why row 0, column 0 is read when the
            // code is negative.
            ReturnCode code = DataSource.RunProc("Home_Lock_Login", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                // If a failing procedure returns no rows, errorMessage stays empty and the
                // exception is thrown with an empty message. A negative code always throws,
                // whether or not text came back.
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 移动APP注册
        public DataTable HomeAppRegister(string MobilePhone, string PassWord)
        {
            // Same parameters as login, sent to Home_Lock_Register. The procedure's rows are
            // returned rather than the ReturnCode, so any positive or zero code counts as success.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@PassWord", SqlDbType.VarChar, 100, PassWord);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_Register", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 移动APP修改密码
        public ReturnCode HomeAppModifyPassword(string MobilePhone, string PassWord, string NewPassWord)
        {
            // Takes the current and the new password. Unlike login and register, this returns the
            // ReturnCode and discards the result table on success.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@PassWord", SqlDbType.VarChar, 100, PassWord);
            paramList.addParameter("@NewPassWord", SqlDbType.VarChar, 100, NewPassWord);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_ModifyPassword", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        //	家庭成员增删
        public ReturnCode HomeAddFamily(string MainMemberMobilePhone, string MobilePhone, string MemberName, string IDType, string IDNumber, byte Gender, string Relation, byte IsCanOpenDoorLock, byte OperationType)
        {
            // Binds nine values. Gender, IsCanOpenDoorLock and OperationType are bytes bound as
            // TinyInt (0–255) with size 0, because fixed-width types need no length. The action
            // taken for each OperationType value is decided inside Home_Lock_HomeAddFamily.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainMemberMobilePhone", SqlDbType.VarChar, 100, MainMemberMobilePhone);
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@MemberName", SqlDbType.VarChar, 100, MemberName);
            paramList.addParameter("@IDType", SqlDbType.VarChar, 100, IDType);
            paramList.addParameter("@IDNumber", SqlDbType.VarChar, 100, IDNumber);
            paramList.addParameter("@Gender", SqlDbType.TinyInt, 0, Gender);
            paramList.addParameter("@Relation", SqlDbType.VarChar, 100, Relation);
            paramList.addParameter("@IsCanOpenDoorLock", SqlDbType.TinyInt, 0, IsCanOpenDoorLock);
            paramList.addParameter("@OperationType", SqlDbType.TinyInt, 0, OperationType);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeAddFamily", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        //  家庭成员查询
        public DataTable HomeQueryFamily(string MainMemberMobilePhone, long TFCardID, byte IsBindMember)
        {
            // Filters the family list by the main member's phone, a TFCardID bound as BigInt, and
            // the IsBindMember byte. The rows come back as the procedure returns them.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainMemberMobilePhone", SqlDbType.VarChar, 100, MainMemberMobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@IsBindMember", SqlDbType.TinyInt, 0, IsBindMember);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryFamily", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 住户资料修改
        public DataTable HomeModifyUserInfo(string MobilePhone, string MemberName,
            string IDType, string IDNumber, byte Gender, string Relation)
        {
            // The member is identified by MobilePhone alone. The other five values are the new
            // profile fields. The procedure's rows are returned rather than the code.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@MemberName", SqlDbType.VarChar, 100, MemberName);
            paramList.addParameter("@IDType", SqlDbType.VarChar, 100, IDType);
            paramList.addParameter("@IDNumber", SqlDbType.VarChar, 100, IDNumber);
            paramList.addParameter("@Gender", SqlDbType.TinyInt, 0, Gender);
            paramList.addParameter("@Relation", SqlDbType.VarChar, 100, Relation);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeModifyUserInfo", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 住户资料查询
        public DataTable HomeQueryUserInfo(string MobilePhone)
        {
            // A single-key lookup by phone number. A negative code throws, and any other code
            // returns the rows, which may be an empty table.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryUserInfo", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 门锁证书下装
        public ReturnCode HomeAddCertInfo(string MobilePhone, string AppCertificate, string AppPublicKey)
        {
            // Stores a certificate and public key for the phone's account. AppCertificate is
            // passed with size 0, while AppPublicKey is declared as VarChar(1000).
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@AppCertificate", SqlDbType.VarChar, 0, AppCertificate);
            paramList.addParameter("@AppPublicKey", SqlDbType.VarChar, 1000, AppPublicKey);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeAddCertInfo", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        // 锁信息查询
        public DataTable HomeQueryLockInfo(string MobilePhone)
        {
            // Lists lock information for the phone's account using only the phone number. Errors
            // follow the usual negative-code throw.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockInfo", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        //锁状态查询 
        public DataTable HomeQueryLockStatusInfo(string MobilePhone, long TFCardID,
               byte StatusType, int PageIndex, int PageSize)
        {
            // Paged status query for one lock (TFCardID) and one StatusType. PageIndex and
            // PageSize go through PublicFuction.CNullToInt before being bound as Int; the paging
            // arithmetic is done by the procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@StatusType", SqlDbType.TinyInt, 0, StatusType);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageIndex));
            paramList.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageSize));

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockStatusInfo", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        //      锁报警历史查询
        public DataTable HomeQueryLockAlarmHistory(string MobilePhone, long TFCardID,
               int PageIndex, int PageSize)
        {
            // Same paging parameters as the status query, without StatusType, sent to the
            // alarm-history procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageIndex));
            paramList.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageSize));

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockAlarmHistory", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        /// <summary>
        /// The short status update writes the main door status pair plus StatusType and the acting
        /// UserID. StatusType is an int bound as TinyInt, so callers must keep it within 0–255.
        /// </summary>
        public ReturnCode UpdateLockStatus(long TFCardID, string DoorLockStatus, string DoorLockValidStatus,
            int StatusType, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@DoorLockStatus", SqlDbType.VarChar, 10, DoorLockStatus);
            paramList.addParameter("@DoorLockValidStatus", SqlDbType.VarChar, 10, DoorLockValidStatus);
            paramList.addParameter("@StatusType", SqlDbType.TinyInt, 0, StatusType);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_UpdateLockStatus", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Full status update sent to Home_Lock_UpdateLockStatusAll. It carries three door
        /// status/valid pairs and four analog channels, each a byte validity flag plus a double
        /// reading bound as Decimal. The numeric suffixes 1–4 match between each flag and its
        /// value.
        /// </summary>
        public ReturnCode UpdateLockStatus(long TFCardID, string DoorLockStatus, string DoorLockValidStatus,
            string DoorLockStatus1, string DoorLockValidStatus1, string DoorLockStatus2, string DoorLockValidStatus2,
            byte AnalogValid1, double AnalogValue1,byte AnalogValid2,double AnalogValue2, byte AnalogValid3,
            double AnalogValue3, byte AnalogValid4, double AnalogValue4, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@DoorLockStatus", SqlDbType.VarChar, 10, DoorLockStatus);
            paramList.addParameter("@DoorLockValidStatus", SqlDbType.VarChar, 10, DoorLockValidStatus);
            paramList.addParameter("@DoorLockStatus1", SqlDbType.VarChar, 10, DoorLockStatus1);
            paramList.addParameter("@DoorLockValidStatus1", SqlDbType.VarChar, 10, DoorLockValidStatus1);
            paramList.addParameter("@DoorLockStatus2", SqlDbType.VarChar, 10, DoorLockStatus2);
            paramList.addParameter("@DoorLockValidStatus2", SqlDbType.VarChar, 10, DoorLockValidStatus2);
       
            paramList.addParameter("@AnalogValid1", SqlDbType.TinyInt, 0, AnalogValid1);
            paramList.addParameter("@AnalogValue1", SqlDbType.Decimal, 0, AnalogValue1);
            paramList.addParameter("@AnalogValid2", SqlDbType.TinyInt, 0, AnalogValid2);
            paramList.addParameter("@AnalogValue2", SqlDbType.Decimal, 0, AnalogValue2);
            paramList.addParameter("@AnalogValid3", SqlDbType.TinyInt, 0, AnalogValid3);
            paramList.addParameter("@AnalogValue3", SqlDbType.Decimal, 0, AnalogValue3);
            paramList.addParameter("@AnalogValid4", SqlDbType.TinyInt, 0, AnalogValid4);
            paramList.addParameter("@AnalogValue4", SqlDbType.Decimal, 0, AnalogValue4);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_UpdateLockStatusAll", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Current-status lookup for one lock, scoped by the caller's phone number and the lock's
        /// TFCardID.
        /// </summary>
        public DataTable HomeQueryLockCurStatus(string MobilePhone, long TFCardID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockCurStatus", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        /// <summary>
        /// Records one push entry for a lock. PushContent is capped at VarChar(1000), and PushType
        /// and PushInfoNo are bound as Int.
        /// </summary>
        public ReturnCode InsertLockStatusPush(long TFCardID, int PushType, int PushInfoNo, string PushContent, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@PushContent", SqlDbType.VarChar, 1000, PushContent);
            paramList.addParameter("@PushType", SqlDbType.Int, 0, PushType);
            paramList.addParameter("@PushInfoNo", SqlDbType.Int, 0, PushInfoNo);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_InsertLockStatusPush", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Renames a lock. LockName allows up to 500 characters, while the phone is limited to 100.
        /// </summary>
        public ReturnCode HomeModifyLockInfo(string MobilePhone, long TFCardID, string LockName)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@LockName", SqlDbType.VarChar, 500, LockName);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeModifyLockInfo", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Removes a family member by identifying both the main member's phone and the member's own
        /// phone. It returns the ReturnCode.
        /// </summary>
        public ReturnCode HomeDeleteFamily(string MainMemberMobilePhone, string MobilePhone)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainMemberMobilePhone", SqlDbType.VarChar, 100, MainMemberMobilePhone);
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeDeleteFamily", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Registers a local user on a lock. LockLocalUserID is an int widened to BigInt, and
        /// LockOpenType is turned into text with ToString (3 becomes "3") for a VarChar(10) slot.
        /// ValidityDate is passed as a string of up to 20 characters in whatever format the caller
        /// supplies.
        /// </summary>
        public ReturnCode AddLocalUser(long TFCardID, int LockLocalUserID, int LockOpenType, int LocalUserStatus, 
            int LocalUserRight, string ValidityDate,
            int CardNoLength, string CardNo, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@LockLocalUserID", SqlDbType.BigInt, 0, LockLocalUserID);
            paramList.addParameter("@LockOpenType", SqlDbType.VarChar, 10, LockOpenType.ToString());
            paramList.addParameter("@LocalUserStatus", SqlDbType.TinyInt, 0, LocalUserStatus);
            paramList.addParameter("@LocalUserRight", SqlDbType.TinyInt, 0, LocalUserRight);
            paramList.addParameter("@ValidityDate", SqlDbType.VarChar, 20, ValidityDate);
            paramList.addParameter("@CardNoLength", SqlDbType.Int, 0, CardNoLength);
            paramList.addParameter("@CardNo", SqlDbType.VarChar, 100, CardNo);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_AddLocalUser", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Identifies the local user to delete by TFCardID, LockLocalUserID and LockOpenType.
        /// LockOpenType is converted to text exactly as in AddLocalUser.
        /// </summary>
        public ReturnCode DeleteLocalUser(long TFCardID, int LockLocalUserID,
            int LockOpenType, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@LockLocalUserID", SqlDbType.BigInt, 0, LockLocalUserID);
            paramList.addParameter("@LockOpenType", SqlDbType.VarChar, 10, LockOpenType.ToString());
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_DeleteLocalUser", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Logs one door-open event. It includes the member, the local user, the open type
        /// (converted to text as above), the open time as a string of up to 20 characters, and the
        /// before, change and after door statuses. IsGPRS is an int bound as TinyInt.
        /// </summary>
        public ReturnCode AddLockOpenUser(long TFCardID, int MemberID, int LockLocalUserID,
            int LockOpenType, string OpenTime, string DoorLockValidStatus,
            string DoorLockStatusBefore, string DoorLockStatusChange, string DoorLockStatusAfter,
            int IsGPRS, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@MemberID", SqlDbType.BigInt, 0, MemberID);
            paramList.addParameter("@LockLocalUserID", SqlDbType.BigInt, 0, LockLocalUserID);
            paramList.addParameter("@LockOpenType", SqlDbType.VarChar, 10, LockOpenType.ToString());
            paramList.addParameter("@OpenTime", SqlDbType.VarChar, 20, OpenTime);
            paramList.addParameter("@DoorLockValidStatus", SqlDbType.VarChar, 10, DoorLockValidStatus);
            paramList.addParameter("@DoorLockStatusBefore", SqlDbType.VarChar, 10, DoorLockStatusBefore);
            paramList.addParameter("@DoorLockStatusChange", SqlDbType.VarChar, 10, DoorLockStatusChange);
            paramList.addParameter("@DoorLockStatusAfter", SqlDbType.VarChar, 10, DoorLockStatusAfter);
            paramList.addParameter("@IsGPRS", SqlDbType.TinyInt, 0, IsGPRS);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_AddLockOpenUser", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        // 发布控制指令是否在允许时间范围
        public bool JudgeCommandIsInTime(long TFCardID, long UserID)
        {
            // Returns false on a negative code instead of throwing, and ignores any rows returned.
            // A zero or positive code returns true.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_JudgeCommandIsInTime", paramList, dataReturn);

            if (code.Code < 0)
            {
                return false;
            }
            return true;
        }

        // 发布查询指令是否在允许时间范围
        public bool JudgeQueryIsInTime(long TFCardID, long UserID)
        {
            // Same pattern as JudgeCommandIsInTime, but calls the query-window procedure. Both
            // take only TFCardID and UserID.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_JudgeQueryIsInTime", paramList, dataReturn);

            if (code.Code < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stamps LastOpenTime with getdate(), which is the database server's clock and not the
        /// application's.
        /// </summary>
        public bool UpdateLastOpenTime(long TFCardID)
        {
            string sql = @" 
	         update Home_Lock set LastOpenTime = getdate() where TFCardID = @TFCardID 
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
           
            ReturnCode code = DataSource.Execute(sql, paramList);
            // Returns true only when Code equals ReturnStatus.Sucess exactly. Any other value,
            // including other non-negative codes, gives false.
            if (code.Code == ReturnStatus.Sucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 家庭成员锁本地用户更改
        public ReturnCode HomeBindLockLocalUser(string MainMemberMobilePhone, string MobilePhone, long TFCardID,
            long LockLocalUserID, byte OperationType, long UserID)
        {
            // Links or unlinks a member's phone to a local lock user. OperationType chooses the
            // action inside the procedure. LockLocalUserID is a long here but is bound as BigInt,
            // as in AddLocalUser.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainMemberMobilePhone", SqlDbType.VarChar, 100, MainMemberMobilePhone);
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@LockLocalUserID", SqlDbType.BigInt, 0, LockLocalUserID);
            paramList.addParameter("@OperationType", SqlDbType.TinyInt, 0, OperationType);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeBindLockLocalUser", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        // 家庭成员锁本地用户查询
        public DataSet HomeQueryLockLocalUser(string MainMemberMobilePhone, long TFCardID, byte IsBindMember)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainMemberMobilePhone", SqlDbType.VarChar, 100, MainMemberMobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@IsBindMember", SqlDbType.TinyInt, 0, IsBindMember);

            // A DataSet is used so the procedure can return more than one result set. The whole
            // set is returned to the caller.
            System.Data.DataSet dataReturn = new System.Data.DataSet();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockLocalUser", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                // Tables.Count is checked before Tables[0] is read, because indexing an empty
                // table collection would throw and hide the real failure.
                if (dataReturn != null && dataReturn.Tables.Count > 0 && dataReturn.Tables[0].Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Tables[0].Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 家庭成员推送查询
        public DataSet HomeQueryIsPushList(string MobilePhone, long TFCardID, byte PushType)
        {
            // Reads push settings for a phone, lock and PushType into a DataSet. Error text is
            // taken from the first table, as in HomeQueryLockLocalUser.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@PushType", SqlDbType.TinyInt, 0, PushType);

            System.Data.DataSet dataReturn = new System.Data.DataSet();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryIsPushList", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Tables.Count > 0 && dataReturn.Tables[0].Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Tables[0].Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        // 家庭成员设置是否推送
        public ReturnCode HomeSetIsPush(string MobilePhone, long TFCardID, byte PushType, int PushInfoNo, byte IsPush, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            // The byte PushType is bound as Int here, while HomeQueryIsPushList binds it as
            // TinyInt. Both can hold 0–255.
            paramList.addParameter("@PushType", SqlDbType.Int, 0, PushType);
            paramList.addParameter("@PushInfoNo", SqlDbType.Int, 0, PushInfoNo);
            paramList.addParameter("@IsPush", SqlDbType.TinyInt, 0, IsPush);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeSetIsPush", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Paged open history for one lock. It uses the same paging parameters and CNullToInt
        /// handling as the status and alarm-history queries.
        /// </summary>
        public DataTable HomeQueryLockOpenHistory(string MobilePhone, long TFCardID,
               int PageIndex, int PageSize)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageIndex));
            paramList.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageSize));

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockOpenHistory", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        /// <summary>
        /// Creates a code, asks Home_Lock_GetVerifyCode to record it for the phone, then sends it
        /// in a templated message. Either step failing throws.
        /// </summary>
        public ReturnCode GetVerifyCode(string MobilePhone)
        {
            // Produces six digits such as "048213". The leading zero is kept because the code
            // stays a string.
            string verificationCode = CreateRandomPwd(6);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, MobilePhone);
            paramList.addParameter("@VerificationCode", SqlDbType.VarChar, 10, verificationCode);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_GetVerifyCode", paramList, dataReturn);

            // Only a strictly positive code counts as success here. A code of exactly zero goes to
            // the else branch and throws, unlike the `< 0` test used elsewhere.
            if(code.Code > 0)
            {
                // The template text is fetched from SystemParamValue using fixed keys.
                // string.Format puts the code at {0}, so a template without {0} sends text without
                // the code, and a template using {1} or higher throws FormatException.
                string baseMsg = new SystemParamValue().getParamValue("20000000", "1");

                string content = string.Format(baseMsg,verificationCode);

                SystemSendMobile systemSendMobile = new SystemSendMobile();

                // code is overwritten with the send result, so the returned ReturnCode reports the
                // sending step and not the stored-procedure step.
                code = systemSendMobile.PrepareToSend(MobilePhone, content);
                if (code.Code < 0)
                {
                    // A failed send throws a fixed message. This method does not undo whatever the
                    // procedure already stored.
                    throw new Exception("发送验证码失败");
                }
            }
            else
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        // 家庭重置密码
        public ReturnCode HomeResetPassword(string MobilePhone, string VerificationCode, string PassWord)
        {
            // Sends the phone, the verification code and the new password to
            // Home_Lock_ResetPassword. The code slot allows 20 characters, although generated
            // codes are six.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, MobilePhone);
            paramList.addParameter("@VerificationCode", SqlDbType.VarChar, 20, VerificationCode);
            paramList.addParameter("@Password", SqlDbType.VarChar, 100, PassWord);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_ResetPassword", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        // 用户上报锁问题
        public ReturnCode HomeAddLockErrorReport(string MobilePhone,string LockErrorContent)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, MobilePhone);
            // LockErrorContent is the only NVarChar parameter in this class, so report text keeps
            // Unicode characters, up to 4000 of them.
            paramList.addParameter("@LockErrorContent", SqlDbType.NVarChar, 4000, LockErrorContent);
           

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_AddLockErrorReport", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        // 根据成员编号获取成员姓名
        public string GetMemberName(long MemberID)
        {
            string memberName = "";
            // Selects every column but reads only MemberName from the first row. The result is ""
            // when no row is found.
            string sql = "SELECT * FROM Home_FamilyMember WHERE MemberID = @MemberID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MemberID", SqlDbType.BigInt, 0, MemberID);
            System.Data.DataTable dataReturn = new System.Data.DataTable();

            // Query's ReturnCode is ignored, so a failed query looks the same as a missing member:
            // both return "". A DBNull name also becomes "" through ToString.
            DataSource.Query(sql, paramList, dataReturn);

            if (dataReturn != null && dataReturn.Rows.Count > 0)
            {
                memberName = dataReturn.Rows[0]["MemberName"].ToString();
            }
        
            return memberName;
        }

        // 根据锁打开方式编号获取锁打开方式名称
        public string GetLockOpenTypeName(string LockOpenType)
        {
            string lockOpenTypeName = "";
            // Matches the text LockOpenType against ParamValue under a fixed ParamTypeID and
            // returns the first row's ParamValueName. It returns "" if nothing matches or the
            // query fails.
            string sql = "SELECT * FROM System_ParamValue WHERE ParamTypeID = '6502' and ParamValue = @LockOpenType";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@LockOpenType", SqlDbType.VarChar, 20, LockOpenType);
            System.Data.DataTable dataReturn = new System.Data.DataTable();

            DataSource.Query(sql, paramList, dataReturn);

            if (dataReturn != null && dataReturn.Rows.Count > 0)
            {
                lockOpenTypeName = dataReturn.Rows[0]["ParamValueName"].ToString();
            }

            return lockOpenTypeName;
        }

        /// <summary>
        /// Stores one analog reading. AnalogNo selects the channel, ValueStatus is an int bound as
        /// TinyInt, and the double AnalogValue is bound as Decimal.
        /// </summary>
        public ReturnCode HomeAddAnalogHistory(long TFCardID, int AnalogNo, int ValueStatus, double AnalogValue, long UserID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@AnalogNo", SqlDbType.Int, 0, AnalogNo);
            paramList.addParameter("@ValueStatus", SqlDbType.TinyInt, 0, ValueStatus);
            paramList.addParameter("@AnalogValue", SqlDbType.Decimal, 0, AnalogValue);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeAddAnalogHistory", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return code;
        }

        /// <summary>
        /// Changes the Home_LockType row reached through the lock's LockTypeID, so every lock that
        /// shares that LockTypeID sees the new LockType. It returns the ReturnCode without
        /// throwing.
        /// </summary>
        public ReturnCode UpdateLockType(long TFCardID, string LockType)
        {
            string sql = @"
            update Home_LockType set LockType = @LockType
            where LockTypeID in (
            select LockTypeID from  Home_Lock where TFCardID = @TFCardID
            ) 
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@LockType", SqlDbType.VarChar, 0, LockType);
            ReturnCode code = DataSource.Execute(sql, paramList);
            return code;
        }

        /// <summary>
        /// Updates ControllerType on the controller row or rows with this TFCardID. The caller must
        /// check the returned code, because this method never throws on failure.
        /// </summary>
        public ReturnCode UpdateControllerType(long TFCardID, string ControllerType)
        {
            string sql = @"
            update Home_Controller set ControllerType = @ControllerType
            where TFCardID = @TFCardID 
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@ControllerType", SqlDbType.VarChar, 0, ControllerType);
            ReturnCode code = DataSource.Execute(sql, paramList);
            return code;
        }

        /// <summary>
        /// Looks up one lock by TFCardID alone, with no phone scope, and returns the procedure's
        /// rows.
        /// </summary>
        public DataTable HomeQueryLockInfoForBind(long TFCardID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);

            System.Data.DataTable dataReturn = new System.Data.DataTable();
            ReturnCode code = DataSource.RunProc("Home_Lock_HomeQueryLockInfoForBind", paramList, dataReturn);

            if (code.Code < 0)
            {
                string errorMessage = string.Empty;
                if (dataReturn != null && dataReturn.Rows.Count > 0)
                {
                    errorMessage = PublicFuction.CNullToStr(dataReturn.Rows[0][0]);
                }
                throw new Exception(errorMessage);
            }

            return dataReturn;
        }

        /// <summary>
        /// Sets IsBind on the lock with this TFCardID to the given byte. It returns the raw code.
        /// </summary>
        public ReturnCode UpdateLockBindInfo(long TFCardID,byte IsBind)
        {
            string sql = @"
            update Home_Lock set IsBind = @IsBind 
            where TFCardID = @TFCardID 
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@IsBind", SqlDbType.TinyInt, 0, IsBind);
            ReturnCode code = DataSource.Execute(sql, paramList);
            return code;
        }

        /// <summary>
        /// Here TFCardID identifies a controller. Every lock under a controller with that TFCardID
        /// is reset to IsBind = 0, so afterwards all of them match the filter in
        /// GetNeedBindLockCount and GetNeedBindLockList.
        /// </summary>
        public ReturnCode UnBindControllerAllLock(long TFCardID)
        {
            string sql = @"
            update Home_Lock set IsBind = 0
            where ControllerID in (
	            select ControllerID from Home_Controller where TFCardID = @TFCardID 
            )
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);

            ReturnCode code = DataSource.Execute(sql, paramList);
            return code;
        }

        /// <summary>
        /// Counts locks under the controller that are unbound, or that are bound with a BindNo
        /// greater than CurrBindNo. Example with CurrBindNo 2: a lock with IsBind 0 counts, a lock
        /// with IsBind 1 and BindNo 3 counts, and a lock with IsBind 1 and BindNo 2 does not.
        /// </summary>
        public int GetNeedBindLockCount(long TFCardID, int CurrBindNo)
        {
            int BindCount = 0;
            string sql = @"
            select count(*) as BindCount from Home_Lock
            where ControllerID in (
	            select ControllerID from Home_Controller where TFCardID =@TFCardID
            )
            and (IsBind = 0 or (IsBind = 1 and BindNo > @CurrBindNo))
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@CurrBindNo", SqlDbType.Int, 0, CurrBindNo);
            System.Data.DataTable dataReturn = new System.Data.DataTable();

            DataSource.Query(sql, paramList, dataReturn);

            if (dataReturn != null && dataReturn.Rows.Count > 0)
            {
                // count(*) always yields one numeric row, so parsing its text succeeds. If Query
                // fails and leaves the table empty, the method returns 0.
                BindCount = Convert.ToInt32(dataReturn.Rows[0]["BindCount"].ToString());
            }

            return BindCount;
        }

        /// <summary>
        /// Uses the same WHERE clause as GetNeedBindLockCount but returns the TFCardID of each
        /// matching lock. Both filters must be changed together, or the count and the list will
        /// disagree.
        /// </summary>
        public DataTable GetNeedBindLockList(long TFCardID, int CurrBindNo)
        {
            string sql = @"
            select TFCardID from Home_Lock
            where ControllerID in (
	            select ControllerID from Home_Controller where TFCardID =@TFCardID
            )
            and (IsBind = 0 or (IsBind = 1 and BindNo > @CurrBindNo))
            ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TFCardID", SqlDbType.BigInt, 0, TFCardID);
            paramList.addParameter("@CurrBindNo", SqlDbType.Int, 0, CurrBindNo);
            System.Data.DataTable dataReturn = new System.Data.DataTable();

            // The table is returned even if Query fails, in which case it is simply empty. No
            // exception is raised.
            DataSource.Query(sql, paramList, dataReturn);

            return dataReturn;
        }

        /// <summary>
        /// Asks the scalar function dbo.Get_HomeDoorLockActionContent for action text built from an
        /// open type and three door statuses. LockOpenType is bound as Int here, whereas
        /// AddLocalUser and AddLockOpenUser send it as text.
        /// </summary>
        public string GetHomeDoorLockActionContent(int LockOpenType,string DoorLockStatusBefore, string DoorLockStatusChange, string DoorLockStatusAfter)
        {
            string  DoorLockActionContent = "";
            string sql = @"select dbo.Get_HomeDoorLockActionContent(@LockOpenType,@DoorLockStatusBefore,@DoorLockStatusChange,@DoorLockStatusAfter) as DoorLockActionContent";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@LockOpenType", SqlDbType.Int, 0, LockOpenType);
            paramList.addParameter("@DoorLockStatusBefore", SqlDbType.VarChar, 10, DoorLockStatusBefore);
            paramList.addParameter("@DoorLockStatusChange", SqlDbType.VarChar, 10, DoorLockStatusChange);
            paramList.addParameter("@DoorLockStatusAfter", SqlDbType.VarChar, 10, DoorLockStatusAfter);
            System.Data.DataTable dataReturn = new System.Data.DataTable();

            DataSource.Query(sql, paramList, dataReturn);

            // A missing row or a NULL function result both end up as "", because DBNull.ToString
            // returns an empty string.
            if (dataReturn != null && dataReturn.Rows.Count > 0)
            {
                DoorLockActionContent = dataReturn.Rows[0]["DoorLockActionContent"].ToString();
            }

            return DoorLockActionContent;
        }
    }
}
