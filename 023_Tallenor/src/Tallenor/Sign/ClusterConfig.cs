/*
 * Maps one group's configuration row; ConfigObj stays out of SQL and starts as a default object.
 */
using Dapper;
namespace Tallenor.Sign
{
	public class ClusterConfig
	{
		[Key]
		public long Id { get; set; }
		
		public long ExternalId { get; set; }
		
		public string ConfigJSON { get; set; }
		
		[NoSQL]
		public ConfigObj ConfigObj { get; set; }
		
		public ClusterConfig()
		{
			this.ConfigObj = new ConfigObj();
			
		}
		
	}
	
}
