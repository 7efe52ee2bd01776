using System;

namespace Dapper
{
	/// <summary>
	/// 余额表
	/// </summary>
	public class QQPay
	{
		/// <summary>
		/// 自动ID
		/// </summary>
		[Key]
		public Int64 Id { get; set; }
		/// <summary>
		/// QQ号
		/// </summary>
		public Int64 QQ { get; set; }
		/// <summary>
		/// 金额
		/// </summary>
		public Decimal Money { get; set; }
	}
}
