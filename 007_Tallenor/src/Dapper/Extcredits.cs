/*
 * Maps one Extcredits table row: a key Id, the ExternalId and QQ the row belongs to, and ten
 * 64-bit point columns numbered 0 to 9. Get picks a column by its number, which is the same number
 * TallenorDb splices into column names in its SQL, so TallenorDb uses it to add a delta to the value read.
 */
using System;

namespace Dapper
{
	/// <summary>
	/// 扩展积分
	/// </summary>
	public class Extcredits
	{
		/// <summary>
		/// 自增ID
		/// </summary>
		[Key]
		public Int64 Id { get; set; }
		/// <summary>
		/// 扩展ID，群id或讨论组id
		/// </summary>
		public Int64 ExternalId { get; set; }
		/// <summary>
		/// QQ号
		/// </summary>
		public Int64 QQ { get; set; }
		/// <summary>
		/// 扩展积分0
		/// </summary>
		public Int64 Extcredits0 { get; set; }
		/// <summary>
		/// 扩展积分1
		/// </summary>
		public Int64 Extcredits1 { get; set; }
		/// <summary>
		/// 扩展积分2
		/// </summary>
		public Int64 Extcredits2 { get; set; }
		/// <summary>
		/// 扩展积分3
		/// </summary>
		public Int64 Extcredits3 { get; set; }
		/// <summary>
		/// 扩展积分4
		/// </summary>
		public Int64 Extcredits4 { get; set; }
		/// <summary>
		/// 扩展积分5
		/// </summary>
		public Int64 Extcredits5 { get; set; }
		/// <summary>
		/// 扩展积分6
		/// </summary>
		public Int64 Extcredits6 { get; set; }
		/// <summary>
		/// 扩展积分7
		/// </summary>
		public Int64 Extcredits7 { get; set; }
		/// <summary>
		/// 扩展积分8
		/// </summary>
		public Int64 Extcredits8 { get; set; }
		/// <summary>
		/// 扩展积分9
		/// </summary>
		public Int64 Extcredits9 { get; set; }

		/// <summary>
		/// Type is a plain number, so callers pass the same 0 to 9 index they use for column names.
		/// </summary>
		public Int64 Get(Int64 Type)
		{
			switch (Type)
			{
				case 0:
					return Extcredits0;
				case 1:
					return Extcredits1;
				case 2:
					return Extcredits2;
				case 3:
					return Extcredits3;
				case 4:
					return Extcredits4;
				case 5:
					return Extcredits5;
				case 6:
					return Extcredits6;
				case 7:
					return Extcredits7;
				case 8:
					return Extcredits8;
				case 9:
					return Extcredits9;
				// Any number outside 0 to 9, such as -1 or 10, yields 0 instead of throwing.
				default:
					return 0;
			}
		}
	}
}
