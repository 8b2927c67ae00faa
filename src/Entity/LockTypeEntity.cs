/*
 * Property bag for a lock type, naming it and carrying the valid door-lock and control status
 * strings plus cancel and audit fields.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Home.Lock.Entity
{
    public class LockTypeEntity : NSEntityBase
    {
        public Int64 LockTypeID { get; set; }
        public String LockType { get; set; }
        public String DoorLockValidStatus { get; set; }
        public String ControlValidStatus { get; set; }
        public Int32 IsCanceled { get; set; }
        public DateTime CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
        public Int64 UpdateUserID { get; set; }
    }
}
