/*
 * Property bag for a household: address parts, phone, open date, audit fields, its member list and
 * a lock count.
 */
using System;
using COSystemLib.Base;
using System.Collections.Generic;

namespace ObteLix.Home.Lock.Entity
{
    public class FamilyEntity : NSEntityBase
    {
        /// <summary>
        /// Starts Members as an empty list, so members can be added to a new entity without a null
        /// check; the public setter can still replace it.
        /// </summary>
        public FamilyEntity()
        {
            this.Members = new List<FamilyMemberEntity>();
        }
        public Int64 FamilyID { get; set; }
        public String FamilyProvince { get; set; }
        public String FamilyCity { get; set; }
        public String FamilyArea { get; set; }
        public String FamilyStreet { get; set; }
        public String FamilyAddress { get; set; }
        public String FamilyPhone { get; set; }
        public DateTime OpenDate { get; set; }
        public String Remark { get; set; }
        public Int32 IsCanceled { get; set; }
        public DateTime CreateDate { get; set; }
        public Int64 CreateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
        public Int64 UpdateUserID { get; set; }
        public List<FamilyMemberEntity> Members { get; set; }
        /// <summary>
        /// LockCount is a stored number, not counted from anything held here.
        /// </summary>
        public Int32 LockCount { get; set; }
    }
}
