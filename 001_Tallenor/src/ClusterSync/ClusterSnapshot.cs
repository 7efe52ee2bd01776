/*
 * Holds the state of one group operation: the group, its member list, a sync time and the group's
 * config, each through its own get/set pair. Setters store the references they are given without
 * checks or locking, so callers set a value before reading it. Fields never set read as null, or
 * as DateTime's default for the sync time.
 */
using System;
using System.Collections.Generic;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using Tallenor.Qqunguanjia;

namespace ClusterSync
{
    internal class ClusterSnapshot
    {
        private Cluster cluster;
        /// <summary>
        /// The list is shared with whoever set it, not copied.
        /// </summary>
        private List<ClusterMember> members;
        private DateTime syncedAt;
        private ClusterConfig config;

        /// <summary>
        /// 当前操作群
        /// </summary>
        public Cluster GetCluster()
        {
            return cluster;
        }

        public void SetCluster(Cluster c)
        {
            cluster = c;
        }

        /// <summary>
        /// 当前群成员
        /// </summary>
        public List<ClusterMember> GetMembers()
        {
            return members;
        }

        public void SetMembers(List<ClusterMember> c)
        {
            members = c;
        }

        /// <summary>
        /// 当然机器人时间
        /// </summary>
        public DateTime GetSyncedAt()
        {
            return syncedAt;
        }

        public void SetSyncedAt(DateTime c)
        {
            syncedAt = c;
        }

        public ClusterConfig GetConfig()
        {
            return config;
        }

        public void SetConfig(ClusterConfig c)
        {
            config = c;
        }
    }
}
