/*
 * Pairs an external id with a list of function names.
 */
using System.Collections.Generic;

namespace Tallenor.Bianmin
{
    public class ClusterConfig
    {
        public uint ExternalId { get; set; }
        public List<string> functions { get; set; }
    }
}
