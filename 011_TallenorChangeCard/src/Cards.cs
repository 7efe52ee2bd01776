/*
 * Row shape for a stored card: key Id, external and owner ids, card text.
 */
namespace Tallenor.ChangeCard
{
	#region Using Directives
	using System;
	#endregion

	public class Cards
	{
		[Dapper.Key]
		public Int64 Id{ get; set; }
		public Int64 ExternalId{ get; set; }
		public Int64 OwnerId{ get; set; }
		public string Card { get; set; }
	}
}
