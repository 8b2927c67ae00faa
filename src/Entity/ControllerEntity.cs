/*
 * Property bag for a controller record, tying a TFCardID and FamilyID to a network endpoint, with
 * cancel and audit fields.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.Home.Lock.Entity
{
    public class ControllerEntity : NSEntityBase
    {
        public Int64 ControllerID { get; set; }
        public Int64 TFCardID { get; set; }
        public Int64 FamilyID { get; set; }
        /// <summary>
        /// IPAddress is a free string and Port an Int32; neither is checked here.
        /// </summary>
        public String IPAddress { get; set; }
        public Int32 Port { get; set; }
        public String Remark { get; set; }
        public Int32 IsCanceled { get; set; }
        public DateTime CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
        public Int64 UpdateUserID { get; set; }
    }
}
