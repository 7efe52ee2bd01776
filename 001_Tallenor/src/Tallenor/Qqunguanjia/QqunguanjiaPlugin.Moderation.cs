/*
 * Moderates a chat cluster in two ways: it picks members to remove from a text rule list, and it
 * checks each incoming group message against keyword settings. FilterMembers turns the rule string
 * into a narrowed member list. RunKickRules takes that list, drops whitelisted members and stages
 * it as a snapshot in PendingKicks, replacing any earlier entry for the cluster.
 * HandleGroupMessage lets exempt senders through, then tries blacklist, kick, sleep, silence and
 * warning checks in that order, and stops at the first that applies. It shares the PendingKicks
 * and PendingMembers collections with the rest of the class.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;

using ClusterData;
using ClusterSync;

namespace Tallenor.Qqunguanjia
{
    /// <summary> QQ群管家
    /// </summary>
    public partial class QqunguanjiaPlugin : Plugin
    {
        /// <summary>
        /// Starts from every member of the cluster and narrows the list one rule at a time, so each
        /// rule removes members and never adds them back. An empty rules string yields the full
        /// member list. If any step throws, the error is logged and an empty list is returned.
        /// </summary>
        private List<ClusterMember> FilterMembers(Cluster cluster, string rules = "")
        {
            // Declared outside the try so the catch block can clear it and the method still
            // returns a list.
            List<ClusterMember> members = new List<ClusterMember>();
            try
            {
                base.SearchGroupMembers(cluster.ExternalId);
                // The members are copied into a new list, so every RemoveAll below changes only
                // this list and not cluster.members.
                members.AddRange(cluster.members);
                // The separator characters come from the string table. RemoveEmptyEntries means
                // repeated separators add no items, and an empty rules string gives no items, so
                // the full copy is returned. A null rules string throws here and ends in the catch
                // as an empty list.
                string[] items = rules.Split(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18272)).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in items)
                {
                    // This item ends the loop. Rules before it have already been applied, and
                    // rules after it are ignored.
                    if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18284))))
                    {
                        break;
                    }

                    // Each regex branch assigns and tests match in one condition. The final else
                    // branch reuses the variable for its own patterns.
                    Match match;
                    // Fixed-text rules use exact, case-sensitive string equality against localized
                    // strings, and the first equal branch wins.
                    if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18296))))
                    {
                        // RemoveAll drops every member for which the predicate returns true. Each
                        // fixed rule below works the same way with its own cached predicate.
                        members.RemoveAll(PredicateCache.Instance.IsBlackMember);
                    }
                    else if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(17666))))
                    {
                        members.RemoveAll(PredicateCache.Instance.IsNotBlackMember);
                    }
                    else if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18310))))
                    {
                        members.RemoveAll(PredicateCache.Instance.IsNotMaleMember);
                    }
                    else if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18316))))
                    {
                        members.RemoveAll(PredicateCache.Instance.IsNotFemaleMember);
                    }
                    else if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18322))))
                    {
                        members.RemoveAll(PredicateCache.Instance.HasGenderSet);
                    }
                    else if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(17626))))
                    {
                        // The cutoff is fixed at midnight on 1 January 2000 and is not relative to
                        // the current time.
                        ActiveSinceFilter activeFilter = new ActiveSinceFilter();
                        activeFilter.JoinTime = new DateTime(2000, 1, 1);
                        members.RemoveAll(activeFilter.IsActiveSince);
                    }
                    else if (item.Equals(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(17692))))
                    {
                        members.RemoveAll(PredicateCache.Instance.HasCardText);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18334)), RegexOptions.IgnoreCase)).Success)
                    {
                        LastTimeRangeFilter lastFilter = new LastTimeRangeFilter();
                        // int.Parse throws on non-numeric or out-of-range captures, which sends
                        // the whole call to the catch and returns an empty list.
                        int from = int.Parse(match.Groups[1].Value);
                        int to = int.Parse(match.Groups[2].Value);
                        // Both bounds start from one DateTime.Now reading, so they stay equal
                        // unless a known unit below shifts them.
                        lastFilter.dMin = DateTime.Now;
                        lastFilter.dMax = lastFilter.dMin;
                        string unit = match.Groups[3].Value;
                        // The unit capture is compared with the raw table string, not with a
                        // GetLang result as the pattern is, and the comparison is exact and
                        // case-sensitive.
                        if (unit == ResourceStrings.StringTable.GetString(18394))
                        {
                            lastFilter.dMin = lastFilter.dMin.AddHours(-1 * from);
                            lastFilter.dMax = lastFilter.dMax.AddHours(-1 * to);
                        }
                        else if (unit == ResourceStrings.StringTable.GetString(18400) || unit == ResourceStrings.StringTable.GetString(18406))
                        {
                            lastFilter.dMin = lastFilter.dMin.AddDays(-1 * from);
                            lastFilter.dMax = lastFilter.dMax.AddDays(-1 * to);
                        }
                        else if (unit == ResourceStrings.StringTable.GetString(18412))
                        {
                            // A week counts as seven days. With from=2 and to=1, dMin is now minus
                            // 14 days and dMax is now minus 7 days.
                            lastFilter.dMin = lastFilter.dMin.AddDays(-7 * from);
                            lastFilter.dMax = lastFilter.dMax.AddDays(-7 * to);
                        }
                        else if (unit == ResourceStrings.StringTable.GetString(18418))
                        {
                            // AddMonths and AddYears follow the calendar, so month lengths and
                            // leap years are taken into account.
                            lastFilter.dMin = lastFilter.dMin.AddMonths(-1 * from);
                            lastFilter.dMax = lastFilter.dMax.AddMonths(-1 * to);
                        }
                        else if (unit == ResourceStrings.StringTable.GetString(18424))
                        {
                            lastFilter.dMin = lastFilter.dMin.AddYears(-1 * from);
                            lastFilter.dMax = lastFilter.dMax.AddYears(-1 * to);
                        }
                        // The filter is skipped when the unit is not recognized, or when from
                        // equals to (for example 3 and 3 days), because both cases leave the
                        // bounds equal.
                        if (lastFilter.dMin != lastFilter.dMax)
                        {
                            members.RemoveAll(lastFilter.IsLastTimeOutsideRange);
                        }
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18430)), RegexOptions.IgnoreCase)).Success)
                    {
                        QQNumberRange qqRange = new QQNumberRange();
                        // The bounds are parsed as long, so values beyond the int range are
                        // accepted up to long.MaxValue.
                        qqRange.MinQQ = long.Parse(match.Groups[1].Value);
                        qqRange.MaxQQ = long.Parse(match.Groups[2].Value);
                        members.RemoveAll(qqRange.IsQqOutsideRange);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18466)), RegexOptions.IgnoreCase)).Success)
                    {
                        AgeRangeFilter ageFilter = new AgeRangeFilter();
                        // The two captures of the age pattern fill MinLevel and MaxLevel, and
                        // members for which IsAgeOutsideRange is true are removed.
                        ageFilter.MinLevel = int.Parse(match.Groups[1].Value);
                        ageFilter.MaxLevel = int.Parse(match.Groups[2].Value);
                        members.RemoveAll(ageFilter.IsAgeOutsideRange);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18502)), RegexOptions.IgnoreCase)).Success)
                    {
                        NameExcludeFilter nameFilter = new NameExcludeFilter();
                        // Trimming means spaces around the keyword in the rule text do not change
                        // the match. Each keyword filter below trims its capture the same way.
                        nameFilter.Name = match.Groups[1].Value.Trim();
                        members.RemoveAll(nameFilter.ExcludesKeyword);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18526)), RegexOptions.IgnoreCase)).Success)
                    {
                        CardExcludeFilter cardExclude = new CardExcludeFilter();
                        cardExclude.Nickname = match.Groups[1].Value.Trim();
                        // Members for which CardExcludesKeyword returns true are removed.
                        members.RemoveAll(cardExclude.CardExcludesKeyword);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18552)), RegexOptions.IgnoreCase)).Success)
                    {
                        CardContainsFilter cardContains = new CardContainsFilter();
                        cardContains.Card = match.Groups[1].Value.Trim();
                        // Members for which CardContainsKeyword returns true are removed.
                        members.RemoveAll(cardContains.CardContainsKeyword);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18580)), RegexOptions.IgnoreCase)).Success)
                    {
                        CardNotEqualsFilter cardNotEquals = new CardNotEqualsFilter();
                        cardNotEquals.Remark = match.Groups[1].Value.Trim();
                        // The trimmed capture goes into Remark, and members for which
                        // CardNotEquals is true are removed.
                        members.RemoveAll(cardNotEquals.CardNotEquals);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18606)), RegexOptions.IgnoreCase)).Success)
                    {
                        NickExcludeFilter nickExclude = new NickExcludeFilter();
                        nickExclude.Tag = match.Groups[1].Value.Trim();
                        members.RemoveAll(nickExclude.NickExcludesKeyword);
                    }
                    else if ((match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18632)), RegexOptions.IgnoreCase)).Success)
                    {
                        NickContainsFilter nickContains = new NickContainsFilter();
                        nickContains.Signature = match.Groups[1].Value.Trim();
                        // The trimmed capture goes into Signature, and members for which
                        // NickContainsKeyword is true are removed.
                        members.RemoveAll(nickContains.NickContainsKeyword);
                    }
                    else
                    {
                        Dictionary<string, object> levelNames = cluster.levelname;
                        // Level rules are tried only when the cluster has level names. With a null
                        // or empty dictionary, the item goes straight to the join-time pattern.
                        if (levelNames != null && levelNames.Values != null && levelNames.Values.Count > 0)
                        {
                            match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18660)), RegexOptions.IgnoreCase);
                            if (match.Success)
                            {
                                GroupLevelRange levelRange = new GroupLevelRange();
                                levelRange.MinGroupLevel = int.Parse(match.Groups[1].Value);
                                levelRange.MaxGroupLevel = int.Parse(match.Groups[2].Value);
                                members.RemoveAll(levelRange.IsPointsInRange);
                                // continue skips the join-time pattern, so one item applies at
                                // most one level rule.
                                continue;
                            }
                            match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18696)), RegexOptions.IgnoreCase);
                            if (match.Success)
                            {
                                LevelExcludeFilter levelExclude = new LevelExcludeFilter();
                                // Level titles in the capture are split on another separator set
                                // from the string table.
                                string[] levelTitles = match.Groups[1].Value.Split(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18718)).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                levelExclude.MatchingLevels = new List<int>();
                                // Collects the numeric keys whose level name is one of the titles.
                                // With levelname {"1":"A","2":"B"} and titles "B", MatchingLevels
                                // becomes [2]. A key that is not numeric throws and ends in the
                                // catch.
                                foreach (string level in levelNames.Keys)
                                {
                                    if (levelTitles.Contains(levelNames[level].ToString()))
                                    {
                                        levelExclude.MatchingLevels.Add(int.Parse(level));
                                    }
                                }
                                members.RemoveAll(levelExclude.IsLevelNotExcluded);
                                continue;
                            }
                        }
                        // Reached when the cluster has no level names or neither level pattern
                        // matched. An item that matches nothing here is ignored without error.
                        match = Regex.Match(item, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18730)), RegexOptions.IgnoreCase);
                        if (match.Success)
                        {
                            JoinTimeRangeFilter joinFilter = new JoinTimeRangeFilter();
                            int from = int.Parse(match.Groups[1].Value);
                            int to = int.Parse(match.Groups[2].Value);
                            joinFilter.dMin = DateTime.Now;
                            joinFilter.dMax = joinFilter.dMin;
                            string unit = match.Groups[3].Value;
                            // The unit handling repeats the last-time branch: hours, two day
                            // spellings, weeks as seven days, then months and years.
                            if (unit == ResourceStrings.StringTable.GetString(18394))
                            {
                                joinFilter.dMin = joinFilter.dMin.AddHours(-1 * from);
                                joinFilter.dMax = joinFilter.dMax.AddHours(-1 * to);
                            }
                            else if (unit == ResourceStrings.StringTable.GetString(18400) || unit == ResourceStrings.StringTable.GetString(18406))
                            {
                                joinFilter.dMin = joinFilter.dMin.AddDays(-1 * from);
                                joinFilter.dMax = joinFilter.dMax.AddDays(-1 * to);
                            }
                            else if (unit == ResourceStrings.StringTable.GetString(18412))
                            {
                                joinFilter.dMin = joinFilter.dMin.AddDays(-7 * from);
                                joinFilter.dMax = joinFilter.dMax.AddDays(-7 * to);
                            }
                            else if (unit == ResourceStrings.StringTable.GetString(18418))
                            {
                                joinFilter.dMin = joinFilter.dMin.AddMonths(-1 * from);
                                joinFilter.dMax = joinFilter.dMax.AddMonths(-1 * to);
                            }
                            else if (unit == ResourceStrings.StringTable.GetString(18424))
                            {
                                joinFilter.dMin = joinFilter.dMin.AddYears(-1 * from);
                                joinFilter.dMax = joinFilter.dMax.AddYears(-1 * to);
                            }
                            // As with the last-time rule, equal bounds from an unknown unit or
                            // from == to skip the filter.
                            if (joinFilter.dMin != joinFilter.dMax)
                            {
                                members.RemoveAll(joinFilter.IsJoinTimeOutsideRange);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure (null cluster, bad number, a throwing predicate) is logged with its
                // message. The list is then cleared, so the caller never gets a partly filtered
                // result.
                base.OnLog(ResourceStrings.StringTable.GetString(18790), new object[] { ex.Message });
                members.Clear();
            }
            return members;
        }

        /// <summary>
        /// Filters the cluster's members with msg as the rule string and stages the result for
        /// removal. Returns a localized message with the count, or another message when nobody
        /// remains.
        /// </summary>
        string RunKickRules(Cluster cluster, ClusterConfig cc, string msg)
        {
            // The context carries the config and cluster, and its IsWhitelisted and
            // BelongsToCluster predicates are used below.
            CheckContext context = new CheckContext();
            context.Config = cc;
            context.cluster = cluster;
            string daojishi = null;
            List<ClusterMember> clusterMembers = FilterMembers(context.cluster, msg);

            // Whitelisted members are removed after filtering, so no rule can bring them back into
            // the result.
            clusterMembers.RemoveAll(context.IsWhitelisted);

            if (clusterMembers.Count > 0)
            {
                // Entries for which BelongsToCluster returns true are dropped before the new
                // snapshot is added, which replaces any earlier staging.
                PendingKicks.RemoveAll(context.BelongsToCluster);
                ClusterSnapshot snapshot = new ClusterSnapshot();
                snapshot.SetConfig(context.Config);
                snapshot.SetCluster(context.cluster);
                // The snapshot's sync time is set 60 seconds after the current time.
                snapshot.SetSyncedAt(DateTime.Now.AddSeconds(60));
                snapshot.SetMembers(clusterMembers);
                PendingKicks.Add(snapshot);
                // The number of staged members is the only format argument.
                daojishi = string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18814)), clusterMembers.Count);
            }
            else
            {
                // When no members remain, nothing is staged and existing PendingKicks entries are
                // left as they are.
                daojishi = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(18906));
            }
            return daojishi;
        }

        /// <summary>
        /// Applies the cluster's moderation settings to one message from one member. The method
        /// sets e.Cancel when it removes or puts the sender to sleep, and it writes reply text into
        /// res only in the sleep and warning branches.
        /// </summary>
        void HandleGroupMessage(Cluster cluster, ClusterMember cm, ClusterConfig cc, string msg, QQEventArgs e, ref string res)
        {
            // The worker is created before the exemption check but is used only by the sleep
            // branch.
            KickoutWorker worker = new KickoutWorker();
            worker.Plugin = this;
            worker.Config = cc;
            // Senders are exempt if they are in the global AdminQQs, are the cluster creator, pass
            // IsAdmin, or appear in the config's Admin or White lists.
            if (base.Config.AdminQQs.Contains(cm.QQ) || cluster.Creator == cm.QQ || cm.IsAdmin() || cc.Admin.Contains(cm.QQ) || cc.White.Contains(cm.QQ)) return;

            // The blacklist is checked before any keyword, so a blacklisted sender is removed
            // whatever the message says.
            if (IsBlacklisted(cc, cm.QQ))
            {
                base.RemoveMember(cluster.ExternalId, cm.QQ, false, true);
                base.OnLog(ResourceStrings.StringTable.GetString(18944), new object[] { cluster, cm });
                e.Cancel = true;
                return;
            }

            #region 违禁词

            // Each section returns when matched is true, so matched is always false when the next
            // section starts.
            bool matched = false;
            if (!string.IsNullOrWhiteSpace(cc.KeywordsKickout))
            {
                // Each keyword setting is tried first as a case-insensitive regex. If IsMatch
                // throws, for example on an invalid pattern, the setting is treated as a list of
                // plain words instead.
                try
                {
                    matched = Regex.IsMatch(msg, cc.KeywordsKickout, RegexOptions.IgnoreCase);
                }
                catch
                {
                    base.OnLog(ResourceStrings.StringTable.GetString(18974), new object[] { });
                    // The fallback splits on string-table separators and uses string.Contains,
                    // which is case-sensitive, unlike the regex path.
                    foreach (var item in cc.KeywordsKickout.Split(ResourceStrings.StringTable.GetString(4740).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (msg.Contains(item))
                        {
                            matched = true;
                            break;
                        }
                    }
                }
            }
            if (matched)
            {
                // A kick keyword removes the sender and records a warning entry with the message
                // text.
                base.RemoveMember(cluster.ExternalId, cm.QQ, false, true);
                ClusterRepository.InsertWarning(new ClusterWarn()
                {
                    Comments = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(19028)),
                    ExternalId = cluster.ExternalId,
                    Message = msg,
                    QQ = cm.QQ,
                    AddTime = DateTime.Now,
                });

                e.Cancel = true;
                return;
            }

            #endregion

            #region 休眠

            if (!string.IsNullOrWhiteSpace(cc.SleepKeywords))
            {
                try
                {
                    matched = Regex.IsMatch(msg, cc.SleepKeywords, RegexOptions.IgnoreCase);
                }
                catch
                {
                    base.OnLog(ResourceStrings.StringTable.GetString(19042), new object[] { });
                    foreach (var item in cc.SleepKeywords.Split(ResourceStrings.StringTable.GetString(4740).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (msg.Contains(item))
                        {
                            matched = true;
                            break;
                        }
                    }
                }
            }
            if (matched)
            {
                // The reply is expanded from SleepMsg, with null passed as the operator member.
                res = ExpandTemplate(cc, cc.SleepMsg, cluster, cm, null);
                SilenceEvent<uint, uint, DateTime, string> info = new SilenceEvent<uint, uint, DateTime, string>(cluster.ExternalId, cm.QQ, DateTime.Now, msg);
                // The event is added to PendingMembers before the worker task is started with the same
                // object.
                PendingMembers.Add(info);
                // The sender is silenced with the value 600 before the worker task starts.
                base.Silenced(cluster.ExternalId, cm.QQ, 600);
                // The SilenceEvent is passed as the task state to worker.RunKickout.
                Task.Factory.StartNew(worker.RunKickout, info);
                e.Cancel = true;
                return;
            }

            #endregion

            // This check runs only when a positive silence duration is configured. Otherwise
            // matched stays false and the code moves on to the warning check.
            if (cc.KeywordsSilenceTime > 0 && !string.IsNullOrWhiteSpace(cc.KeywordsSilence))
            {
                try
                {
                    matched = Regex.IsMatch(msg, cc.KeywordsSilence, RegexOptions.IgnoreCase);
                }
                catch
                {
                    base.OnLog(ResourceStrings.StringTable.GetString(19100), new object[] { });
                    foreach (var item in cc.KeywordsSilence.Split(ResourceStrings.StringTable.GetString(4740).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (msg.Contains(item))
                        {
                            matched = true;
                            break;
                        }
                    }
                }
            }
            if (matched)
            {
                // The configured duration, already known to be positive, is cast to uint for
                // Silenced.
                base.Silenced(cluster.ExternalId, cm.QQ, (uint)cc.KeywordsSilenceTime);
                ClusterRepository.InsertWarning(new ClusterWarn()
                {
                    Comments = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(13270)),
                    ExternalId = cluster.ExternalId,
                    Message = msg,
                    QQ = cm.QQ,
                    AddTime = DateTime.Now,
                });
                // This branch returns without setting e.Cancel and without writing res.
                return;
            }

            #region 警告

            if (!string.IsNullOrWhiteSpace(cc.KeywordsWarn))
            {
                try
                {
                    matched = Regex.IsMatch(msg, cc.KeywordsWarn, RegexOptions.IgnoreCase);
                }
                catch
                {
                    base.OnLog(ResourceStrings.StringTable.GetString(19154), new object[] { });
                    foreach (var item in cc.KeywordsWarn.Split(ResourceStrings.StringTable.GetString(4740).ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (msg.Contains(item))
                        {
                            matched = true;
                            break;
                        }
                    }
                }
            }
            if (matched)
            {
                // cnt is taken from ClusterRepository.QueryFirstLong for this cluster and sender.
                long cnt = ClusterRepository.QueryFirstLong(cluster.ExternalId, cm.QQ);
                // The check counts the current warning as well. With WarnCount 3, cnt 2 gives 3 >=
                // 3 and the sender is removed, while cnt 1 gives 2 and only a warning is recorded.
                if (cnt + 1 >= cc.WarnCount)
                {
                    base.RemoveMember(cluster.ExternalId, cm.QQ, false, true);
                    ClusterRepository.InsertWarning(new ClusterWarn()
                    {
                        Comments = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(15854)),
                        ExternalId = cluster.ExternalId,
                        Message = msg,
                        QQ = cm.QQ,
                        AddTime = DateTime.Now,
                    });
                }
                else
                {
                    ClusterRepository.InsertWarning(new ClusterWarn()
                    {
                        Comments = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(13324)),
                        ExternalId = cluster.ExternalId,
                        Message = msg,
                        QQ = cm.QQ,
                        AddTime = DateTime.Now,
                    });
                    if (!string.IsNullOrWhiteSpace(cc.KeywordsWarnMsg))
                    {
                        // KeywordsWarnMsg holds several templates split by string-table
                        // separators, one for each warning step.
                        string[] Msg_fn = cc.KeywordsWarnMsg.Split(ResourceStrings.StringTable.GetString(19208).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // The template at index cnt is used, and counts past the end reuse the
                        // last one. With three templates and cnt 5, the third is chosen.
                        string m = cnt < Msg_fn.Length ? Msg_fn[cnt] : Msg_fn[Msg_fn.Length - 1];
                        // The first member for which IsBotAccount is true, or null, is passed to
                        // ExpandTemplate as the operator.
                        ClusterMember op = cluster.members.FirstOrDefault(IsBotAccount);
                        // The placeholder is replaced with cnt + 1, the number of this warning.
                        m = m.Replace(ResourceStrings.StringTable.GetString(19216), (cnt + 1) + "");
                        res = ExpandTemplate(cc, m, cluster, cm, op);
                    }
                }
                // Both warning outcomes set e.Cancel, whether the sender was removed or only
                // warned.
                e.Cancel = true;
                return;
            }

            #endregion
        }
    }
}
