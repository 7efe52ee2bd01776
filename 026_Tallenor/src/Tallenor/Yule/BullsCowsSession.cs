/*
 * Plain mutable holder for one game session's state: cluster, members, creator, start time and a
 * list of integer-to-string pairs, with no logic of its own.
 */
using System.Collections.Generic;
using Tallenor.Framework.Entities;

namespace Tallenor.Yule
{
    public class BullsCowsSession
    {
        public int Type { get; set; }

        public int Number { get; set; }

        public Cluster Cluster { get; set; }

        public List<ClusterMember> Members { get; set; }

        /// <summary>
        /// A list of pairs, not a dictionary, so an integer may repeat and insertion order is kept.
        /// </summary>
        public List<KeyValuePair<int, string>> Numbers { get; set; }

        public int Sub { get; set; }

        public System.DateTime StartTime { get; set; }

        public ClusterMember Creator { get; set; }
    }
}
