/*
 * Holds one alarm information record as plain properties over private fields; it derives from
 * NSEntityBase and adds no logic of its own.
 */
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Entity
{
    /// <summary>
    /// 报警信息
    /// </summary>
    public class AlarmInfoEntity : NSEntityBase
    {
        private long id;
        private int infoType;
        private string infoTypeName;
        private int infoLevel;
        private string infoStatus0Name;
        private string infoStatus1Name;
        private int isAlarm;

        /// <summary>
        /// Every property reads and writes its field directly, with no checks or conversion, so
        /// values such as InfoLevel or IsAlarm hold whatever the caller or loader assigns.
        /// </summary>
        public long ID { get { return id; } set { id = value; } }
        public int InfoType { get { return infoType; } set { infoType = value; } }
        public string InfoTypeName { get { return infoTypeName; } set { infoTypeName = value; } }
        public int InfoLevel { get { return infoLevel; } set { infoLevel = value; } }
        public string InfoStatus0Name { get { return infoStatus0Name; } set { infoStatus0Name = value; } }
        public string InfoStatus1Name { get { return infoStatus1Name; } set { infoStatus1Name = value; } }
        public int IsAlarm { get { return isAlarm; } set { isAlarm = value; } }

    }
}
