using System;
using COSystemLib.Base;
using COSystemLib.DB.SqlEntity;
using COSystemLib.Ado;

namespace ObteLix.Home.Lock.Entity
{
	/// <summary>
	///<para> 表Home_TFCard映射对象   </para>
	/// <para>TF卡管理(新增、修改、删除、TFCardID、TF卡类型、TF卡编号、TF卡公钥、TF卡证书、网络号、设备标识ID、备注、是否删除(默认0)、创建时间、创建用户ID、修改时间、修改用户ID、) </para>
	/// </summary>
	public class TFCardEntity:NSEntityBase
	{	
        /// <summary>
		/// Home_TFCard.TFCardID
		/// <para>TF卡ID</para>
		/// </summary>
		public long TFCardID { get; set; }
		
        /// <summary>
		/// Home_TFCard.TFCardType
		/// <para>TF卡类型(控制器1、门锁2)</para>
		/// </summary>
		public int TFCardType { get; set; }
		
        /// <summary>
		/// Home_TFCard.TFCardNumber
		/// <para>TF卡编号</para>
		/// </summary>
		public string TFCardNumber { get; set; }
		
        /// <summary>
		/// Home_TFCard.TFCardPublicKey
		/// <para>TF卡公钥</para>
		/// </summary>
		public string TFCardPublicKey { get; set; }
		
        /// <summary>
		/// Home_TFCard.TFCardCertificate
		/// <para>TF卡证书</para>
		/// </summary>
		public string TFCardCertificate { get; set; }
		
        /// <summary>
		/// Home_TFCard.ZigbeeNetID
		/// <para>网络号</para>
		/// </summary>
		public int ZigbeeNetID { get; set; }
		
        /// <summary>
		/// Home_TFCard.ZigbeeID
		/// <para>设备标识ID</para>
		/// </summary>
		public int ZigbeeID { get; set; }
		
        /// <summary>
		/// Home_TFCard.Remark
		/// <para>备注</para>
		/// </summary>
		public string Remark { get; set; }
		
        /// <summary>
		/// Home_TFCard.IsCanceled
		/// <para>是否删除(默认0)</para>
		/// </summary>
		public int IsCanceled { get; set; }
		
        /// <summary>
		/// Home_TFCard.CreateDate
		/// <para>创建时间</para>
		/// </summary>
		public DateTime CreateDate { get; set; }
		
        /// <summary>
		/// Home_TFCard.CreateUserID
		/// <para>创建用户ID</para>
		/// </summary>
		public long CreateUserID { get; set; }
		
        /// <summary>
		/// Home_TFCard.UpdateDate
		/// <para>修改时间</para>
		/// </summary>
		public DateTime UpdateDate { get; set; }
		
        /// <summary>
		/// Home_TFCard.UpdateUserID
		/// <para>修改用户ID</para>
		/// </summary>
		public long UpdateUserID { get; set; }
		
		/// <summary>
		/// 控制器实体信息
		/// </summary>
		public ControllerEntity Controller { get; set; }

		/// <summary>
		/// 门锁实体信息
		/// </summary>
		public LockEntity Lock { get; set; }
		
	}
	
}
