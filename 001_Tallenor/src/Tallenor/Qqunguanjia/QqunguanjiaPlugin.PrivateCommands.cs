/*
 * Handles text commands sent to the plugin in private chat, and screens newly joined group
 * members. HandleAdminCommand answers only senders listed in the plugin's AdminQQs and acts on the
 * whole ClusterRepository: a status report, bulk removal, copying one group's config to others,
 * and raw queries or statements. HandleClusterCommand parses a command that names one group by
 * number, checks that the sender may manage that group, then reads or changes its ClusterConfig.
 * Both return the reply text, or null when the message is not theirs, and persist changes through
 * ClusterRepository.SaveConfigs. CheckNewMember drops exempt members and hands the rest to
 * MemberCheckContext.WatchMember on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Reflection;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Framework.Entities;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using ClusterData;

namespace Tallenor.Qqunguanjia
{
    public partial class QqunguanjiaPlugin : Tallenor.Framework.SDK.Plugin
    {
        /// <summary>
        /// Returns a reply to an administrator's private command, or null if the text is blank, the
        /// sender c is not in AdminQQs, no pattern matches, or any step throws. The patterns are
        /// tried in a fixed order and the first match wins, so a text that fits an earlier pattern
        /// never reaches a later one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string HandleAdminCommand(uint c, string e)
        {
            if (string.IsNullOrWhiteSpace(e) || !base.Config.AdminQQs.Contains(c)) return null;
            string s = null;
            Match m = null;
            try
            {
                // This is an exact string comparison, not a regex, so extra spaces or a different
                // letter case miss this branch.
                if (e == TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10748)))
                {
                    ClusterReportBuilder report = new ClusterReportBuilder();
                    report.Plugin = this;
                    report.Summary = new StringBuilder(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10762)));
                    // The configs are sorted by the key from PredicateCache.GetClusterId and
                    // copied with ToList, so AppendClusterStatus adds one line per config to
                    // report.Summary in ascending order over a fixed list.
                    ClusterRepository.ClusterConfigs.OrderBy<ClusterConfig, uint>(PredicateCache.Instance.GetClusterId).ToList().ForEach(report.AppendClusterStatus);
                    // The total is the count of all configs, taken after the per-group lines have
                    // been written.
                    report.Summary.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10784)), ClusterRepository.ClusterConfigs.Count);
                    report.Summary.AppendLine(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10832)));
                    return report.Summary.ToString();
                }
                m = Regex.Match(e, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10866)), RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    ClusterIdsFilter filter = new ClusterIdsFilter();
                    filter.ids = Util.ToUintList(m.Groups[1].Value);
                    // RemoveAll returns how many configs it removed, and that number goes into the
                    // reply rather than the count of ids given; an id with no config adds nothing.
                    var n = ClusterRepository.ClusterConfigs.RemoveAll(filter.MatchesClusterIds);
                    // The configs are saved even when nothing was removed.
                    ClusterRepository.SaveConfigs();
                    return string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10894)), n);
                }
                m = Regex.Match(e, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10910)), RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    CloneClusterRequest request = new CloneClusterRequest();
                    request.ids = Util.ToUintList(m.Groups[1].Value);
                    // At least two ids are needed, because the first is the source and the rest
                    // are targets; for a parsed list [100, 200, 300], config 100 is copied to 200
                    // and 300.
                    if (request.ids == null || request.ids.Count < 2) return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10946));
                    // The source config is fetched before anything is removed, so it is still held
                    // in a even if a later step drops it from the list.
                    var a = ClusterRepository.GetConfig(request.ids[0]);
                    // Taking the source id out of the list keeps it out of both the removal and
                    // the copy loop below.
                    request.ids.RemoveAt(0);
                    // Configs matched by request.ContainsConfigId against the remaining target ids
                    // are dropped before the copies are added.
                    ClusterRepository.ClusterConfigs.RemoveAll(request.ContainsConfigId);
                    for (int i = 0; i < request.ids.Count; i++)
                    {
                        // Each target gets its own result from JSON.Clone, and only ExternalId is
                        // then replaced, so every other setting comes from the source.
                        var cc = JSON.Clone<ClusterConfig>(a);
                        cc.ExternalId = request.ids[i];
                        ClusterRepository.ClusterConfigs.Add(cc);
                    }
                    ClusterRepository.SaveConfigs();
                    return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11098));
                }
                // Unlike the other patterns, this one is not passed through GetLang; group 1
                // carries the raw text that goes to the repository unchanged.
                m = Regex.Match(e, ResourceStrings.StringTable.GetString(11110), RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    // The prefix check, which ignores case, decides between QueryRaw, which
                    // returns rows to print, and ExecuteRaw, which returns a count.
                    if (m.Groups[1].Value.StartsWith(ResourceStrings.StringTable.GetString(11140), StringComparison.InvariantCultureIgnoreCase))
                    {
                        var r = ClusterRepository.QueryRaw(m.Groups[1].Value);
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < r.Count; i++)
                        {
                            // The two call sites are built lazily on the first row and kept in
                            // static fields of AppendCallSiteCache, so later rows and later
                            // commands reuse them.
                            if (AppendCallSiteCache.AppendSite == null)
                            {
                                // The call site discards its result and invokes a member, named by
                                // the string table, on the StringBuilder, passing one argument
                                // whose type is resolved at run time.
                                AppendCallSiteCache.AppendSite = CallSite<Action<CallSite, StringBuilder, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, ResourceStrings.StringTable.GetString(11156), null, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                            }
                            if (AppendCallSiteCache.ToStringSite == null)
                            {
                                // This site invokes another member, also named by the string
                                // table, on a row object with no arguments, and yields its result
                                // as object.
                                AppendCallSiteCache.ToStringSite = CallSite<Func<CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(11180), null, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                            }
                            // For each row r[i], the result of ToStringSite is passed to
                            // AppendSite on sb. Binding happens at run time, so a row that lacks
                            // the member throws here, and the catch makes the method return null.
                            AppendCallSiteCache.AppendSite.Target(AppendCallSiteCache.AppendSite, sb, AppendCallSiteCache.ToStringSite.Target(AppendCallSiteCache.ToStringSite, r[i]));
                        }
                        // A query that returns no rows gives an empty string, not null.
                        return sb.ToString();
                    }
                    var n = ClusterRepository.ExecuteRaw(m.Groups[1].Value);
                    return string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11200)), n);
                }

            }
            catch
            {
            }
            // s is never assigned, so reaching this line always returns null.
            return s;
        }

        /// <summary>
        /// Decides whether member k of group e, governed by config c, needs watching. The context
        /// is filled before the checks so that WatchMember has the plugin, config, group and
        /// member. It returns at once when c.FirstTime is 0 or the member is a global admin, the
        /// group's creator, a group admin, the plugin's own User.QQ, or on the config's White list.
        /// StartNew does not wait for the watch, so only exceptions raised before the task starts
        /// are logged here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckNewMember(ClusterConfig c, Cluster e, ClusterMember k)
        {
            MemberCheckContext context = new MemberCheckContext();
            context.Plugin = this;
            context.Config = c;
            context.Cluster = e;
            context.ClusterMember = k;
            try
            {
                if (c.FirstTime == 0) return;
                if (base.Config.AdminQQs.Contains(k.QQ)) return;
                if (k.QQ == e.Creator) return;
                if (k.IsAdmin()) return;
                if (k.QQ == base.User.QQ) return;
                if (c.White.Contains(k.QQ)) return;

                Task.Factory.StartNew(new Action(context.WatchMember));
            }
            catch (Exception ex)
            {
                base.OnLog(ResourceStrings.StringTable.GetString(11232), ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles a command aimed at one group. In the first pattern, group 2 is the group number,
        /// group 1 the action word and group 3 any argument text. Returns null when the text does
        /// not match, no config exists for that number, the sender lacks rights, the action is
        /// unknown, or an exception is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string HandleClusterCommand(uint c, string e)
        {
            // sender is what IsSameQQ compares against when looking for the sender in the group's
            // member list.
            QQMatchContext sender = new QQMatchContext();
            sender.QQ = c;
            try
            {
                AdminContext context = new AdminContext();
                var m = Regex.Match(e, ResourceStrings.StringTable.GetString(11272), RegexOptions.Singleline);
                if (!m.Success) return null;
                // uint.Parse throws on a number too large for uint, such as 4294967296; the catch
                // below logs it and returns null.
                context.ExternalId = uint.Parse(m.Groups[2].Value);
                context.Config = ClusterRepository.GetConfig(context.ExternalId);
                if (context.Config == null) return null;
                // Global admins skip the checks below and may manage any configured group,
                // including one that is not in base.User.Clusters.
                if (!base.Config.AdminQQs.Contains(c))
                {
                    // For other senders, numbers below 10000 are rejected outright.
                    if (context.ExternalId < 10000) return null;
                    // The group must be one of base.User.Clusters picked by IsTargetCluster, and
                    // the sender must be one of its members.
                    var Cluster = base.User.Clusters.FirstOrDefault(context.IsTargetCluster);
                    if (Cluster == null) return null;
                    var ClusterMember = Cluster.members.FirstOrDefault(sender.IsSameQQ);
                    if (ClusterMember == null) return null;
                    // Any one of these is enough: the sender created the group, is a group admin,
                    // or is in the config's own Admin list.
                    if (Cluster.Creator != c && !ClusterMember.IsAdmin() && !context.Config.Admin.Contains(c)) return null;
                }
                var arr = m.Groups[1].Value;
                // The action word is compared exactly with string-table entries, one branch per
                // action.
                if (arr == ResourceStrings.StringTable.GetString(4768))
                {
                    // If Status is already true, a distinct reply comes back and nothing is saved.
                    if (context.Config.Status) return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11390));
                    context.Config.Status = true;
                    ClusterRepository.SaveConfigs();
                    return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11470));
                }
                if (arr == ResourceStrings.StringTable.GetString(11326))
                {
                    // Unlike the branch above, this one does not check the current Status and
                    // always saves.
                    context.Config.Status = false;
                    ClusterRepository.SaveConfigs();
                    return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11544));
                }
                if (arr == ResourceStrings.StringTable.GetString(11338))
                {
                    // These two labels stand for every boolean setting in the report.
                    string yes = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(8420));
                    string no = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(8414));
                    StringBuilder sb = new StringBuilder(string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11596)), context.ExternalId));
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11620)), context.Config.Status ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11640)), context.Config.FirstTime);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11670)), context.Config.HelloMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11696)), context.Config.HelloEmail);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11724)), context.Config.HelloTempMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11754)), context.Config.ExitMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11780)), context.Config.Admin0Msg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11806)), context.Config.Admin1Msg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11832)), context.Config.ModifyCard);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11860)), context.Config.ValidateCardTime);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11890)), context.Config.CardPattern);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11914)), context.Config.CardOK);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11942)), context.Config.CardError);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(11970)), context.Config.KickoutBlack ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12004)), context.Config.ExitBlack ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12038)), context.Config.KeywordsKickout);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12064)), context.Config.KeywordsSilence);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12090)), context.Config.KeywordsSilenceTime);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12120)), context.Config.KeywordsWarn);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12146)), context.Config.KeywordsWarnMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12176)), context.Config.WarnCount);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12206)), context.Config.KickoutMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12236)), context.Config.QQAge);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12264)), context.Config.QQLevel);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12296)), context.Config.Credit ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12328)), context.Config.AutoAgree);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12360)), context.Config.AutoAgreeMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12388)), string.Join(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(4734)), context.Config.Repeat));
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12416)), context.Config.RepeatMsg);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12444)), context.Config.GenderCode);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12468)), context.Config.Query ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12492)), context.Config.DisableUpdateCard ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12520)), context.Config.CardRestore ? yes : no);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12548)), context.Config.CardSilence);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12576)), context.Config.MsgCount);
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12604)), context.Config.SilenceTime);
                    // AppendFormat with no arguments still parses the text as a format string, so
                    // a lone brace in it would throw FormatException.
                    sb.AppendFormat(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12636)));
                    return sb.ToString();
                }
                if (arr == ResourceStrings.StringTable.GetString(8390))
                {
                    // The trimmed group 3 text is handed to ParseClusterConfig, which works on the
                    // config object in place; the save afterwards persists whatever it changed.
                    ParseClusterConfig(context.Config, m.Groups[3].Value.Trim());
                    ClusterRepository.SaveConfigs();
                    return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12690));
                }
                if (arr == ResourceStrings.StringTable.GetString(11354))
                {
                    // The separator here is not passed through GetLang, unlike the one used for
                    // Repeat in the report.
                    return string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12702)), string.Join(ResourceStrings.StringTable.GetString(4734), context.Config.Admin));
                }
                if (arr == ResourceStrings.StringTable.GetString(11366))
                {
                    // The argument text is matched again and its group 1 is split on any character
                    // of the separator string, with empty pieces dropped; each piece goes to
                    // context.AddAdmin.
                    m = Regex.Match(m.Groups[3].Value.Trim(), ResourceStrings.StringTable.GetString(12856), RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (m.Success)
                    {
                        m.Groups[1].Value.Split(ResourceStrings.StringTable.GetString(12886).ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(context.AddAdmin);
                        ClusterRepository.SaveConfigs();
                        return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12900));
                    }
                    // An argument that does not match returns null without saving.
                    return null;
                }
                if (arr == ResourceStrings.StringTable.GetString(11378))
                {
                    m = Regex.Match(m.Groups[3].Value.Trim(), ResourceStrings.StringTable.GetString(12856), RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (m.Success)
                    {
                        // Each piece goes to context.RemoveAdmin. If the argument does not match,
                        // control falls through to the final return null without saving.
                        m.Groups[1].Value.Split(ResourceStrings.StringTable.GetString(12886).ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(context.RemoveAdmin);
                        ClusterRepository.SaveConfigs();
                        return TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(12916));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with message and stack trace, and the method then returns
                // null.
                base.OnLog(ResourceStrings.StringTable.GetString(12932), ex.Message, ex.StackTrace);
            }
            return null;
        }

    }
}
