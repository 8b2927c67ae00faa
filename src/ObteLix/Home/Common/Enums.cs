namespace ObteLix.Home.Common
{
	/// <summary>
	/// 成员类型
	/// </summary>
	public enum MemberType : int
	{
		/// <summary>
		/// None (-1) makes GetListByFamilyID skip the member-type filter and return every member.
		/// </summary>
		None = -1,
		Member = 0,
		Master = 1,
	}

	/// <summary>
	/// 请求类型
	/// </summary>
	public enum RequestType : int
	{
		None = 0,
		App = 1,
		Web = 2,
		TFCard = 3,
	}

	/// <summary>
	/// TF卡类型
	/// </summary>
	public enum TFCardType : int
	{
		None = 0,
		Controller = 1,
		Lock = 2,
	}
}
