/*
 * Turns one incoming group message into a reply string by testing it, in a fixed order, against
 * command texts and regex patterns looked up through TallenorLanguage.GetLang or the resource
 * string table. A CommandContext carries the plugin, the group config and the cluster into the
 * small helper objects whose methods serve as ForEach callbacks and predicates, and a CommandState
 * carries the current regex Match to helpers that need the captured groups. Most edits change the
 * shared ClusterConfig in place and then call ClusterRepository.SaveConfigs, so every change is
 * persisted before the reply is returned. Pending kick snapshots live in the shared PendingKicks
 * list and pending join records in PendingMembers; commands add, read, consume or purge those
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ClusterData;
using ClusterSync;
using Tallenor.Framework.Utils;

namespace Tallenor.Qqunguanjia
{
    public partial class QqunguanjiaPlugin : Tallenor.Framework.SDK.Plugin
    {
        /// <summary>
        /// Returns the reply for the sender, or null when nothing matched or the matched command
        /// has nothing to say. Permission works in tiers: global admins from base.Config.AdminQQs,
        /// the group creator, group admins and members of config.Admin may use the first block;
        /// only global admins may use the card broadcast; the later block needs the same four-way
        /// check and also needs config.Status on. Any exception is logged and the result set so far
        /// is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private string HandleCommand(Tallenor.Framework.Entities.Cluster cluster, Tallenor.Framework.Entities.ClusterMember member, ClusterConfig config, string message, ref bool sendToCluster)
		{
			// The context is filled before any command runs because its methods are handed out as
			// callbacks and predicates that need this plugin, config and cluster.
			CommandContext context = new CommandContext();
			context.Plugin = this;
			context.Config = config;
			context.cluster = cluster;
			string result = null;
			try
			{
				// State.Match is overwritten by each regex test in turn, and helpers given this
				// state read the groups of whichever match last succeeded.
				CommandState state = new CommandState();
				state.Group = context;
				// Grants access to global admins, the group creator, group admins, and QQ numbers
				// listed in this group's config.Admin.
				if (base.Config.AdminQQs.Contains(member.QQ) || cluster.Creator == member.QQ || member.IsAdmin() || config.Admin.Contains(member.QQ))
				{
					// The on, off, show-settings and apply-settings checks form one if/else chain
					// that only sets result; control then goes on to the regex checks below, which
					// can replace it or return early.
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("011"))
					{
						// A config with ExternalId 0 can only be switched by a global admin;
						// everyone else gets the refusal text.
						if (config.ExternalId == 0u && !base.Config.AdminQQs.Contains(member.QQ))
						{
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("012");
						}
						else if (config.Status)
						{
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("013");
						}
						else
						{
							// Status is set before SaveConfigs so the stored file records the new
							// state.
							config.Status = true;
							ClusterRepository.SaveConfigs();
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("014");
						}
					}
					else if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("2cf"))
					{
						// Switching off is not guarded by the current status, so repeating it
						// saves again and returns the same reply.
						if (config.ExternalId == 0u && !base.Config.AdminQQs.Contains(member.QQ))
						{
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("012");
						}
						else
						{
							config.Status = false;
							ClusterRepository.SaveConfigs();
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("015");
						}
					}
					else if (message.StartsWith(Tallenor.Framework.SDK.TallenorLanguage.GetLang("2d0")))
					{
						if (config.ExternalId == 0u && !base.Config.AdminQQs.Contains(member.QQ))
						{
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("016");
						}
						else
						{
							// Builds one multi-line report of the group's settings, one localized
							// format per field; boolean fields are shown through the same pair of
							// localized strings for true and false.
							StringBuilder stringBuilder = new StringBuilder(Tallenor.Framework.SDK.TallenorLanguage.GetLang("017"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("018"), config.Status ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("019"), config.FirstTime);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("01a"), config.HelloMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("01b"), config.HelloTempMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("01c"), config.ExitMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("01d"), config.Admin0Msg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("01e"), config.Admin1Msg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("01f"), config.ModifyCard);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("020"), config.ValidateCardTime);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("021"), config.CardPattern);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("022"), config.CardOK);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("023"), config.CardError);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("024"), config.KickoutBlack ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("025"), config.ExitBlack ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("026"), config.KeywordsWarnMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("027"), config.WarnCount);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("028"), config.KickoutMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("029"), config.SleepMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("02a"), config.KeywordsSilenceTime);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("02b"), config.SleepUserKick ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("02c"), config.SleepTimeout ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("02d"), config.QQAge);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("02e"), config.QQLevel);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("02f"), config.Credit ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("030"), config.AutoAgree);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("031"), config.AutoAgreeMsg);
							// The Repeat collection is joined with the localized separator keyed
							// by "0dc" so it fits in one formatted field.
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("032"), string.Join(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0dc"), config.Repeat));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("033"), config.RepeatMsg);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("034"), config.GenderCode);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("035"), config.Query ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("036"), config.DisableUpdateCard ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("037"), config.CardRestore ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("开") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("关"));
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("038"), config.CardSilence);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("039"), config.MsgCount);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("03a"), config.SilenceTime);
							stringBuilder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("03b"));
							result = stringBuilder.ToString();
							// Clears the caller's sendToCluster flag for this reply, which is the
							// only branch that does so.
							sendToCluster = false;
						}
					}
					else if (message.StartsWith(Tallenor.Framework.SDK.TallenorLanguage.GetLang("14d")))
					{
						if (config.ExternalId == 0u && !base.Config.AdminQQs.Contains(member.QQ))
						{
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("012");
						}
						else
						{
							// Everything after the first four characters of the message is trimmed
							// and handed to ParseClusterConfig; a message shorter than four
							// characters makes Substring throw, and the outer catch logs it.
							this.ParseClusterConfig(config, message.Substring(4).Trim());
							ClusterRepository.SaveConfigs();
							result = Tallenor.Framework.SDK.TallenorLanguage.GetLang("03c");
						}
					}
					// This pattern copies another group's settings into this group; group 1 must
					// hold digits or uint.Parse throws into the outer catch.
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("03d"));
					if (state.Match.Success)
					{
						uint top = uint.Parse(state.Match.Groups[1].Value);
						// Values 0 and 1 and anything above 10000 are allowed through; for example
						// 5000 is rejected with the 03e reply, while 0 or 123456 go on to the
						// lookup.
						if (top != 0u && top != 1u && top <= 10000u)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("03e");
						}
						// A missing source config, or a clone that comes back null, falls through
						// to the 040 failure reply.
						ClusterConfig clusterByTop = ClusterRepository.GetConfig(top);
						if (clusterByTop != null)
						{
							// The source is deep-copied through JSON so the new entry shares no
							// objects with the group it came from.
							ClusterConfig clusterConfigNew = Tallenor.Framework.Utils.JSON.Clone<ClusterConfig>(clusterByTop);
							if (clusterConfigNew != null)
							{
								// The clone takes this group's ExternalId so it now belongs to the
								// current group rather than the source.
								clusterConfigNew.ExternalId = config.ExternalId;
								// Entries that context.IsSameConfig selects are removed before the
								// clone is added, then the whole list is saved.
								ClusterRepository.ClusterConfigs.RemoveAll(context.IsSameConfig);
								ClusterRepository.ClusterConfigs.Add(clusterConfigNew);
								ClusterRepository.SaveConfigs();
								return Tallenor.Framework.SDK.TallenorLanguage.GetLang("03f");
							}
						}
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("040");
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("2cd"))
					{
						// Lists this group's extra admins joined into one string.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("041"), string.Join(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0dc"), config.Admin));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("042"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Group 1 is split on the characters of a resource-table string, empty
						// pieces are dropped, and each piece goes to context.AddAdmin before one
						// save for the whole batch.
						state.Match.Groups[1].Value.Split(ResourceStrings.StringTable.GetString(12886).ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(context.AddAdmin);
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("043");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("044"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Same splitting as the add command, but each piece goes to
						// context.RemoveAdmin.
						state.Match.Groups[1].Value.Split(ResourceStrings.StringTable.GetString(12886).ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(context.RemoveAdmin);
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("045");
					}
					// Sort-and-list command: group 1 names the comparer's field, group 2 is
					// compared with a table string to give the comparer's flag, and group 3 is how
					// many members to show.
					state.Match = Regex.Match(message, ResourceStrings.StringTable.GetString(14258), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						MemberFieldFormatter formatter = new MemberFieldFormatter();
						formatter.MatchContext = state;
						// int.Parse throws on a number that does not fit an int, which ends in the
						// outer catch.
						int take = int.Parse(state.Match.Groups[3].Value);
						Tallenor.Framework.Entities.ClusterMemberCmp comparer = new Tallenor.Framework.Entities.ClusterMemberCmp(state.Match.Groups[1].Value, state.Match.Groups[2].Value == ResourceStrings.StringTable.GetString(14390));
						// Sorts cluster.members in place, so the shared member list keeps this
						// order after the command.
						cluster.members.Sort(comparer);
						formatter.Builder = new StringBuilder();
						formatter.count = 0;
						// Take returns all members when the count exceeds the list length; each
						// chosen member is appended through formatter.AppendMemberField, which
						// reads the match through MatchContext.
						cluster.members.Take(take).ToList().ForEach(formatter.AppendMemberField);
						return formatter.Builder.ToString();
					}
				}
				// Only global admins reach this batch card update, and it runs whether or not the
				// group is switched on.
				if (base.Config.AdminQQs.Contains(member.QQ))
				{
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(14398)) || message == Tallenor.Framework.SDK.TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(14412)))
					{
						BroadcastContext broadcast = new BroadcastContext();
						broadcast.Context = state;
						// Both CardPattern and ModifyCard must be non-blank before any card is
						// touched.
						if (string.IsNullOrWhiteSpace(config.CardPattern) || string.IsNullOrWhiteSpace(config.ModifyCard))
						{
							return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(14428)));
						}
						broadcast.Members = null;
						// A non-empty pending snapshot for this cluster is taken out of
						// PendingKicks and used as the target list, so it is consumed by this
						// command.
						ClusterSnapshot pending = PendingKicks.FirstOrDefault(context.IsInCluster);
						if (pending != null && pending.GetMembers() != null && pending.GetMembers().Count > 0)
						{
							PendingKicks.Remove(pending);
							broadcast.Members = pending.GetMembers();
						}
						// Without a usable snapshot, the targets are collected from the current
						// members through broadcast.CollectNonMatching.
						if (broadcast.Members == null)
						{
							broadcast.Members = new List<Tallenor.Framework.Entities.ClusterMember>();
							cluster.members.ForEach(broadcast.CollectNonMatching);
						}
						if (broadcast.Members.Count == 0)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(14478));
						}
						// CardOK is saved and blanked while cards are updated, and the saved text
						// is passed as the task state to context.DelayedSetCardOk so it can be put
						// back later, off this thread.
						string cardOk = config.CardOK;
						config.CardOK = string.Empty;
						try
						{
							broadcast.Members.ForEach(context.UpdateMemberCard);
						}
						finally
						{
							Task.Factory.StartNew(context.DelayedSetCardOk, cardOk);
						}
						// The reply reports how many members were sent to UpdateMemberCard.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(14498)), broadcast.Members.Count);
					}
				}
				// Once the group is switched off, every command below is skipped and any result
				// set by the first block is returned as is.
				if (!config.Status)
				{
					return result;
				}
				// Repeats the four-way permission check for the commands that need the group
				// switched on.
				if (base.Config.AdminQQs.Contains(member.QQ) || cluster.Creator == member.QQ || member.IsAdmin() || config.Admin.Contains(member.QQ))
				{
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("2b5"))
					{
						// Shows the blacklist as one joined string.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("047"), string.Join(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0dc"), config.Black));
					}
					// Blacklist lookup: group 1 is parsed as a uint and the reply shows whether
					// config.Black contains it.
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("048"));
					if (state.Match.Success)
					{
						uint qq = uint.Parse(state.Match.Groups[1].Value);
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("049"), qq, config.Black.Contains(qq) ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("04a") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("04b"));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("04c"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// The numbers are taken from the whole message through Util.ToUintList
						// rather than from a match group, and each one goes to
						// context.BlacklistMember.
						Util.ToUintList(message).ForEach(context.BlacklistMember);
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("04d");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("04e"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Same parsing as the add command, with each number sent to
						// context.RemoveBlack before one save.
						Util.ToUintList(message).ForEach(context.RemoveBlack);
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("04f");
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("050"))
					{
						// Empties the blacklist in place and saves.
						config.Black.Clear();
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("051");
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("052"))
					{
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("053"), string.Join(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0dc"), config.White));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("054"));
					if (state.Match.Success)
					{
						// Whitelist lookup works like the blacklist one, but tests config.White.
						uint qq = uint.Parse(state.Match.Groups[1].Value);
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("055"), qq, config.White.Contains(qq) ? Tallenor.Framework.SDK.TallenorLanguage.GetLang("04a") : Tallenor.Framework.SDK.TallenorLanguage.GetLang("04b"));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("056"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Each number in the message goes to context.AddWhite, and the reply
						// formats the current time into the 057 text.
						Util.ToUintList(message).ForEach(context.AddWhite);
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("057"), DateTime.Now);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("058"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						Util.ToUintList(message).ForEach(context.RemoveWhite);
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("057"), DateTime.Now);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("059"))
					{
						// Empties the whitelist in place and saves.
						config.White.Clear();
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("057"), DateTime.Now);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("05a"))
					{
						CountNotifier notifier = new CountNotifier();
						// Queries the repository for this cluster with the fixed page arguments 1
						// and 10; an empty list gives the 05b reply.
						List<object> list = ClusterRepository.QueryPage(cluster.ExternalId, 1, 10);
						if (list.Count == 0)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("05b");
						}
						notifier.Builder = new StringBuilder();
						// notifier.NotifyIfCountPositive appends a line for each row it accepts,
						// and a closing text is appended after the loop.
						list.ToList<object>().ForEach(notifier.NotifyIfCountPositive);
						notifier.Builder.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("05d"));
						return notifier.Builder.ToString();
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("05e"));
					if (state.Match.Success)
					{
						GroupCountNotifier groupNotifier = new GroupCountNotifier();
						// Same query, but both page arguments come from groups 1 and 2; int.Parse
						// failures end in the outer catch.
						List<object> page = ClusterRepository.QueryPage(cluster.ExternalId, int.Parse(state.Match.Groups[1].Value), int.Parse(state.Match.Groups[2].Value));
						if (page.Count == 0)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("05b");
						}
						groupNotifier.Output = new StringBuilder();
						page.ToList<object>().ForEach(groupNotifier.AppendLocalizedIfAny);
						groupNotifier.Output.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("060"));
						return groupNotifier.Output.ToString();
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("061"));
					if (state.Match.Success)
					{
						// Looks up a single value for this cluster and the number in group 1, and
						// reports it next to that number.
						long warnCount = ClusterRepository.QueryFirstLong(cluster.ExternalId, long.Parse(state.Match.Groups[1].Value));
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("062"), state.Match.Groups[1].Value, warnCount);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("063"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						// Warning command: group 1 is the warned QQ and group 2 the message, and
						// the warning text records the sender.
						ClusterWarn model = new ClusterWarn
						{
							Comments = string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("064"), member),
							ExternalId = cluster.ExternalId,
							Message = state.Match.Groups[2].Value,
							QQ = uint.Parse(state.Match.Groups[1].Value),
							AddTime = DateTime.Now
						};
						// The warning is inserted before QueryFirstLong runs, so the value
						// compared with WarnCount is read after this warning is stored.
						ClusterRepository.InsertWarning(model);
						// When that value reaches config.WarnCount the member is removed and a
						// second warning row records the removal, with the sender's QQ in its
						// message.
						if (ClusterRepository.QueryFirstLong(model.ExternalId, model.QQ) >= config.WarnCount)
						{
							base.RemoveMember(cluster.ExternalId, uint.Parse(state.Match.Groups[1].Value), false, true);
							ClusterRepository.InsertWarning(new ClusterWarn
							{
								Comments = Tallenor.Framework.SDK.TallenorLanguage.GetLang("065"),
								ExternalId = cluster.ExternalId,
								Message = string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("066"), member.QQ, state.Match.Groups[2].Value),
								QQ = uint.Parse(state.Match.Groups[1].Value),
								AddTime = DateTime.Now
							});
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("067");
						}
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("068"), state.Match.Groups[1].Value, state.Match.Groups[2].Value);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("069"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Collects every number in the message as a long and passes the list to
						// UpdateMemberIds; the reply shows the count it returns.
						List<long> qqList = Util.ToLongList(message);
						int value = ClusterRepository.UpdateMemberIds(cluster.ExternalId, qqList);
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("06a"), value);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("06b"))
					{
						// Deletes this cluster's records by ExternalId and reports how many
						// DeleteById says it removed.
						int deleted = ClusterRepository.DeleteById(cluster.ExternalId);
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("06a"), deleted);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("06c"))
					{
						// Shows the warn keyword list as one pipe-separated string.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("06d"), config.KeywordsWarn);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("06e"), RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// New keywords come from group 1 split on pipes with empty pieces dropped,
						// then joined onto the stored list.
						string[] array = state.Match.Groups[1].Value.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						config.KeywordsWarn = config.KeywordsWarn + "|" + string.Join("|", array);
						// Trimming pipes removes the leading pipe left when the stored list was
						// empty; for example an empty list plus "a||b" becomes "|a|b" and then
						// "a|b".
						config.KeywordsWarn = config.KeywordsWarn.Trim("|".ToCharArray());
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("057"), DateTime.Now);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(16178)),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Removal rebuilds the list: each stored keyword goes through
						// warnFilter.Collect, which fills newks and count from the keys given in
						// group 1.
						MemberKeyFilter warnFilter = new MemberKeyFilter();
						warnFilter.count = 0;
						warnFilter.keys = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                                    StringSplitOptions.RemoveEmptyEntries);
						warnFilter.newks = new List<string>();
						// The stored list is split without dropping empty pieces, so an empty list
						// still passes one empty string to Collect.
						config.KeywordsWarn.Split(new[] {'|'}).ToList().ForEach(warnFilter.Collect);
						// The rebuilt newks list replaces the stored string, and count is what the
						// reply reports.
						config.KeywordsWarn = string.Join("|", warnFilter.newks);
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("076"), warnFilter.count);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("073"))
					{
						// Shows the kick keyword list.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("074"), config.KeywordsKickout);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("06f"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						string[] array = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                             StringSplitOptions.RemoveEmptyEntries);
						// Appends to the kick keyword list with the same split, join and trim
						// steps as the warn list.
						config.KeywordsKickout = config.KeywordsKickout + "|" + string.Join("|", array);
						config.KeywordsKickout = config.KeywordsKickout.Trim("|".ToCharArray());
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("070");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("075"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						KickoutKeywordEditor kickoutEditor = new KickoutKeywordEditor();
						kickoutEditor.count = 0;
						kickoutEditor.keys = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                                      StringSplitOptions.RemoveEmptyEntries);
						kickoutEditor.newks = new List<string>();
						// Removes kick keywords through kickoutEditor.Collect, the same rebuild as
						// for warn keywords.
						config.KeywordsKickout.Split(new[] {'|'}).ToList().ForEach(kickoutEditor.Collect);
						config.KeywordsKickout = string.Join("|", kickoutEditor.newks);
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("076"), kickoutEditor.count);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("077"))
					{
						// Shows the mute keyword list.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("078"), config.KeywordsSilence);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("079"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						string[] array = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                             StringSplitOptions.RemoveEmptyEntries);
						// Appends to the mute keyword list with the same split, join and trim
						// steps.
						config.KeywordsSilence = config.KeywordsSilence + "|" + string.Join("|", array);
						config.KeywordsSilence = config.KeywordsSilence.Trim("|".ToCharArray());
						ClusterRepository.SaveConfigs();
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("07a");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("07b"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						GroupKeyFilter silenceFilter = new GroupKeyFilter();
						silenceFilter.count = 0;
						silenceFilter.keys = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                                      StringSplitOptions.RemoveEmptyEntries);
						silenceFilter.newks = new List<string>();
						// Removes mute keywords through silenceFilter.Collect and rebuilds the
						// stored string from newks.
						config.KeywordsSilence.Split(new[] {'|'}).ToList().ForEach(silenceFilter.Collect);
						config.KeywordsSilence = string.Join("|", silenceFilter.newks);
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("076"), silenceFilter.count);
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("07c"))
					{
						// Shows the sleep keyword list.
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("07d"), config.SleepKeywords);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("07e"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						string[] array = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                             StringSplitOptions.RemoveEmptyEntries);
						// Appends to the sleep keyword list and replies with the current time in
						// the 057 format.
						config.SleepKeywords = config.SleepKeywords + "|" + string.Join("|", array);
						config.SleepKeywords = config.SleepKeywords.Trim("|".ToCharArray());
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("057"), DateTime.Now);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("07f"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						SleepKeywordEditor sleepEditor = new SleepKeywordEditor();
						sleepEditor.count = 0;
						sleepEditor.keys = state.Match.Groups[1].Value.Split("|".ToCharArray(),
						                                                    StringSplitOptions.RemoveEmptyEntries);
						sleepEditor.newks = new List<string>();
						// Removes sleep keywords through sleepEditor.Collect and rebuilds the
						// stored string from newks.
						config.SleepKeywords.Split(new[] {'|'}).ToList().ForEach(sleepEditor.Collect);
						config.SleepKeywords = string.Join("|", sleepEditor.newks);
						ClusterRepository.SaveConfigs();
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("076"), sleepEditor.count);
					}

					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("खात由說答別視.脅露蹈觀快續達出故以朝祖幅"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Every match in the message is parsed with uint.Parse and removed with
						// false as the first RemoveMember flag; a parse failure stops the loop, so
						// members already removed stay removed.
						foreach (object qqMatch in Regex.Matches(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("080"), RegexOptions.None))
						{
							base.RemoveMember(cluster.ExternalId, uint.Parse(qqMatch.ToString()), false, true);
						}
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("081");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("082"),
					                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (state.Match.Success)
					{
						// Same loop as the one above, but RemoveMember gets true as its first
						// flag.
						foreach (object qqMatch in Regex.Matches(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("080"), RegexOptions.None))
						{
							base.RemoveMember(cluster.ExternalId, uint.Parse(qqMatch.ToString()), true, true);
						}
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("057"), DateTime.Now);
					}

					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("083"),
					                    RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						// Card rename: group 1 is the member's QQ and group 2, trimmed, is the new
						// card text.
						string b = state.Match.Groups[2].Value.Trim();
						base.ModifyMemberCard(cluster.ExternalId, uint.Parse(state.Match.Groups[1].Value), b);
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("o");
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("084"))
					{
						// Turns the group-wide mute on.
						base.SilencedALL(cluster.ExternalId, true);
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("o");
					}
					// Either of two command texts turns the group-wide mute off.
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("085") ||
					    message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("086"))
					{
						base.SilencedALL(cluster.ExternalId, false);
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("o");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("087"),
					                    RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						// Calls Silenced with a duration of 0 for the QQ in group 1, and the reply
						// is whatever Silenced returns.
						return base.Silenced(cluster.ExternalId, uint.Parse(state.Match.Groups[1].Value), 0u);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("088"),
					                    RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						// Durations above 2592000 are refused with the 089 reply, while exactly
						// 2592000 passes; a value too large for uint makes Parse throw instead.
						uint silenceTime = uint.Parse(state.Match.Groups[2].Value.Trim());
                        if (silenceTime > 2592000)
                        {
                            return Tallenor.Framework.SDK.TallenorLanguage.GetLang("089");
                        }
						return base.Silenced(cluster.ExternalId, uint.Parse(state.Match.Groups[1].Value), silenceTime);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("08a"),
					                    RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						// Finds this bot's own entry among the members and replies with group 1
						// only when that entry is an admin or the creator; if no entry matches,
						// FirstOrDefault gives null and the check throws into the outer catch.
						Tallenor.Framework.Entities.ClusterMember clusterMember = cluster.members.FirstOrDefault(IsOwnAccount);
						if (clusterMember.IsAdmin() || cluster.Creator == clusterMember.QQ)
						{
							result = string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("08b"),
							                       state.Match.Groups[1].Value.Trim());
							return result;
						}
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("08c");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("08d"),
					                    RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						AdminRemovalContext removal = new AdminRemovalContext();
						removal.Context = state;
						// Looks up a pending member through removal.MatchesCluster, which reads
						// the state and ExpectedId; a hit is dropped from PendingMembers and that
						// QQ is removed from the group.
						removal.ExpectedId = uint.Parse(state.Match.Groups[1].Value);
						dynamic sleeper = PendingMembers.FirstOrDefault(removal.MatchesCluster);
						if (sleeper != null)
						{
							PendingMembers.Remove(sleeper);
							base.RemoveMember(cluster.ExternalId, removal.ExpectedId, false, true);
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("o");
						}
						// Returning null here means a matched command with no pending record
						// produces no reply.
						return null;
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("08e"),
					                    RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						ClusterHolder holder = new ClusterHolder();
						holder.Context = state;
						holder.ExpectedId = uint.Parse(state.Match.Groups[1].Value);
						// The sender cannot clear a pending record for their own QQ; a match for
						// anyone else is only dropped from PendingMembers, without a removal from
						// the group.
						if (holder.ExpectedId != member.QQ)
						{
							dynamic sleeper = PendingMembers.FirstOrDefault(holder.IsMatch);
							if (sleeper != null)
							{
								PendingMembers.Remove(sleeper);
								return Tallenor.Framework.SDK.TallenorLanguage.GetLang("o");
							}
						}
						return null;
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("08f"))
					{
						MemberLineBuilder lineBuilder = new MemberLineBuilder();
						// Entries that IsEntryExpired selects are purged before the lookup, so
						// only entries that survive the purge are listed.
						PendingKicks.RemoveAll(PredicateCache.Instance.IsEntryExpired);
						ClusterSnapshot snapshot = PendingKicks.FirstOrDefault(context.IsClusterMatch);
						if (snapshot == null)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("090");
						}
						lineBuilder.builder = new StringBuilder();
						// Each pending member becomes one line through
						// lineBuilder.AppendMemberLine.
						snapshot.GetMembers().ForEach(lineBuilder.AppendMemberLine);
						return lineBuilder.builder.ToString();
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("092"))
					{
						// Purges with IsEntryStale, then takes this cluster's snapshot to kick
						// everyone in it.
						PendingKicks.RemoveAll(PredicateCache.Instance.IsEntryStale);
						ClusterSnapshot snapshot = PendingKicks.FirstOrDefault(context.IsClusterMatchAlt);
						if (snapshot == null)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("090");
						}
						// The reply is built from the member count before any kick runs.
						result = string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("093"),
						                       snapshot.GetMembers().Count);
						// KickoutMsg is nulled while the snapshot's members are kicked through
						// context.KickMember, so each kick sees no message, and is restored
						// afterwards.
						string kickoutMsg = config.KickoutMsg;
						config.KickoutMsg = null;
						try
						{
							snapshot.GetMembers().ForEach(context.KickMember);
						}
						finally
						{
							config.KickoutMsg = kickoutMsg;
						}
						// The snapshot is dropped once used, so repeating the command finds
						// nothing.
						PendingKicks.Remove(snapshot);
						return result;
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("094"))
					{
						PendingKicks.RemoveAll(PredicateCache.Instance.IsEntryOutdated);
						// RemoveAll returns how many of this cluster's entries it dropped, so any
						// positive count gives the 095 reply.
						if (PendingKicks.RemoveAll(context.IsClusterMember) > 0)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("095");
						}
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("096");
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("097"))
					{
						// These commands pass a fixed rule text, or one built from group 1, to
						// RunKickRules and return its reply.
						return RunKickRules(cluster, config, Tallenor.Framework.SDK.TallenorLanguage.GetLang("098"));
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("099"))
					{
						return RunKickRules(cluster, config, Tallenor.Framework.SDK.TallenorLanguage.GetLang(""));
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("09a"))
					{
						return RunKickRules(cluster, config, Tallenor.Framework.SDK.TallenorLanguage.GetLang("09b"));
					}
					if (message == Tallenor.Framework.SDK.TallenorLanguage.GetLang("09c"))
					{
						return RunKickRules(cluster, config, Tallenor.Framework.SDK.TallenorLanguage.GetLang("09d"));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("09e"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						return RunKickRules(cluster, config, string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("09f"), state.Match.Groups[1].Value));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a0"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						return RunKickRules(cluster, config, string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a1"), state.Match.Groups[1].Value));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a2"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						return RunKickRules(cluster, config, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a3") + state.Match.Groups[1].Value);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a4"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						return RunKickRules(cluster, config, string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a5"), state.Match.Groups[1].Value));
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a6"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						return RunKickRules(cluster, config, state.Match.Groups[1].Value);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a7"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						return RunKickRules(cluster, config, state.Match.Groups[1].Value);
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a8"), RegexOptions.IgnoreCase);
					if (state.Match.Success)
					{
						// Mentions everyone in the group, or the members of a non-empty pending
						// snapshot, which is then removed from PendingKicks.
						List<Tallenor.Framework.Entities.ClusterMember> clusterMembers = cluster.members;
						ClusterSnapshot snapshot = PendingKicks.FirstOrDefault(context.IsClusterEntry);
						if (snapshot != null && snapshot.GetMembers() != null && snapshot.GetMembers().Count > 0)
						{
							PendingKicks.Remove(snapshot);
							clusterMembers = snapshot.GetMembers();
						}
						StringBuilder mentions = new StringBuilder();
						int count = 0;
						// Mentions are sent in batches of 100 with the trimmed group 1 text after
						// each batch; for example 250 members give two sends of 100 and a returned
						// reply holding the last 50.
						for (int j = 0; j < clusterMembers.Count; j++)
						{
							mentions.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("[CQ:at,qq={0}] "), clusterMembers[j].QQ);
							count++;
							if (count >= 100)
							{
								mentions.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("艾特完成,消息:{0}"), state.Match.Groups[1].Value.Trim());
								base.SendClusterMessage(cluster, member, mentions.ToString(), null, true, true);
								mentions.Clear();
								count = 0;
								// Sleeps three seconds between batches on the calling thread, so
								// this command blocks the thread for that long per full batch.
								Thread.Sleep(3000);
							}
						}
						// When the member count is an exact multiple of 100, or zero, the builder
						// is empty here and the 0a9 reply is returned.
						if (mentions.Length > 0)
						{
							mentions.AppendFormat(Tallenor.Framework.SDK.TallenorLanguage.GetLang("艾特完成,消息:{0}"), state.Match.Groups[1].Value.Trim());
							return mentions.ToString();
						}
						return Tallenor.Framework.SDK.TallenorLanguage.GetLang("0a9");
					}
					state.Match = Regex.Match(message, Tallenor.Framework.SDK.TallenorLanguage.GetLang("0ae"));
					if (state.Match.Success)
					{
						ClusterMemberCollector models = new ClusterMemberCollector();
						models.Context = state;
						// Finds a cluster among base.User.Clusters with state.IsMatchingCluster
						// and collects the members that models.CollectIfInCluster accepts.
						Tallenor.Framework.Entities.Cluster targetCluster = base.User.Clusters.FirstOrDefault(state.IsMatchingCluster);
						if (targetCluster == null)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("0ab");
						}
						models.mems = new List<Tallenor.Framework.Entities.ClusterMember>();
						targetCluster.members.ForEach(models.CollectIfInCluster);
						if (models.mems.Count == 0)
						{
							return Tallenor.Framework.SDK.TallenorLanguage.GetLang("0ac");
						}
						// Any earlier snapshot selected by context.IsClusterRecord is removed, so
						// only the new snapshot of this kind stays in PendingKicks.
						PendingKicks.RemoveAll(context.IsClusterRecord);
						ClusterSnapshot newSnapshot = new ClusterSnapshot();
						newSnapshot.SetConfig(config);
						newSnapshot.SetCluster(cluster);
						// The new snapshot is stamped 60 seconds ahead and holds this cluster, its
						// config and the collected members for the later list, kick, cancel and
						// mention commands.
						newSnapshot.SetSyncedAt(DateTime.Now.AddSeconds(60.0));
						newSnapshot.SetMembers(models.mems);
						PendingKicks.Add(newSnapshot);
						return string.Format(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0af"), models.mems.Count);
					}
				}
			}
			catch (Exception ex)
			{
				// Logs the exception message and stack trace under the 0b0 key; the method then
				// returns whatever result had been set before the failure.
				base.OnLog(Tallenor.Framework.SDK.TallenorLanguage.GetLang("0b0"), new object[]
				           	{
				           		ex.Message,
				           		ex.StackTrace
				           	});
			}
			// Reached when no command returned early; result is null unless a first-block branch
			// set it.
			return result;
		}
    }
}
