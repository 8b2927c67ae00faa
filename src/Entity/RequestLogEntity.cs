/*
 * Property bag for one logged request, keeping title, request and response text, caller IP and who
 * made it.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Home.Lock.Entity
{
    public class RequestLogEntity : NSEntityBase
    {
        public Int64 ID { get; set; }
        public String Title { get; set; }
        /// <summary>
        /// RequestType is a Byte, so only values 0 to 255 fit.
        /// </summary>
        public Byte RequestType { get; set; }
        public String RequestContent { get; set; }
        public String ResponseContent { get; set; }
        public String IP { get; set; }
        public DateTime CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
        public String CreateUserName { get; set; }
    }
}
