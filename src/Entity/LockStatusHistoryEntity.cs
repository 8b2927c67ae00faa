/*
 * Property bag for one recorded lock status change, holding the lock and card ids, a status type
 * code and the status strings.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Entity
{
    public class LockStatusHistoryEntity : NSEntityBase
    {
        public Int64 ID { get; set; }
        public Int64 LockID { get; set; }
        public Int64 TFCardID { get; set; }
        public Int32 StatusType { get; set; }
        public String DoorLockStatus { get; set; }
        public String DoorLockValidStatus { get; set; }
        public DateTime CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
    }
}
