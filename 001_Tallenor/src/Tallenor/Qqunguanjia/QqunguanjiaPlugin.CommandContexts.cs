/*
 * Nested helper classes that carry the state and predicate bodies used by the plugin's group
 * commands. Each context class holds fields that callers fill in first; its methods read those
 * fields, so they serve as predicates and callbacks over member, snapshot and config lists.
 * MemberCheckContext polls a group's member list on a timer, warns a member up to three times and
 * kicks them if they still show no activity after joining. CommandContext edits the config's
 * admin, black and white lists and drives card edits and kicks. CommandState wraps a regex match
 * that MemberFieldFormatter and BroadcastContext read to format or select members.
 */
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using ClusterSync;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tallenor.Qqunguanjia
{

/// <summary>
/// 插件示例，应继承基类<c>Plugin</c>。
/// </summary>
public partial class QqunguanjiaPlugin: Plugin
{
    [Serializable]
    private sealed class PredicateCache
    {
        /// <summary>
        /// Shared instance whose methods are the bodies for the predicates below; the static
        /// delegate fields start as null, so each must be assigned before it is invoked.
        /// </summary>
        public static readonly PredicateCache Instance = new PredicateCache();
        public static Func<ClusterConfig, uint> ClusterIdSelector;
        public static Predicate<ClusterSnapshot> ExpiredEntryOne;
        public static Predicate<ClusterSnapshot> ExpiredEntryTwo;
        public static Predicate<ClusterSnapshot> ExpiredEntryThree;
        public static Predicate<ClusterMember> IsBlack;
        public static Predicate<ClusterMember> IsNotBlack;
        public static Predicate<ClusterMember> IsNotMale;
        public static Predicate<ClusterMember> IsNotFemale;
        public static Predicate<ClusterMember> HasGender;
        public static Predicate<ClusterMember> HasCard;

        internal uint GetClusterId(ClusterConfig t)
        {
            return t.ExternalId;
        }

        internal bool IsEntryExpired(ClusterSnapshot t)
        {
            // True when the snapshot's sync time lies before the current local time.
            return t.GetSyncedAt() < DateTime.Now;
        }

        internal bool IsEntryStale(ClusterSnapshot t)
        {
            return t.GetSyncedAt() < DateTime.Now;
        }

        internal bool IsEntryOutdated(ClusterSnapshot t)
        {
            return t.GetSyncedAt() < DateTime.Now;
        }

        internal bool IsBlackMember(ClusterMember t)
        {
            // Compared to the literal true, so a member counts as black only when Black equals
            // true.
            return t.Black == true;
        }

        internal bool IsNotBlackMember(ClusterMember t)
        {
            return t.Black == false;
        }

        internal bool IsNotMaleMember(ClusterMember t)
        {
            return t.Gender != Gender.男;
        }

        internal bool IsNotFemaleMember(ClusterMember t)
        {
            return t.Gender != Gender.女;
        }

        internal bool HasGenderSet(ClusterMember t)
        {
            // Any gender other than Gender.保密 counts as set.
            return t.Gender != Gender.保密;
        }

        internal bool HasCardText(ClusterMember t)
        {
            // Null, empty and whitespace-only cards all count as no card.
            return !string.IsNullOrWhiteSpace(t.Card);
        }
    }

    /// <summary>
    /// Holds one member being watched after joining; Config, Cluster, ClusterMember and Plugin must
    /// all be set before WatchMember runs, and ClusterMember is replaced with the refreshed entry
    /// on each pass.
    /// </summary>
    private sealed class MemberCheckContext
    {
        public ClusterConfig Config;
        public Cluster Cluster;
        public ClusterMember ClusterMember;
        public QqunguanjiaPlugin Plugin;
        public Func<ClusterMember, bool> MemberFilter;

        internal void WatchMember()
        {
            try
            {
                int elapsed = 0;
                int warnings = 0;
                // The wait is split into thirds, rounded up, so the loop makes at most three
                // passes; for FirstTime = 10, step = 4 and elapsed goes 4, 8, 12, sleeping 12 s in
                // all. With FirstTime of 0 or less the loop is skipped.
                int step = (int)Math.Ceiling(Config.FirstTime / 3d);
                while (elapsed < Config.FirstTime)
                {
                    elapsed += step;
                    // Blocks the calling thread for step seconds on each pass.
                    Thread.Sleep(step * 1000);
                    Plugin.SearchGroupMembers(Cluster.ExternalId);
                    // If the member is no longer in the refreshed list, watching stops; otherwise the
                    // refreshed entry is the one tested from here on. The filter is created on first
                    // use and reused on later passes.
                    if ((ClusterMember = Cluster.members.FirstOrDefault(MemberFilter ?? (MemberFilter = IsTargetMember))) == null)
                    {
                        return;
                    }
                    // A recorded last-active time that is not earlier than the join time means the
                    // member has been active since joining, so watching ends without action.
                    if (ClusterMember.LastTime.HasValue && !(ClusterMember.LastTime < ClusterMember.JoinTime))
                    {
                        return;
                    }
                    // Post-increment, so a warning goes out on each of the first three passes,
                    // carrying the configured wait and the seconds elapsed so far.
                    if (warnings++ < 3)
                    {
                        Plugin.SendClusterMessage(Cluster, ClusterMember, string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(19850)), Config.FirstTime, elapsed), null, true, true);
                    }
                }
                Plugin.SearchGroupMembers(Cluster.ExternalId);
                // If the member is missing from the final refresh, the last known entry is kept,
                // so the check below still uses its old times.
                ClusterMember = Cluster.members.FirstOrDefault(MemberFilter ?? (MemberFilter = IsTargetMember)) ?? ClusterMember;
                // No activity record, or one older than the join time, means the member stayed
                // silent for the whole wait and is kicked.
                if (!ClusterMember.LastTime.HasValue || ClusterMember.LastTime < ClusterMember.JoinTime)
                {
                    Plugin.OnLog(ResourceStrings.StringTable.GetString(19910), new object[] { Cluster, ClusterMember, Config.FirstTime });
                    Plugin.RemoveMember(Cluster.ExternalId, ClusterMember.QQ, false, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure in polling, messaging or kicking is logged with its message and
                // stack trace, and the watch ends.
                Plugin.OnLog(ResourceStrings.StringTable.GetString(11232), new object[] { ex.Message, ex.StackTrace });
            }
        }

        internal bool IsTargetMember(ClusterMember t)
        {
            // Matches on QQ against the member this context currently holds.
            return t.QQ == ClusterMember.QQ;
        }
    }

    private sealed class AdminContext
    {
        public uint ExternalId;
        public ClusterConfig Config;

        internal bool IsTargetCluster(Cluster t)
        {
            return t.ExternalId == ExternalId;
        }

        internal void AddAdmin(string q)
        {
            // uint.Parse throws on text that is not a number or is out of range; the Contains
            // check keeps duplicates out of Admin.
            if (!Config.Admin.Contains(uint.Parse(q)))
            {
                Config.Admin.Add(uint.Parse(q));
            }
        }

        internal void RemoveAdmin(string q)
        {
            Config.Admin.Remove(uint.Parse(q));
        }
    }

    private sealed class QQMatchContext
    {
        public uint QQ;

        internal bool IsSameQQ(ClusterMember t)
        {
            return t.QQ == QQ;
        }
    }

    /// <summary>
    /// Per-command state: Config and cluster name the target group, Plugin routes the calls, and
    /// every method reads them, so they must be set first.
    /// </summary>
    private sealed class CommandContext
    {
        public ClusterConfig Config;
        public Cluster cluster;
        public QqunguanjiaPlugin Plugin;

        internal bool IsSameConfig(ClusterConfig t)
        {
            return t.ExternalId == Config.ExternalId;
        }

        internal void AddAdmin(string q)
        {
            if (!Config.Admin.Contains(uint.Parse(q)))
            {
                Config.Admin.Add(uint.Parse(q));
            }
        }

        internal void RemoveAdmin(string q)
        {
            Config.Admin.Remove(uint.Parse(q));
        }

        internal bool IsInCluster(ClusterSnapshot t)
        {
            return t.GetCluster().ExternalId == cluster.ExternalId;
        }

        /// <summary>
        /// Builds the card text from the config's ModifyCard template for this member, then applies
        /// it to the member in the group.
        /// </summary>
        internal void UpdateMemberCard(ClusterMember mb)
        {
            string card = Plugin.ExpandTemplate(Config, Config.ModifyCard, cluster, mb, null);
            Plugin.ModifyMemberCard(cluster.ExternalId, mb.QQ, card);
        }

        internal void DelayedSetCardOk(object o)
        {
            // Waits one minute on the calling thread before storing; o must not be null or
            // ToString throws.
            Thread.Sleep(60000);
            Config.CardOK = o.ToString();
        }

        internal void BlacklistMember(uint q)
        {
            // The member is kicked first, then added to Black only if not already listed.
            Plugin.RemoveMember(cluster.ExternalId, q, false, true);
            if (!Config.Black.Contains(q))
            {
                Config.Black.Add(q);
            }
        }

        internal void RemoveBlack(uint q)
        {
            Config.Black.Remove(q);
        }

        internal void AddWhite(uint q)
        {
            // Adds only when absent, so White holds each QQ once.
            if (!Config.White.Contains(q))
            {
                Config.White.Add(q);
            }
        }

        internal void RemoveWhite(uint q)
        {
            Config.White.Remove(q);
        }

        internal bool IsClusterMatch(ClusterSnapshot t)
        {
            return t.GetCluster().ExternalId == cluster.ExternalId;
        }

        internal bool IsClusterMatchAlt(ClusterSnapshot t)
        {
            return t.GetCluster().ExternalId == cluster.ExternalId;
        }

        internal void KickMember(ClusterMember t)
        {
            // Kicks with the same two flags as BlacklistMember but leaves the black list
            // unchanged.
            Plugin.RemoveMember(cluster.ExternalId, t.QQ, false, true);
        }

        internal bool IsClusterMember(ClusterSnapshot t)
        {
            return t.GetCluster().ExternalId == cluster.ExternalId;
        }

        internal bool IsClusterEntry(ClusterSnapshot t)
        {
            return t.GetCluster().ExternalId == cluster.ExternalId;
        }

        internal bool IsClusterRecord(ClusterSnapshot t)
        {
            return t.GetCluster().ExternalId == cluster.ExternalId;
        }
    }

    private sealed class CommandState
    {
        public Match Match;
        public CommandContext Group;

        internal bool IsMatchingCluster(Cluster t)
        {
            // Reparses capture group 1 on every call; a non-numeric or out-of-range capture
            // throws.
            return t.ExternalId == uint.Parse(Match.Groups[1].Value);
        }
    }

    private sealed class MemberFieldFormatter
    {
        public StringBuilder Builder;
        /// <summary>
        /// Running counter shared across calls; ++count makes the first appended line number 1.
        /// </summary>
        public int count;
        public CommandState MatchContext;

        internal void AppendMemberField(ClusterMember t)
        {
            // The first capture group is upper-cased before being compared with each string-table
            // entry in turn.
            string field = MatchContext.Match.Groups[1].Value.ToUpper();
            if (field == ResourceStrings.StringTable.GetString(9228))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20036), ++count, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(19950))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20062), ++count, t.Nick, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(19958))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20102), ++count, t.Gender, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(19966))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20140), ++count, t.Card, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(19974))
            {
                // Last-active time, join time and Card share one format string and differ only in
                // the value passed.
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20140), ++count, t.LastTime, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(19986))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20140), ++count, t.JoinTime, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(17666))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20180), ++count, t.Black, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(19998))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20180), ++count, t.Points, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(20008))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20218), ++count, t.Level, t);
            }
            else if (field == ResourceStrings.StringTable.GetString(20018))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20180), ++count, t.IsAdmin(), t);
            }
            else if (field == ResourceStrings.StringTable.GetString(20028))
            {
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20256), ++count, t.QAge, t);
            }
            else
            {
                // Unrecognised field names produce the same output as the card branch.
                Builder.AppendFormat(ResourceStrings.StringTable.GetString(20140), ++count, t.Card, t);
            }
        }
    }

    /// <summary>
    /// Gathers members whose card does not fit the group's CardPattern; Members must be a list and
    /// Context must carry a Group with a Config.
    /// </summary>
    private sealed class BroadcastContext
    {
        public List<ClusterMember> Members;
        public CommandState Context;

        internal void CollectNonMatching(ClusterMember mb)
        {
            // A missing or whitespace card counts as non-matching without running the regex;
            // otherwise the match ignores case, and a null or invalid pattern makes Regex.IsMatch
            // throw.
            if (string.IsNullOrWhiteSpace(mb.Card) || !Regex.IsMatch(mb.Card, Context.Group.Config.CardPattern, RegexOptions.IgnoreCase))
            {
                Members.Add(mb);
            }
        }
    }

    private sealed partial class CountNotifier
    {
        public StringBuilder Builder;
    }
}

}
