/*
 * Per-cluster settings row, matched to a cluster by ExternalId; FormMain reads Off as the enable
 * state and saves rows through the plugin.
 */
namespace Tallenor.ChangeCard
{
	#region Using Directives

	using System.Collections.Generic;
	#endregion

	public class ClusterConfig
	{
		public ClusterConfig()
		{
			Off = false;
			White = new HashSet<uint>();
		}
		[Dapper.Key]
		public long Id { get; set; }
		public long ExternalId { get;set;}
		public bool Off{get;set;}
		public string Cmd{get;set;}
		public string DefaultCard{get;set;}
		public string Warn {get;set;}
		public string Kickout{get;set;}
		public string WhiteList{get; set;}
		[Dapper.NoSQL] public HashSet<uint> White{get; set;}
	}
}
