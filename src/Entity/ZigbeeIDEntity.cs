using System;
using COSystemLib.Base;
using COSystemLib.DB.SqlEntity;
using COSystemLib.Ado;

namespace ObteLix.Home.Lock.Entity
{
	/// <summary>
	///<para> 表Home_ZigbeeID映射对象   </para>
	/// <para>ZigbeeID(新增、修改、删除、ID、小区街道编号、ZigbeeNetID、ZigbeeID、创建时间、创建用户ID、) </para>
	/// </summary>
	public class ZigbeeIDEntity:NSEntityBase
	{	
        /// <summary>
		/// Home_ZigbeeID.ID
		/// <para>ID</para>
		/// </summary>
		public long ID { get; set; }
		
        /// <summary>
		/// Home_ZigbeeID.FamilyStreet
		/// <para>小区街道编号</para>
		/// </summary>
		public string FamilyStreet { get; set; }
		
        /// <summary>
		/// Home_ZigbeeID.ZigbeeNetID
		/// <para>ZigbeeNetID</para>
		/// </summary>
		public int ZigbeeNetID { get; set; }
		
        /// <summary>
		/// Home_ZigbeeID.ZigbeeID
		/// <para>ZigbeeID</para>
		/// </summary>
		public int ZigbeeID { get; set; }
		
        /// <summary>
		/// Home_ZigbeeID.CreateDate
		/// <para>创建时间</para>
		/// </summary>
		public DateTime CreateDate { get; set; }
		
        /// <summary>
		/// Home_ZigbeeID.CreateUserID
		/// <para>创建用户ID</para>
		/// </summary>
		public long CreateUserID { get; set; }
		

	}

}
