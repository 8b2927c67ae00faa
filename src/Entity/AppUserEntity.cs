/*
 * Property bag for an app user account, carrying its login fields, certificate and key strings,
 * and registration time.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Home.Lock.Entity
{
    public class AppUserEntity : NSEntityBase
    {
        public Int64 AppUserID { get; set; }
        public String Account { get; set; }
        public String Password { get; set; }
        public Int64 MemberID { get; set; }
        public String AppCertificate { get; set; }
        public String AppPublicKey { get; set; }
        public DateTime RegisterDate { get; set; }

        /// <summary>
        /// Member sits beside MemberID, and nothing here keeps the two in step.
        /// </summary>
        public FamilyMemberEntity Member { get; set; }
    }
}
