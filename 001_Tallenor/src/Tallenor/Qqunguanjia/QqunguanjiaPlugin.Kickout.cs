/*
 * Delays, then acts on a group member who is still pending: after the configured wait, the member
 * leaves the pending list and, if the timeout option is set, is removed from the cluster and
 * logged as a warning. The filter types match entries by cluster external id and group id.
 */
using System;
using Tallenor.Framework.SDK;
using System.Threading;
using System.Windows.Forms;
using Tallenor.Framework.Entities;
using Tallenor.Framework;

namespace Tallenor.Qqunguanjia
{
    public partial class QqunguanjiaPlugin : Plugin
    {
        private sealed partial class KickoutWorker
        {
            internal void RunKickout(dynamic c)
            {
                // Blocks the calling thread for the configured seconds, so a setting of 30 waits
                // 30000 ms.
                Thread.Sleep(Config.SleepKickout*1000);
                // Nothing happens if the member left the pending list during the wait.
                if (Plugin.PendingMembers.Contains(c))
                {
                    Plugin.PendingMembers.Remove(c);
                    if (Config.SleepTimeout)
                    {
                        Plugin.RemoveMember(c.ClusterId, c.GroupId, false, true);
                        ClusterWarn ow = new ClusterWarn();
                        ow.Comments =TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(20436));
                        ow.ExternalId = c.ClusterId;
                        ow.Message = c.Message;
                        ow.QQ = c.GroupId;
                        ow.AddTime = DateTime.Now;
                        ClusterData.ClusterRepository.InsertWarning(ow);
                    }
                }
            }
        }

        private sealed class ClusterContext
        {
            public Cluster cluster;
        }

        private sealed class ClusterFilter
        {
            public uint QQ;
            public ClusterContext Holder;

            internal bool Matches(dynamic t)
            {
                // Both ids must match.
                return t.ClusterId == Holder.cluster.ExternalId && t.GroupId == QQ;
            }
        }

        private sealed partial class ClusterMemberFilter
        {
            public uint QQ;
            public ClusterContext Context;
        }
    }
}
