using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using ClusterData;
using ClusterManager;
using ClusterSync;
using Cluster = Tallenor.Framework.Entities.Cluster;

namespace Tallenor.Qqunguanjia
{
	public partial class QqunguanjiaPlugin : Plugin
	{
		#region Properties

		private List<ClusterSnapshot> PendingKicks;

		private List<object> _Timers;
		
		// 刷屏状态: per group, the last sender and the length of their unbroken run.
		private Dictionary<uint, uint[]> floodState = new Dictionary<uint, uint[]>();

		#endregion

		#region Constructs

		/// <summary>
		/// Plugin name and description are read from the resource string table by index, so
		/// changing displayed text means changing those table entries.
		/// </summary>
		public QqunguanjiaPlugin()
		{
			PendingKicks = new List<ClusterSnapshot>();
			_Timers = new List<object>();

			this.PluginName = ResourceStrings.StringTable.GetString(9034);
			this.Description = ResourceStrings.StringTable.GetString(9756);
		}
		#endregion
		#region Public Methods
		public override bool Stop()
		{
			return base.Stop();
		}

		/// <summary>
		/// All eight handlers are attached before base.Start runs. With C# events, each += adds
		/// another subscription, so each extra call to Start makes every handler run one more time
		/// per event.
		/// </summary>
		public override bool Start()
		{
			this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(OnReceiveClusterIM);
			this.AddedToCluster += new EventHandler<AddedToClusterQQEventArgs>(OnAddedToCluster);
			this.AddedToClusterInvite += new EventHandler<AddedToClusterInviteQQEventArgs>(OnAddedToClusterInvite);
			this.AddToClusterNeedAuth += new EventHandler<AddToClusterNeedAuthQQEventArgs>(OnAddToClusterNeedAuth);
			this.CardChanged += new EventHandler<CardChangedQQEventArgs>(OnCardChanged);
			this.MemberExitCluster += new EventHandler<MemberExitClusterQQEventArgs>(OnMemberExitCluster);
			this.ClusterAdminChanged += new EventHandler<ClusterAdminChangedQQEventArgs>(OnClusterAdminChanged);
			this.ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(OnReceiveNormalIM);
			return base.Start();
		}

		public override bool ShowForm()
		{
			// The list form is shown modally and disposed by the using block before base.ShowForm
			// is called.
			using (var form = new ClusterListForm(this)) form.ShowDialog();
			return base.ShowForm();
		}
		#endregion
		#region Methods
		#region AddedToCluster
		/// <summary>
		/// Admits or removes a member who has just joined, then runs the join follow-ups. Global
		/// admins and whitelisted members skip the blacklist, account-age and repeat-group checks.
		/// Otherwise the checks run in that order, and the first that rejects removes the member
		/// and stops. For example, with QQAge 3 a member whose QAge is 1 is removed, while QQAge 0
		/// turns the age check off. Any exception is logged with its message and stack trace.
		/// </summary>
		private void OnAddedToCluster(object c, AddedToClusterQQEventArgs e)
		{
			try
			{
				ClusterMember ClusterMember = e.ClusterMember;
				ClusterMember ClusterMemberAdmin = e.ClusterMemberAdmin;
				Cluster Cluster = e.Cluster;
				ClusterJoinContext context = new ClusterJoinContext();
				context.Plugin = this;
				context.ClusterMember = ClusterMember;
				context.Cluster = Cluster;
				context.cluster = GetCluster(Cluster.ExternalId);
				ClusterConfig cc = ClusterRepository.GetConfig(Cluster.ExternalId);
				// A group with no config, or with Status turned off, is ignored entirely.
				if (cc == null || !cc.Status)
				{
					return;
				}

				if (!Config.AdminQQs.Contains(ClusterMember.QQ) && !cc.White.Contains(ClusterMember.QQ))
				{
					if (IsBlacklisted(cc, ClusterMember.QQ))
					{
						OnLog(ResourceStrings.StringTable.GetString(9800), new object[] { ClusterMember.QQ });
						RemoveMember(Cluster.ExternalId, ClusterMember.QQ, false, true);
						return;
					}

					if (cc.QQAge > 0 && ClusterMember.QAge < cc.QQAge)
					{
						OnLog(ResourceStrings.StringTable.GetString(9836), new object[] { ClusterMember });
						RemoveMember(Cluster.ExternalId, ClusterMember.QQ, false, true);
						return;
					}

					// ToList copies Repeat, and ForEach calls KickFromOtherCluster for every
					// entry. Kicked is read only after all entries have run, so one kick does not
					// skip the remaining entries.
					cc.Repeat.ToList().ForEach(context.KickFromOtherCluster);
					if (context.Kicked)
					{
						return;
					}
				}
				
				// The member counter is increased and saved only for admitted members, before the
				// new-member check, the welcome messages and the card check see it.
				cc.MemberIndex++;
				ClusterRepository.SaveConfigs();
				CheckNewMember(cc, Cluster, ClusterMember);
				SendWelcomeMessages(cc, Cluster, ClusterMember, ClusterMemberAdmin);
				ScheduleCardCheck(cc, Cluster, ClusterMember);
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(9860), new object[] { ex.Message, ex.StackTrace });
			}
		}

