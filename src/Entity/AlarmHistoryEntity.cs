/*
 * Plain property bag for one alarm history record; it adds no logic to NSEntityBase.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Entity
{
    public class AlarmHistoryEntity : NSEntityBase
    {
        public Int64 ID { get; set; }
        public Int32 TFCardID { get; set; }
        public Int32 InfoType { get; set; }
        public Int32 InfoLevel { get; set; }
        public Int32 InfoStatus { get; set; }
        public Int32 IsAlarm { get; set; }
        /// <summary>
        /// CreateDate is text, not a DateTime, so any parsing or formatting is left to callers.
        /// </summary>
        public String CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
        public Int32 IsGPRS { get; set; }
    }
}
