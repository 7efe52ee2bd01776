/*
 * Parts of QqunguanjiaPlugin that its other files call and no file of the first commit defines: the
 * helper objects the handlers hand out as callbacks and predicates, the sleeper list,
 * ReplaceVAL, and the static caches of the dynamic call sites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ClusterData;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;

namespace Tallenor.Qqunguanjia
{
    public partial class QqunguanjiaPlugin : Plugin
    {
        /// <summary>
        /// 休眠成员: SilenceEvent entries waiting for 踢 / 不踢 or for the SleepKickout timeout.
        /// </summary>
        private List<object> PendingMembers = new List<object>();

        /// <summary>
        /// 替换成员参数: {昵称} {QQ}, and {格式} with the group's CardPattern.
        /// </summary>
        private string ReplaceVAL(string text, Cluster cluster, ClusterMember member)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (member != null)
                text = text.Replace("{昵称}", member.Nick).Replace("{QQ}", member.QQ.ToString());
            ClusterConfig cc = cluster == null ? null : ClusterRepository.GetConfig(cluster.ExternalId);
            return cc == null ? text : text.Replace("{格式}", cc.CardPattern);
        }

        /// <summary>
        /// 新成员已在 Repeat 中的另一个群: RepeatMsg, then removal from this group (once; Kicked stops the join handling).
        /// </summary>
        private sealed class ClusterJoinContext
        {
            public QqunguanjiaPlugin Plugin;
            public ClusterMember ClusterMember;
            public Cluster Cluster;
            public Cluster cluster;
            public bool Kicked;

            internal void KickFromOtherCluster(uint id)
            {
                Cluster other = Plugin.User.Clusters.FirstOrDefault(t => t.ExternalId == id);
                if (Kicked || id == Cluster.ExternalId || other == null || !other.members.Any(t => t.QQ == ClusterMember.QQ)) return;
                ClusterConfig cc = ClusterRepository.GetConfig(Cluster.ExternalId);
                if (!string.IsNullOrWhiteSpace(cc.RepeatMsg))
                    Plugin.SendClusterMessage(Cluster, ClusterMember, Plugin.ExpandTemplate(cc, cc.RepeatMsg, Cluster, ClusterMember, null), null, true, true);
                Plugin.RemoveMember(Cluster.ExternalId, ClusterMember.QQ, false, true);
                Kicked = true;
            }
        }

        private sealed class ClusterAdminContext
        {
            public Cluster Cluster;

            internal bool IsCreatorMember(ClusterMember t) { return t.QQ == Cluster.Creator; }

            internal bool IsCreatorEntry(ClusterMember t) { return t.QQ == Cluster.Creator; }
        }

        private sealed class AuthRequestContext
        {
            public QqunguanjiaPlugin Plugin;
            public AddToClusterNeedAuthQQEventArgs AuthArgs;
        }

        /// <summary>
        /// 申请人已在 Repeat 中的另一个群: the request is refused with RepeatMsg and cancelled.
        /// </summary>
        private sealed class AuthJoinHandler
        {
            public AuthRequestContext AuthContext;
            public ClusterConfig Config;

            internal void HandleAuthJoinRequest(uint id)
            {
                AddToClusterNeedAuthQQEventArgs e = AuthContext.AuthArgs;
                Cluster other = AuthContext.Plugin.User.Clusters.FirstOrDefault(t => t.ExternalId == id);
                if (e.Cancel || id == e.Cluster.ExternalId || other == null || !other.members.Any(t => t.QQ == e.QQ)) return;
                AuthContext.Plugin.AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, AuthContext.Plugin.ExpandTemplate(Config, Config.RepeatMsg, e.Cluster, null, null));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 群管状态: one line per config, group number, group name and on/off.
        /// </summary>
        private sealed class ClusterReportBuilder
        {
            public QqunguanjiaPlugin Plugin;
            public StringBuilder Summary;

            internal void AppendClusterStatus(ClusterConfig t)
            {
                Cluster c = Plugin.User.Clusters.FirstOrDefault(x => x.ExternalId == t.ExternalId);
                Summary.AppendLine(t.ExternalId + " " + (c == null ? "" : c.Name) + " " + TallenorLanguage.GetLang(t.Status ? "开" : "关"));
            }
        }

        private sealed class ClusterIdsFilter
        {
            public List<uint> ids;

            internal bool MatchesClusterIds(ClusterConfig t) { return ids.Contains(t.ExternalId); }
        }

        private sealed class CloneClusterRequest
        {
            public List<uint> ids;

            internal bool ContainsConfigId(ClusterConfig t) { return ids.Contains(t.ExternalId); }
        }

        private sealed partial class ClusterHolder
        {
            /// <summary>
            /// Same test as ClusterFilter.Matches: the sleeper's group and QQ.
            /// </summary>
            internal bool IsMatch(dynamic t)
            {
                return t.ClusterId == Context.Group.cluster.ExternalId && t.GroupId == ExpectedId;
            }
        }

        private static class AppendCallSiteCache
        {
            public static CallSite<Action<CallSite, StringBuilder, object>> AppendSite;
            public static CallSite<Func<CallSite, object, object>> ToStringSite;
        }

        private static class CallSiteCache
        {
            public static CallSite<Func<CallSite, object, bool>> IsTrueSite, IsFalseSite, IsNullSite, NotSite;
            public static CallSite<Func<CallSite, object, int, object>> IndexGetSite, IntIndexSite;
            public static CallSite<Func<CallSite, object, object>> ToStringSite, GetPropertySite, SetPropertySite, ConvertSite, GetItemSite, GetLengthSite, GetValueSite, InvokeSite;
            public static CallSite<Action<CallSite, StringBuilder, string, object, object>> AppendStringSite, AppendFormatSite;
            public static CallSite<Func<CallSite, object, uint, object>> UintEqualSite, UintCompareSite;
            public static CallSite<Func<CallSite, object, object, object>> AddSite;
        }
    }

    /// <summary>
    /// 休眠记录: group, QQ, time and message of a member put to sleep by a sleep keyword.
    /// </summary>
    internal sealed class SilenceEvent<T1, T2, T3, T4>
    {
        public SilenceEvent(T1 clusterId, T2 groupId, T3 time, T4 message)
        {
            ClusterId = clusterId;
            GroupId = groupId;
            Time = time;
            Message = message;
        }

        public T1 ClusterId { get; }
        public T2 GroupId { get; }
        public T3 Time { get; }
        public T4 Message { get; }
    }
}