		#endregion
		#region ClusterAdminChanged
		/// <summary>
		/// Picks the template from the member's IsAdmin state after the change: Admin1Msg when it
		/// is true, Admin0Msg when it is false. An empty template sends nothing. The fourth
		/// template argument is the first member matching the context's predicate, or null if none
		/// match.
		/// </summary>
		private void OnClusterAdminChanged(object c, ClusterAdminChangedQQEventArgs e)
		{
			try
			{
				ClusterAdminContext context = new ClusterAdminContext();
				ClusterMember cm = e.ClusterMember;
				context.Cluster = e.Cluster;
				Cluster cluster = context.Cluster;
				string s = null;
				ClusterConfig cc = ClusterRepository.GetConfig(cluster.ExternalId);
				if (cc == null || !cc.Status)
				{
					return;
				}

				if (cm.IsAdmin() && !string.IsNullOrWhiteSpace(cc.Admin1Msg))
				{
					s = ExpandTemplate(cc, cc.Admin1Msg, cluster, cm, cluster.members.FirstOrDefault(context.IsCreatorMember));
					SendClusterMessage(cluster, cm, s, null, true, true);
				}
				else if (!cm.IsAdmin() && !string.IsNullOrWhiteSpace(cc.Admin0Msg))
				{
					s = ExpandTemplate(cc, cc.Admin0Msg, cluster, cm, cluster.members.FirstOrDefault(context.IsCreatorEntry));
					SendClusterMessage(cluster, cm, s, null, true, true);
				}
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(9896), new object[] { ex.Message, ex.StackTrace });
			}
		}
		#endregion
		#region MemberExitCluster
		/// <summary>
		/// Events about the bot's own QQ are ignored, so the bot never announces or blacklists
		/// itself.
		/// </summary>
		private void OnMemberExitCluster(object c, MemberExitClusterQQEventArgs e)
		{
			try
			{
				Cluster cluster = e.Cluster;
				ClusterMember cm = e.ClusterMember;
				ClusterMember cma = e.ClusterMemberAdmin;
				if (cm.QQ == User.QQ)
				{
					return;
				}

				ClusterConfig cc = ClusterRepository.GetConfig(cluster.ExternalId);
				if (cc == null || !cc.Status)
				{
					return;
				}

				string s = null;
				// A non-null admin means someone else removed the member. A null admin is treated
				// as a voluntary exit, which has its own message and its own blacklist switch.
				if (cma != null)
				{
					if (!string.IsNullOrWhiteSpace(cc.KickoutMsg))
					{
						s = ExpandTemplate(cc, cc.KickoutMsg, cluster, cm, cma);
						SendClusterMessage(cluster, cm, s, null, true, true);
					}

					// After a removal, the member is blacklisted when KickoutBlack is on, or when
					// the remover is not the bot's own account. The Contains check keeps Black
					// free of duplicates, and the config is saved only when the list changes.
					if ((cc.KickoutBlack || cma.QQ != User.QQ) && !cc.Black.Contains(cm.QQ))
					{
						cc.Black.Add(cm.QQ);
						ClusterRepository.SaveConfigs();
					}
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(cc.ExitMsg))
					{
						s = ExpandTemplate(cc, cc.ExitMsg, cluster, cm, null);
						SendClusterMessage(cluster, cm, s, null, true, true);
					}

					if (cc.ExitBlack && !cc.Black.Contains(cm.QQ))
					{
						cc.Black.Add(cm.QQ);
						ClusterRepository.SaveConfigs();
					}
				}
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(9936), new object[] { ex.Message, ex.StackTrace });
			}
		}
		#endregion
		#region CardChanged
		/// <summary>
		/// Reacts to a member changing their group card. Global admins, the creator, group admins,
		/// config admins and whitelisted members only get the CardOK reply. A blacklisted member is
		/// removed. Other members go through the lock rules and then the pattern check.
		/// </summary>
		private void OnCardChanged(object c, CardChangedQQEventArgs e)
		{
			try
			{
				string lang = null;
				ClusterConfig cc = ClusterRepository.GetConfig(e.Cluster.ExternalId);
				if (cc == null || !cc.Status)
				{
					return;
				}

				if (Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.ClusterMember.QQ == e.Cluster.Creator || e.ClusterMember.IsAdmin() || cc.Admin.Contains(e.ClusterMember.QQ) || cc.White.Contains(e.ClusterMember.QQ))
				{
					lang = ExpandTemplate(cc, cc.CardOK, e.Cluster, e.ClusterMember, null);
					if (!string.IsNullOrWhiteSpace(lang))
					{
						SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
					}
				}
				else if (IsBlacklisted(cc, e.ClusterMember.QQ))
				{
					RemoveMember(e.Cluster.ExternalId, e.ClusterMember.QQ, false, true);
					OnLog(ResourceStrings.StringTable.GetString(9974), new object[] { e.ClusterMember });
					return;
				}
				else
				{
					// For events flagged IsRobot, the card-lock rules are skipped and only the
					// pattern check below applies.
					if (!e.IsRobot)
					{
						if (cc.DisableUpdateCard)
						{
							lang = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(9998));
							SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
							// Blocks the handling thread for three seconds between the warning and
							// the removal.
							Thread.Sleep(3000);
							RemoveMember(e.Cluster.ExternalId, e.ClusterMember.QQ, false, true);
							return;
						}
						else if (cc.CardRestore || cc.CardSilence > 0)
						{
							lang = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(9998));
							SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
							if (cc.CardRestore)
							{
								// Puts back the card the member had before this change.
								ModifyMemberCard(e.Cluster.ExternalId, e.ClusterMember.QQ, e.ClusterMember.OldCard);
							}
							if (cc.CardSilence > 0)
							{
								Silenced(e.Cluster.ExternalId, e.ClusterMember.QQ, (uint)cc.CardSilence);
							}
							return;
						}
					}
					// An empty CardPattern disables the check. This match is case-sensitive,
					// unlike the IgnoreCase match on incoming messages. A mismatch sends CardError
					// and schedules another card check.
					if (!string.IsNullOrWhiteSpace(cc.CardPattern) && !Regex.IsMatch(e.ClusterMember.Card, cc.CardPattern))
					{
						lang = ExpandTemplate(cc, cc.CardError, e.Cluster, e.ClusterMember, null);
						SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
						ScheduleCardCheck(cc, e.Cluster, e.ClusterMember);
						return;
					}

					lang = ExpandTemplate(cc, cc.CardOK, e.Cluster, e.ClusterMember, null);
					if (!string.IsNullOrWhiteSpace(lang))
					{
						SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
					}
				}
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(10014), new object[] { ex.Message, ex.StackTrace });
			}
		}
		#endregion

		#region AddToClusterNeedAuth
		/// <summary>
		/// Answers a join request. Setting e.Cancel marks the request as answered here. Checks run
		/// in a fixed order: privileged and whitelisted applicants are approved, blacklisted ones
		/// are refused, then the Repeat handlers, level, account age, the downloaded list and
		/// finally the AutoAgree rule. The first check that answers the request returns. An
		/// exception, including a level string that int.Parse cannot read, is logged and leaves the
		/// request unanswered.
		/// </summary>
		private void OnAddToClusterNeedAuth(object c, AddToClusterNeedAuthQQEventArgs e)
		{
			AuthRequestContext context = new AuthRequestContext();
			context.Plugin = this;
			context.AuthArgs = e;
			try
			{
				AuthJoinHandler handler = new AuthJoinHandler();
				handler.AuthContext = context;
				ClusterConfig cc = handler.Config = ClusterRepository.GetConfig(e.Cluster.ExternalId);
				if (cc == null || !cc.Status)
				{
					return;
				}

				if (Config.AdminQQs.Contains(e.QQ) || cc.Admin.Contains(e.QQ) || cc.White.Contains(e.QQ))
				{
					OnLog(ResourceStrings.StringTable.GetString(10052), new object[] { e.QQ });
					AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, true, "");
					e.Cancel = true;
					return;
				}
				else if (IsBlacklisted(cc, e.QQ))
				{
					OnLog(ResourceStrings.StringTable.GetString(10092), new object[] { e.QQ });
					// The blacklist refusal sends AutoAgreeMsg as it is, without template
					// expansion.
					AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, cc.AutoAgreeMsg);
					e.Cancel = true;
					return;
				}

				// Each Repeat entry is passed to the handler. The handler may answer the request
				// itself, which the e.Cancel test after the loop detects.
				cc.Repeat.ToList().ForEach(handler.HandleAuthJoinRequest);
				if (e.Cancel)
				{
					return;
				}

				if (cc.QQLevel > 0)
				{
					QQLevel lv = GetQQLevel(e.QQ);
					// The level check rejects only when the lookup succeeds with ret 0. A null
					// result or a non-zero ret lets the applicant through to the next check.
					if (lv != null && lv.ret == 0 && int.Parse(lv.qq_level) < cc.QQLevel)
					{
						OnLog(ResourceStrings.StringTable.GetString(10132), new object[] { e.QQ });
						AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10166)));
						e.Cancel = true;
						return;
					}
				}
				if (cc.QQAge > 0)
				{
					Friend f = GetFriend(e.QQ);
					// A missing friend record, or a QQAge of 255, is refused just like an age
					// below the limit.
					if (f == null || f.QQAge == 255 || f.QQAge < cc.QQAge)
					{
						OnLog(ResourceStrings.StringTable.GetString(10188), new object[] { e.QQ });
						AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10218)));
						e.Cancel = true;
						return;
					}
				}
				if (cc.Credit)
				{
					using (HttpWebClient wc = new HttpWebClient(User.Cookies))
					{
						// Downloads the page with the logged-in user's cookies and takes the first
						// capture group of the pattern. That group is split on '-', and the
						// applicant is refused if their number appears among the pieces. If
						// nothing matches, the group is empty and no one is refused.
						string[] ss = Regex.Match(Encoding.UTF8.GetString(wc.DownloadData(ResourceStrings.StringTable.GetString(10236))), ResourceStrings.StringTable.GetString(10368), RegexOptions.IgnoreCase).Groups[1].Value.Split('-');
						if (ss.Contains(e.QQ.ToString()))
						{
							OnLog(ResourceStrings.StringTable.GetString(10418), new object[] { e.QQ });
							AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10448)));
							e.Cancel = true;
							return;
						}
					}
				}
				string autoAgree = cc.AutoAgree;
				if (autoAgree == ResourceStrings.StringTable.GetString(6340))
				{
					// This setting only logs. The request is not answered and e.Cancel stays
					// false.
					OnLog(ResourceStrings.StringTable.GetString(10496), new object[] { });
				}
				else if (autoAgree == ResourceStrings.StringTable.GetString(2784) || autoAgree == ResourceStrings.StringTable.GetString(10472))
				{
					OnLog(ResourceStrings.StringTable.GetString(10512), new object[] { });
					AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, true, "");
					e.Cancel = true;
				}
				else if (autoAgree == ResourceStrings.StringTable.GetString(6348) || autoAgree == ResourceStrings.StringTable.GetString(10484))
				{
					OnLog(ResourceStrings.StringTable.GetString(10530), new object[] { });
					AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, ExpandTemplate(cc, cc.AutoAgreeMsg, e.Cluster, null, null));
					e.Cancel = true;
				}
				else
				{
					// Any other AutoAgree value is tried first as exact text, then as a
					// case-insensitive regex against the applicant's message. For example, "abc"
					// approves "xabcx". If the value is not a valid pattern, IsMatch throws unless
					// the exact-text test already matched.
					if (e.Message == cc.AutoAgree || Regex.IsMatch(e.Message, cc.AutoAgree, RegexOptions.IgnoreCase))
					{
						OnLog(ResourceStrings.StringTable.GetString(10548), new object[] { });
						AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, true, "");
						e.Cancel = true;
					}
					else
					{
						OnLog(ResourceStrings.StringTable.GetString(10570), new object[] { });
						AgreeJoinCluster(e.Cluster.ExternalId, e.QQ, false, ExpandTemplate(cc, cc.AutoAgreeMsg, e.Cluster, null, null));
						e.Cancel = true;
					}
				}
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(10592), new object[] { ex.Message, ex.StackTrace });
			}
		}
		#endregion
		#region AddedToClusterInvite
		/// <summary>
		/// If the inviter is a known friend, their nickname replaces the one in the event. An
		/// invite of anyone other than the bot goes through the same join-request rules, using a
		/// message built from the inviter's number and nick. The Cancel flag on those built
		/// arguments is not read back here.
		/// </summary>
		private void OnAddedToClusterInvite(object sender, AddedToClusterInviteQQEventArgs e)
		{
			try
			{
				Friend Friend = GetFriend(e.ClusterMemberAdmin.QQ);
				if (Friend != null)
				{
					e.ClusterMemberAdmin.Nick = Friend.NickName;
				}
				if (e.ClusterMember.QQ != User.QQ)
				{
					OnAddToClusterNeedAuth(sender, new AddToClusterNeedAuthQQEventArgs
					{
						Cluster = e.Cluster,
						QQ = e.ClusterMember.QQ,
						Message = string.Format(TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(10640)), e.ClusterMemberAdmin.QQ, e.ClusterMemberAdmin.Nick)
					});
				}
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(10668), new object[] { ex.Message, ex.StackTrace });
			}
		}
		#endregion
		#region ReceiveClusterIM
		private void OnReceiveClusterIM(object c, ReceiveClusterIMQQEventArgs e)
		{
			try
			{
				ClusterConfig cc = ClusterRepository.GetConfig(e.Cluster.ExternalId);
				// Only a missing config stops here. Commands below still run when Status is off.
				if (cc == null)
				{
					return;
				}
				if (cc.Status && cc.MsgCount > 0 && cc.SilenceTime > 0)
				{
					// Flood state is one member id and one counter per cluster. A message from anyone
					// else in that cluster resets it, so only unbroken runs by one member count. With
					// MsgCount 3, the first message sets the counter to 0 and the fourth in a row
					// reaches 3 and silences. The counter rises before the exemption checks, so exempt
					// members still advance it. It is not reset after silencing, so each further
					// message silences again.
					uint[] flood;
					if (!floodState.TryGetValue(e.Cluster.ExternalId, out flood))
					{
						floodState[e.Cluster.ExternalId] = flood = new uint[2];
					}
					if (e.ClusterMember.QQ != flood[0])
					{
						flood[0] = e.ClusterMember.QQ;
						flood[1] = 0;
					}
					else if (++flood[1] >= cc.MsgCount && !Config.AdminQQs.Contains(e.ClusterMember.QQ) && e.Cluster.Creator != e.ClusterMember.QQ && !e.ClusterMember.IsAdmin() && !cc.Admin.Contains(e.ClusterMember.QQ) && !cc.White.Contains(e.ClusterMember.QQ))
					{
						Silenced(e.Cluster.ExternalId, e.ClusterMember.QQ, (uint)cc.SilenceTime);
						return;
					}
				}
				bool notify = true;
				// notify is passed by reference so the command handler can decide whether the
				// reply uses notification. That choice is passed into both notification arguments
				// of SendClusterMessage.
				string lang = HandleCommand(e.Cluster, e.ClusterMember, cc, e.Message, ref notify);
				if (!string.IsNullOrWhiteSpace(lang))
				{
					SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, notify, notify);
					e.Cancel = true;
					return;
				}
				else if (!cc.Status)
				{
					return;
				}
				else
				{
					// Card enforcement on messages applies only to non-creator, non-admin members,
					// and only when both CardPattern and ModifyCard are set. An empty card counts
					// as a mismatch and is replaced with the expanded ModifyCard template.
					if (e.Cluster.Creator != e.ClusterMember.QQ && !e.ClusterMember.IsAdmin() && !string.IsNullOrWhiteSpace(cc.CardPattern) && !string.IsNullOrWhiteSpace(cc.ModifyCard))
					{
						if (string.IsNullOrWhiteSpace(e.ClusterMember.Card) || !Regex.IsMatch(e.ClusterMember.Card, cc.CardPattern, RegexOptions.IgnoreCase))
						{
							string m = ExpandTemplate(cc, cc.ModifyCard, e.Cluster, e.ClusterMember, null);
							ModifyMemberCard(e.Cluster.ExternalId, e.ClusterMember.QQ, m);
						}
					}
					// The group-message handler can reply through lang or stop processing by
					// setting e.Cancel. Either outcome keeps the group-command handler from
					// running.
					HandleGroupMessage(e.Cluster, e.ClusterMember, cc, e.Message, e, ref lang);
					if (!string.IsNullOrWhiteSpace(lang))
					{
						SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
						e.Cancel = true;
						return;
					}
					else if (e.Cancel)
					{
						return;
					}
					lang = HandleGroupCommand(e.Cluster, e.ClusterMember, cc, e.Message);
					if (!string.IsNullOrWhiteSpace(lang))
					{
						SendClusterMessage(e.Cluster, e.ClusterMember, lang, null, true, true);
						e.Cancel = true;
					}
				}
			}
			catch (Exception ex)
			{
				OnLog(ResourceStrings.StringTable.GetString(10710), new object[] { ex.Message, ex.StackTrace });
			}
		}
		#endregion
		#region ReceiveNormalIM
		private void OnReceiveNormalIM(object c, ReceiveNormalIMQQEventArgs e)
		{
			// Admin commands are tried first. Cluster commands run only when that result is empty
			// or whitespace. Any reply is sent privately to the sender, and the event is
			// cancelled.
			string res = HandleAdminCommand(e.QQ, e.Message);
			if (string.IsNullOrWhiteSpace(res))
			{
				res = HandleClusterCommand(e.QQ, e.Message);
			}

			if (!string.IsNullOrWhiteSpace(res))
			{
				SendMessage(e.QQ, res, null, false);
				e.Cancel = true;
				return;
			}
		}
		#endregion
		#endregion
	}
}
