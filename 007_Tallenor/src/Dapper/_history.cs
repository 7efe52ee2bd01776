/*
 * Holds one row's fields: an Id marked with Key, a Ver string, a Config string and an AddTime
 * timestamp.
 */
using System;

namespace Dapper
{
	public class _history
	{
		/// <summary>
		/// Id
		/// </summary>
		[Key]
		public Int64 Id { get; set; }

		/// <summary>
		/// Ver
		/// </summary>
		public String Ver { get; set; }

		/// <summary>
		/// Config
		/// </summary>
		public String Config { get; set; }

		/// <summary>
		/// AddTime
		/// </summary>
		public DateTime AddTime { get; set; }

	}
}
