/*
 * Holds a list of per-cluster entries, each pairing an unsigned external identifier with two
 * boolean status flags. ShishicaiConfig extends PluginConfig and starts with an empty cluster
 * list. Each ClusterConfig is a plain mutable record with no validation, so any identifier and
 * flag combination is accepted.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tallenor.Framework.SDK;
using Tallenor.Framework;

namespace Tallenor.Shishicai
{
    public class ShishicaiConfig : PluginConfig
    {
        private List<ClusterConfig> clusters;
        /// <summary>
        /// The setter stores whatever list it is given, including null, so after an assignment
        /// Clusters may no longer be non-null.
        /// </summary>
        public List<ClusterConfig> Clusters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.clusters;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.clusters = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShishicaiConfig()
        {
            // Starting with an empty list lets a new config be iterated or appended to without a
            // null check.
            this.Clusters = new List<ClusterConfig>();
        }
    }
    public class ClusterConfig
    {
        private uint externalId;
        private bool oldStatus;
        private bool newStatus;
        public uint ExternalId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.externalId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.externalId = value;
            }
        }
        public bool OldStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.oldStatus;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.oldStatus = value;
            }
        }
        public bool NewStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.newStatus;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.newStatus = value;
            }
        }
        /// <summary>
        /// Leaves ExternalId at 0 and both flags false until they are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClusterConfig()
        {
        }
    }
}
