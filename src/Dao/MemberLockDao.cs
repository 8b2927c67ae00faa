/*
 * Links locks to family members through Home_FamilyMember_Re_Lock, either for one member or for
 * every member of a family in one statement. Both methods only insert link rows and return the
 * data source's code without reading any result.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    /// <summary>
    /// 成员/锁对应
    /// </summary>
    public class MemberLockDao : NSDAOBase
    {
        public MemberLockDao()
        {
            TableName = "Home_FamilyMember_Re_Lock";
        }

        /// <summary>
        /// 附加锁到成员
        /// </summary>
        /// <param name="memberid">成员ID</param>
        /// <param name="lockid">门锁ID</param>
        /// <returns>返回码</returns>
        public ReturnCode AddLockToMember(long memberid, long lockid)
        {
            // Inserts exactly one link row pairing the given member with the given lock.
            string sql = @"
INSERT INTO Home_FamilyMember_Re_Lock(MemberID,LockID)
VALUES (@MemberID,@LockID)";
            ParameterList ps = new ParameterList();
            ps.addParameter("@MemberID", SqlDbType.BigInt, 8, memberid);
            ps.addParameter("@LockID", SqlDbType.BigInt, 8, lockid);

            ReturnCode rc = DataSource.Execute(sql, ps);
            return rc;
        }

        /// <summary>
        /// 附加锁到家庭
        /// </summary>
        /// <param name="familyid">家庭ID</param>
        /// <param name="lockid">门锁ID</param>
        /// <returns>返回码</returns>
        public ReturnCode AddLockToFamily(long familyid, long lockid)
        {
            // Copies the lock to each current member of the family with INSERT ... SELECT. A
            // family with three members gets three link rows, and a family with none gets no rows.
            // Members added later are not linked by this call.
            string sql = @"
INSERT INTO Home_FamilyMember_Re_Lock(MemberID,LockID)
SELECT MemberID,@LockID FROM Home_FamilyMember WHERE FamilyID = @FamilyID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@FamilyID", SqlDbType.BigInt, 8, familyid);
            ps.addParameter("@LockID", SqlDbType.BigInt, 8, lockid);

            ReturnCode rc = DataSource.Execute(sql, ps);
            return rc;
        }

    }
}
