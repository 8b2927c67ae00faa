/*
 * Property bag for a lock error report; BStatusName turns the numeric BStatus into a display
 * label.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Entity
{
    public class ErrorReportEntity : NSEntityBase
    {
        public Int64 ID { get; set; }
        public Int64 MemberID { get; set; }
        public Int64 TFCardID { get; set; }
        public String LockErrorContent { get; set; }
        public Int32 BStatus { get; set; }
        public DateTime OpDate { get; set; }
        public Int64 OpUserID { get; set; }
        /// <summary>
        /// Member and master names and phones are flat strings, not entity references.
        /// </summary>
        public String MemberName { get; set; }
        public String MemberMobilePhone { get; set; }
        public String MasterName { get; set; }
        public String MasterMobilePhone { get; set; }
        /// <summary>
        /// Computed on each read and has no setter: 0 gives pending (待处理), 1 in progress (处理中), 2
        /// processed (已处理), and any other value, such as 5, gives an empty string.
        /// </summary>
        public String BStatusName
        {
            get
            {
                switch (this.BStatus)
                {
                    case 0:
                        return "待处理";
                    case 1:
                        return "处理中";
                    case 2:
                        return "已处理";
                    default:
                        return "";
                }
            }
        }
    }
}
