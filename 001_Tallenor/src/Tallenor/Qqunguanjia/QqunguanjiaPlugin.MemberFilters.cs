/*
 * Nested helper classes that each hold their inputs in public fields and expose one instance
 * method, so that method can be passed as a delegate to LINQ over lists of ClusterMember, as
 * CollectIfInCluster does with FirstOrDefault. Callers must assign every field before handing over
 * the method, since none of them checks its fields for null. Most of the range predicates return
 * true for members outside the given bounds, and the keyword predicates return true for members
 * whose nickname or card lacks the keyword. The string tests use ordinal, case-sensitive Contains
 * and Equals.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;

using ClusterSync;

namespace Tallenor.Qqunguanjia
{
    public partial class QqunguanjiaPlugin : Plugin
    {
        /// <summary>
        /// 输出成员名片(或昵称)及QQ号
        /// </summary>
        private sealed class MemberLineBuilder
        {
            /// <summary>
            /// Must be set by the caller; each call appends to it, so one instance gathers the
            /// whole member list.
            /// </summary>
            public StringBuilder builder;

            internal void AppendMemberLine(ClusterMember t)
            {
                // Falls back to the nickname when the card is null, empty or whitespace, and the
                // trailing space separates entries: Card "  ", Nick "Amy", QQ 10001 gives
                // "Amy(10001) " when the format comes back as given.
                builder.AppendFormat(TallenorLanguage.GetLang("{0}({1}) "),
                    (string.IsNullOrWhiteSpace(t.Card) ? t.Nick : t.Card), t.QQ);
            }
        }

        /// <summary>
        /// 判定同一QQ号
        /// </summary>
        private sealed class SameQqPredicate
        {
            public ClusterMember Target;

            internal bool MatchesQq(ClusterMember member)
            {
                return member.QQ == Target.QQ;
            }
        }

        /// <summary>
        /// 收集仍在群内的成员
        /// </summary>
        private sealed class ClusterMemberCollector
        {
            public List<ClusterMember> mems;
            public CommandState Context;

            internal void CollectIfInCluster(ClusterMember t)
            {
                // A fresh predicate is made per member so that FirstOrDefault can compare the
                // group's members against this one by QQ number.
                var c = new SameQqPredicate();
                c.Target = t;
                if (Context.Group.cluster.members.FirstOrDefault(c.MatchesQq) != null)
                {
                    // Adds the instance that was passed in, not the matching instance found in the
                    // group's member list.
                    mems.Add(c.Target);
                }
            }
        }

        /// <summary>
        /// 最后发言时间晚于指定时间
        /// </summary>
        private sealed class ActiveSinceFilter
        {
            public DateTime JoinTime;

            internal bool IsActiveSince(ClusterMember t)
            {
                // A member with no recorded last time counts as inactive, and equality with
                // JoinTime is not enough; the time must be strictly later.
                return t.LastTime.HasValue && t.LastTime.Value > JoinTime;
            }
        }

        /// <summary>
        /// 最后发言时间范围
        /// </summary>
        private sealed class LastTimeRangeFilter
        {
            public DateTime dMin;
            public DateTime dMax;

            internal bool IsLastTimeOutsideRange(ClusterMember t)
            {
                return t.LastTime > dMin || t.LastTime < dMax;
            }
        }

        /// <summary>
        /// QQ号范围之外
        /// </summary>
        private sealed class QQNumberRange
        {
            public long MinQQ;
            public long MaxQQ;

            internal bool IsQqOutsideRange(ClusterMember t)
            {
                // Both bounds are inclusive for members kept: with MinQQ 10000 and MaxQQ 20000, QQ
                // 20000 gives false and QQ 20001 gives true.
                return t.QQ < MinQQ || t.QQ > MaxQQ;
            }
        }

        /// <summary>
        /// Q龄范围之外
        /// </summary>
        private sealed class AgeRangeFilter
        {
            public int MinLevel;
            public int MaxLevel;

            internal bool IsAgeOutsideRange(ClusterMember t)
            {
                // Same shape as the QQ test: true only for a QAge strictly below MinLevel or
                // strictly above MaxLevel.
                return t.QAge < MinLevel || t.QAge > MaxLevel;
            }
        }

        /// <summary>
        /// 昵称与名片均不包含关键字
        /// </summary>
        private sealed class NameExcludeFilter
        {
            public string Name;

            internal bool ExcludesKeyword(ClusterMember t)
            {
                // A blank card passes the card half, so only the nickname decides; Nick must not
                // be null here, and a null Name makes Contains throw.
                return !t.Nick.Contains(Name) && (string.IsNullOrWhiteSpace(t.Card) || !t.Card.Contains(Name));
            }
        }

        /// <summary>
        /// 名片不包含关键字
        /// </summary>
        private sealed class CardExcludeFilter
        {
            public string Nickname;

            internal bool CardExcludesKeyword(ClusterMember t)
            {
                // Members with a blank card always pass, whatever the keyword.
                return string.IsNullOrWhiteSpace(t.Card) || !t.Card.Contains(Nickname);
            }
        }

        /// <summary>
        /// 名片包含关键字
        /// </summary>
        private sealed class CardContainsFilter
        {
            public string Card;

            internal bool CardContainsKeyword(ClusterMember t)
            {
                // The inverse case of the filter above: a blank card never matches, even for an
                // empty keyword.
                return !string.IsNullOrWhiteSpace(t.Card) && t.Card.Contains(Card);
            }
        }

        /// <summary>
        /// 名片不等于关键字
        /// </summary>
        private sealed class CardNotEqualsFilter
        {
            public string Remark;

            internal bool CardNotEquals(ClusterMember t)
            {
                // Whole-string, case-sensitive comparison, so a card that merely contains Remark
                // still counts as not equal.
                return string.IsNullOrWhiteSpace(t.Card) || !t.Card.Equals(Remark);
            }
        }

        /// <summary>
        /// 昵称不包含关键字
        /// </summary>
        private sealed class NickExcludeFilter
        {
            public string Tag;

            internal bool NickExcludesKeyword(ClusterMember t)
            {
                return t.Nick == null || !t.Nick.Contains(Tag);
            }
        }

        /// <summary>
        /// 昵称包含关键字
        /// </summary>
        private sealed class NickContainsFilter
        {
            public string Signature;

            internal bool NickContainsKeyword(ClusterMember t)
            {
                return t.Nick != null && t.Nick.Contains(Signature);
            }
        }

        /// <summary>
        /// 积分范围之外
        /// </summary>
        private sealed class GroupLevelRange
        {
            public int MinGroupLevel;
            public int MaxGroupLevel;

            internal bool IsPointsInRange(ClusterMember t)
            {
                // Returns true for points strictly outside the bounds: with 100 and 500, 99 and
                // 501 give true while 100 and 500 give false.
                return t.Points < MinGroupLevel || t.Points > MaxGroupLevel;
            }
        }

        /// <summary>
        /// 等级不在列表中
        /// </summary>
        private sealed class LevelExcludeFilter
        {
            public List<int> MatchingLevels;

            internal bool IsLevelNotExcluded(ClusterMember t)
            {
                // Requires Level to have a value; a null Level makes Value throw
                // InvalidOperationException.
                return !MatchingLevels.Contains(t.Level.Value);
            }
        }

        /// <summary>
        /// 入群时间范围
        /// </summary>
        private sealed class JoinTimeRangeFilter
        {
            public DateTime dMin;
            public DateTime dMax;

            internal bool IsJoinTimeOutsideRange(ClusterMember t)
            {
                return t.JoinTime > dMin || t.JoinTime < dMax;
            }
        }

        /// <summary>
        /// 白名单及所属群检查
        /// </summary>
        private sealed class CheckContext
        {
            public ClusterConfig Config;
            public Cluster cluster;

            internal bool IsWhitelisted(ClusterMember t)
            {
                // Membership is decided purely by QQ number in the configured White collection.
                return Config.White.Contains(t.QQ);
            }

            internal bool BelongsToCluster(ClusterSnapshot t)
            {
                // Snapshots are matched to this cluster by ExternalId, not by object identity.
                return t.GetCluster().ExternalId == cluster.ExternalId;
            }
        }

        /// <summary>
        /// 踢人操作所需的配置与插件
        /// </summary>
        private sealed partial class KickoutWorker
        {
            public ClusterConfig Config;
            public QqunguanjiaPlugin Plugin;
        }
    }
}
