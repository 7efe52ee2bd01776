/*
 * Holds the small per-call state behind the Yule plugin's group games. Each type captures a few
 * values from a handler and exposes predicates, appenders or thread bodies that use them. Most
 * predicates match records to the current group message by cluster ExternalId and, for per-player
 * state, also by member QQ. Timer methods sleep for a configured number of seconds on their own
 * thread, then act only if the session or packet is still present in the owner's collection, so
 * one that has already finished is left alone. Settlement writers update credits through
 * TallenorDb and add one line per player to a shared StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Dapper;

namespace Tallenor.Yule
{
	public partial class YulePlugin : Plugin
	{
		private sealed partial class CachedDelegates
		{
			/// <summary>
			/// Projects a bet record to its member's QQ number.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal uint GetPlayerQq(ToubaoPlayer t)
			{
				return t.Member.QQ;
			}

			/// <summary>
			/// Each config predicate selects a BaseConfig by exact, case-sensitive string equality
			/// on Name, so a config with a different Name matches none of them.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsPrimaryConfig(BaseConfig t)
			{
				return t.Name == "一战到底1V1";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsSecondaryConfig(BaseConfig t)
			{
				return t.Name == "一战到底1V1";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsTertiaryConfig(BaseConfig t)
			{
				return t.Name == "一战到底1V1";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsQuaternaryConfig(BaseConfig t)
			{
				return t.Name == "成语接龙";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsQuinaryConfig(BaseConfig t)
			{
				return t.Name == "红包功能";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsSenaryConfig(BaseConfig t)
			{
				return t.Name == "抽签和解签";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal uint GetMemberQq(ToubaoPlayer t)
			{
				return t.Member.QQ;
			}
		}

		/// <summary>
		/// Carries the incoming group message, a group config and the plugin instance, so its
		/// predicates and its timer all compare against the same event.
		/// </summary>
		private sealed class ClusterSessionContext
		{
			public ReceiveClusterIMQQEventArgs EventArgs;

			public ClusterConfig ClusterConfig;

			public YulePlugin Owner;

			/// <summary>
			/// Groups are matched by ExternalId value rather than by object identity, so a
			/// separately loaded Cluster instance for the same group still matches.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsMatchingClusterA(ClusterConfig t)
			{
				return t.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsMatchingClusterB(ClusterConfig t)
			{
				return t.ExternalId == EventArgs.Cluster.ExternalId;
			}

			/// <summary>
			/// Adds the name of each config passed in to the captured group config's Functions
			/// collection.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AddFunctionName(BaseConfig t)
			{
				ClusterConfig.Functions.Add(t.Name);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsMatchingClusterC(ClusterConfig t)
			{
				return t.ExternalId == EventArgs.Cluster.ExternalId;
			}

			/// <summary>
			/// Per-player sessions match on both group and member QQ, so one member can hold
			/// separate sessions in different groups. The BullsCows, Toubao and chengyu predicates
			/// below match on the group alone.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsYiZhanSessionInCluster(YiZhanSession t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId && t.Member.QQ == EventArgs.ClusterMember.QQ;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsChouqianSessionInCluster(ChouqianSession t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId && t.Member.QQ == EventArgs.ClusterMember.QQ;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsBullsCowsSessionInCluster(BullsCowsSession t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoInCluster(Toubao t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoPlayerMember(ToubaoPlayer t)
			{
				return t.Member.QQ == EventArgs.ClusterMember.QQ;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoInClusterB(Toubao t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoInClusterC(Toubao t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoInClusterD(Toubao t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoPlayerMemberB(ToubaoPlayer t)
			{
				return t.Member.QQ == EventArgs.ClusterMember.QQ;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsChengyuSessionInCluster(ChengyujielongSession t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			/// <summary>
			/// Polls once per second until EndTime passes, re-reading it on each pass, so moving
			/// EndTime forward postpones expiry. On expiry it removes the session from the owner's
			/// list, sends the s_time_clean text to the group and exits after one more sleep. A
			/// null or non-session argument returns at once.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ExpireChengyuSessions(object o)
			{
				ChengyujielongSession chengyujielongSession = o as ChengyujielongSession;
				while (chengyujielongSession != null)
				{
					if (chengyujielongSession.EndTime < DateTime.Now)
					{
						Owner.chengyujielongSessions.Remove(chengyujielongSession);
						chengyujielongSession = null;
						string lang = TallenorLanguage.GetLang("s_time_clean");
						Owner.SendClusterMessage(EventArgs.Cluster, EventArgs.ClusterMember, lang, null, true, true);
					}
					Thread.Sleep(1000);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsRedsInClusterA(Reds t)
			{
				return t.cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsRedsInClusterB(Reds t)
			{
				return t.cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsRedsInClusterC(Reds t)
			{
				return t.cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsRedItemMember(RedItem t)
			{
				return t.member.QQ == EventArgs.ClusterMember.QQ;
			}
		}

		/// <summary>
		/// A config matches only when its Name equals the captured name and its Status flag is set;
		/// NameFilter below checks Name alone and ignores Status.
		/// </summary>
		private sealed class AddFunctionFilter
		{
			public string name;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesEnabledName(BaseConfig t)
			{
				return t.Name == name && t.Status;
			}
		}

		private sealed class NameFilter
		{
			public string name;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesName(BaseConfig t)
			{
				return t.Name == name;
			}
		}

		private sealed class DigitShuffler
		{
			public int[] arr;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal int PickRandomIndex(int index)
			{
				return Util.Random.Next(0, arr.Length);
			}
		}

		private sealed class InputAppender
		{
			public StringBuilder OutputBuilder;

			/// <summary>
			/// Fills the s_tou_input_right template with the bet's input only, whereas the appender
			/// below also passes the member.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AppendPlayerInput(ToubaoPlayer t)
			{
				OutputBuilder.AppendFormat(TallenorLanguage.GetLang("s_tou_input_right"), t.input);
			}
		}

		private sealed class MemberInputAppender
		{
			public StringBuilder OutputBuilder;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AppendMemberInput(ToubaoPlayer t)
			{
				OutputBuilder.AppendFormat(TallenorLanguage.GetLang("s_tou_input"), t.Member, t.input);
			}
		}

		private sealed class LockInfoAppender
		{
			public StringBuilder OutputBuilder;

			/// <summary>
			/// Writes one s_rob_reply line for each locked user, giving the QQ and LockTime.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AppendLockInfo(RobUser r)
			{
				OutputBuilder.AppendFormat(TallenorLanguage.GetLang("s_rob_reply"), r.QQ, r.LockTime);
			}
		}

		/// <summary>
		/// Each QQ matcher holds one QQ number and accepts a group member whose QQ equals it.
		/// </summary>
		private sealed class QqMatcherA
		{
			public uint TargetQq;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesMemberQqA(ClusterMember t)
			{
				return t.QQ == TargetQq;
			}
		}

		private sealed class QqMatcherB
		{
			public uint TargetQq;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesMemberQqB(ClusterMember t)
			{
				return t.QQ == TargetQq;
			}
		}

		private sealed class QqMatcherC
		{
			public uint TargetQq;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesMemberQqC(ClusterMember t)
			{
				return t.QQ == TargetQq;
			}
		}

		private sealed class RedPacketContext
		{
			public RedConfig RedSettings;

			public ClusterSessionContext ContextOwner;

			/// <summary>
			/// Sleeps Config.Time seconds; a Time of 30 gives 30000 ms. It then removes the packet
			/// while holding a lock on the owner's reds list. Only a call whose Remove returns true
			/// sends a reply, so a packet already gone from the list produces no end message.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void RunRedTimer(object o)
			{
				Reds r = o as Reds;
				Thread.Sleep(r.Config.Time * 1000);
				bool removed;
				lock (ContextOwner.Owner.reds)
				{
					removed = ContextOwner.Owner.reds.Remove(r);
				}
				if (removed)
				{
					string text;
					// A guessing packet (普通: a secret Sum, no queue) reports with caiErr; other types
					// fill the GrabEndReply template.
					if (r.type == "普通")
					{
						text = string.Format(RedSettings.caiErr, r.Sum);
					}
					else
					{
						// {at} becomes a {At(qq)} tag, for QQ 12345 the text {At(12345)}, because
						// doubled braces in a format string are literal. {time} is the whole
						// number of seconds since beginTime, truncated by the int cast.
						text = r.Config.GrabEndReply.Replace("{at}", string.Format("{{At({0})}}", r.member.QQ)).Replace("{number}", r.count.ToString()).Replace("{type}", r.type).Replace("{sum}", r.Sum.ToString())
							.Replace("{time}", ((int)(DateTime.Now - r.beginTime).TotalSeconds).ToString());
					}
					ContextOwner.Owner.Reply(ContextOwner.EventArgs, text);
				}
			}
		}

		private sealed class QqMatcherD
		{
			public uint TargetQq;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesMemberQqD(ClusterMember t)
			{
				return t.QQ == TargetQq;
			}
		}

		private sealed class ToubaoSettleContext
		{
			public Toubao Toubao;

			public ReceiveClusterIMQQEventArgs EventArgs;

			public ToubaoConfig ToubaoConfig;

			public StringBuilder OutputBuilder;

			public YulePlugin Plugin;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void SettleToubaoPlayer(ToubaoPlayer t)
			{
				// A winning bet takes Winner * Point out of the pool and credits the stake back,
				// plus the winnings less Fee. With Point 100, Winner 2 and Fee 0.1, the pool drops
				// by 200 and the member gains 100 + (long)(200 * 0.9) = 280. A losing bet adds its
				// Point to the pool and changes no credits here.
				if (t.Winner > 0)
				{
					Toubao.Sum -= t.Winner * t.Point;
					Dapper.TallenorDb.UpdateExtcredits(EventArgs.Cluster.ExternalId, t.Member.QQ, ToubaoConfig.MinExtcreditsType, t.Point + (long)(t.Winner * t.Point * (1.0 - Toubao.Fee)));
					OutputBuilder.AppendFormat(TallenorLanguage.GetLang("s_tou_user_win"), t.Member.QQ, t.input, t.Winner * t.Point, Plugin.Config.ExtcreditsType[ToubaoConfig.MinExtcreditsType]);
				}
				else
				{
					Toubao.Sum += t.Point;
					OutputBuilder.AppendFormat(TallenorLanguage.GetLang("s_tou_user_lost"), t.Member.QQ, t.input);
				}
			}
		}

		private sealed class ToubaoBetContext
		{
			public ReceiveClusterIMQQEventArgs EventArgs;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsToubaoInClusterE(Toubao t)
			{
				return t.Cluster.ExternalId == EventArgs.Cluster.ExternalId;
			}
		}

		private sealed class SangongJoinContext
		{
			public ReceiveClusterIMQQEventArgs EventArgs;

			public SangongConfig SangongConfig;

			public SangongSession Session;

			public YulePlugin Plugin;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsSangongSessionInCluster(SangongSession t)
			{
				return t.Cluster == EventArgs.Cluster;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsSangongPlayerMember(Player t)
			{
				return t.Member == EventArgs.ClusterMember;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void TimeoutSangongSession(object o)
			{
				SangongSession sangongSession = o as SangongSession;
				Thread.Sleep(SangongConfig.Timeout * 1000);
				if (sangongSession != null && Plugin.sangongSessions.Contains(sangongSession))
				{
					Plugin.RunSangongRound(Session, SangongConfig);
				}
			}
		}

		private sealed class SangongResultWriter
		{
			public SangongSession Session;

			public SangongConfig SangongConfig;

			public StringBuilder OutputBuilder;

			public YulePlugin Plugin;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void AppendSangongResult(Player p)
			{
				// A member with a positive QQ has credits changed by SumPoints * Stakes, so 3
				// points at stakes 10 gives 30, and the member is labelled by QQ. Otherwise no
				// credits are written and the line shows Nick instead.
				if (p.Member.QQ > 0)
				{
					Dapper.TallenorDb.UpdateExtcredits(Session.Cluster.ExternalId, p.Member.QQ, SangongConfig.BeginExtcreditsType, p.SumPoints * Session.Stakes);
					OutputBuilder.AppendFormat("<span>[</span><span>{0}</span><span>]</span><br/><span>{1} 结果: {2}, 点数: {3},</span><br/>积分:{4}{5} (倍率: {6})<br/>", p.Member.QQ, p, p.SumPointsStr, p.SumPoints, p.SumPoints * Session.Stakes, Plugin.Config.ExtcreditsType[SangongConfig.BeginExtcreditsType], Session.Stakes);
				}
				else
				{
					OutputBuilder.AppendFormat("<span>[</span><span>{0}</span><span>]</span><br/><span>{1} 结果: {2}, 点数: {3},</span><br/>积分:{4}{5} (倍率: {6})<br/>", p.Member.Nick, p, p.SumPointsStr, p.SumPoints, p.SumPoints * Session.Stakes, Plugin.Config.ExtcreditsType[SangongConfig.BeginExtcreditsType], Session.Stakes);
				}
			}
		}

		private sealed class YizhanAnswerContext
		{
			public YizhandaodiConfig YizhanConfig;

			public Cluster cluster;

			public ClusterMember member;

			public YulePlugin Owner;
		}

		private sealed class AnswerReplyContext
		{
			public string result;

			public YizhanAnswerContext Context;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void HandleYizhanTimeout(object o)
			{
				YiZhanSession yiZhanSession = o as YiZhanSession;
				Thread.Sleep(Context.YizhanConfig.ReplyTimeout * 1000);
				if (yiZhanSession != null && Context.Owner.yiZhanSessions.Contains(yiZhanSession) && yiZhanSession.EndTime < DateTime.Now)
				{
					Dapper.TallenorDb.UpdateExtcredits(Context.cluster.ExternalId, Context.member.QQ, Context.YizhanConfig.ErrorExtcreditsType, -Context.YizhanConfig.ErrorExtcredits);
					yiZhanSession.Sub += Context.YizhanConfig.ErrorExtcredits;
					if (Context.YizhanConfig.TimeoutExit)
					{
						yiZhanSession.Questions.Clear();
					}
					else
					{
						yiZhanSession.Questions.RemoveAt(0);
					}
					result = Context.YizhanConfig.TimeoutReply;
					Context.Owner.SendClusterMessage(Context.cluster, Context.member, result, null, true, true);
					Context.Owner.HandleYizhanAnswer(yiZhanSession, Context.YizhanConfig);
				}
			}
		}

		/// <summary>
		/// Keeps dynamic-binding call sites in static fields so they can be reused across calls.
		/// The sites differ only in the result type they produce: object, long or string.
		/// </summary>
		private static class CallSiteCache
		{
			public static CallSite<Func<CallSite, object, object>> UnaryCallSite;

			public static CallSite<Func<CallSite, object, long>> LongCallSite;

			public static CallSite<Func<CallSite, object, object>> ObjectCallSite;

			public static CallSite<Func<CallSite, object, string>> StringCallSite;
		}
	}
}
