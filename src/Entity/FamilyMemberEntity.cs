/*
 * Property bag for one family member record, with ids, identity document fields, contact phone and
 * flags.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Entity
{
    public class FamilyMemberEntity : NSEntityBase
    {
        public Int64 MemberID { get; set; }
        public Int64 FamilyID { get; set; }
        public Int32 MemberType { get; set; }
        public String MemberName { get; set; }
        public String IDType { get; set; }
        public String IDNumber { get; set; }
        public Int32 Gender { get; set; }
        public String MobilePhone { get; set; }
        /// <summary>
        /// IsOpenApp and IsLockLocalUser are Int32 flags, so any integer is accepted, not just 0 or
        /// 1.
        /// </summary>
        public Int32 IsOpenApp { get; set; }
        public Int32 IsLockLocalUser { get; set; }
        public String Remark { get; set; }
    }
}
