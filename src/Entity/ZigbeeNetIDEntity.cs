using System;
using COSystemLib.Base;
using COSystemLib.DB.SqlEntity;
using COSystemLib.Ado;

namespace ObteLix.Home.Lock.Entity
{
	/// <summary>
	///<para> 表Home_ZigbeeNetID映射对象   </para>
	/// <para>(新增、修改、删除、ID、小区街道编号、ZigbeeNetID、创建时间、创建用户ID、) </para>
	/// </summary>
	public class ZigbeeNetIDEntity:NSEntityBase
	{	
        /// <summary>
		/// Home_ZigbeeNetID.ID
		/// <para>ID</para>
		/// </summary>
		public long ID { get; set; }
		
        /// <summary>
		/// Home_ZigbeeNetID.FamilyStreet
		/// <para>小区街道编号</para>
		/// </summary>
		public string FamilyStreet { get; set; }
		
        /// <summary>
		/// Home_ZigbeeNetID.ZigbeeNetID
		/// <para>ZigbeeNetID</para>
		/// </summary>
		public int ZigbeeNetID { get; set; }
		
        /// <summary>
		/// Home_ZigbeeNetID.CreateDate
		/// <para>创建时间</para>
		/// </summary>
		public DateTime CreateDate { get; set; }
		
        /// <summary>
		/// Home_ZigbeeNetID.CreateUserID
		/// <para>创建用户ID</para>
		/// </summary>
		public long CreateUserID { get; set; }
		
	}
	
}
