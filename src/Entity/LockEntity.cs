/*
 * Property bag for one lock, carrying its card, controller and type ids, number and name, current
 * status strings and audit fields.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Home.Lock.Entity
{
    public class LockEntity : NSEntityBase
    {
        public Int64 LockID { get; set; }
        public Int64 TFCardID { get; set; }
        public Int64 ControllerID { get; set; }
        public Int64 LockTypeID { get; set; }
        public String LockNumber { get; set; }
        /// <summary>
        /// DoorLockStatus and ControlStatus are free strings; nothing here checks them against the
        /// lock type's valid-status strings.
        /// </summary>
        public String DoorLockStatus { get; set; }
        public String ControlStatus { get; set; }
        public String Remark { get; set; }
        public Int32 IsCanceled { get; set; }
        public DateTime CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
        public Int64 UpdateUserID { get; set; }
        public String LockName { get; set; }
    }
}
