using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Qqunguanjia;
using DelegateBinding;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Tallenor.Qqunguanjia
{
    public partial class QqunguanjiaPlugin : Plugin
    {
        private sealed partial class ClusterMemberFilter
        {
            internal bool MatchesMember(dynamic t)
            {
                // Both members are bound at run time, so an object lacking ClusterId or GroupId
                // throws a RuntimeBinderException.
                return t.ClusterId == Context.cluster.ExternalId &&
                       t.GroupId == QQ;
            }
        }

        private sealed class CardValidationContext
        {
            public ClusterConfig Config;
            public Cluster Cluster;
            public ClusterMember ClusterMember;

            public QqunguanjiaPlugin Plugin;

            internal void ValidateCard()
            {
                try
                {
                    // ValidateCardTime is in seconds and this thread blocks for the whole delay; a
                    // negative product other than -1 throws and is logged below.
                    Thread.Sleep(this.Config.ValidateCardTime * 1000);
                    // The card is read from the refreshed member list, so a card fixed since the
                    // join is seen; a member no longer listed is tested as captured.
                    this.Plugin.SearchGroupMembers(this.Cluster.ExternalId);
                    this.ClusterMember = this.Cluster.members.FirstOrDefault(t => t.QQ == this.ClusterMember.QQ) ?? this.ClusterMember;
                    // Whitespace-only cards are removed without consulting the pattern; an
                    // unanchored pattern accepts a match anywhere in the card.
                    if (string.IsNullOrWhiteSpace(this.ClusterMember.Card) || !Regex.IsMatch(this.ClusterMember.Card, this.Config.CardPattern, RegexOptions.IgnoreCase))
                    {
                        this.Plugin.OnLog("管家：{0}，踢出群昵称不合规范的成员：{1}", new object[] { this.Cluster.ExternalId, this.ClusterMember.QQ });
                        this.Plugin.RemoveMember(this.Cluster.ExternalId, this.ClusterMember.QQ, false, true);
                    }
                }
                catch (Exception ex)
                {
                    // Failures, including an invalid CardPattern, are logged and swallowed.
                    this.Plugin.OnLog("{0}\r\n{1}", new object[] { ex.Message, ex.StackTrace });
                }
            }
        }
    }
}
