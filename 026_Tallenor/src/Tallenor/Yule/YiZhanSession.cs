/*
 * Carries one round's state as plain properties: a cluster and member, start and end times, a
 * question list and four integer counters, none of which this class updates.
 */
using System;
using System.Collections.Generic;

namespace Tallenor.Yule
{
    public class YiZhanSession
    {
        public Tallenor.Framework.Entities.Cluster Cluster { get; set; }
        public Tallenor.Framework.Entities.ClusterMember Member { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// This has no initializer, so it stays null until a caller assigns it.
        /// </summary>
        public List<string> Questions { get; set; }
        public int Add { get; set; }
        public int Sub { get; set; }
        public int OK { get; set; }
        public int Error { get; set; }
    }
}
