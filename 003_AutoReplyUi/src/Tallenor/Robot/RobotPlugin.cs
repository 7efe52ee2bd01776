/*
 * Answers client events with configured replies and with decisions on friend and cluster requests.
 * Start loads the config and then subscribes a handler to each event. Each handler reads the
 * shared config, sends a reply or accepts or refuses a request, and sets Cancel on the event args
 * when it acted. Request handlers compare an option string with fixed string-table entries to
 * choose an action. ShowForm opens the settings dialog on the same config instance the handlers
 * use.
 */
using System.Windows.Forms;
using AutoReplyUi;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;

namespace Tallenor.Robot
{
	public class RobotPlugin:Plugin
	{
		/// <summary>
		/// Stays null until Start runs, and is then shared by every handler and by the settings
		/// form.
		/// </summary>
		RobotConfig config;

		public RobotPlugin()
		{
			PluginName = "机器人菜单";
			Description = "最新机器人菜单插件,开启了插件可以在客户端-机器人401菜单打开配置界面";
		}


		public override bool Start()
		{
			// Loaded before any handler is subscribed, so no handler can run while config is still
			// null.
			config = RobotConfig.FromFile<RobotConfig>();

			AddMeFriendNeedAuth += RobotPlugin_AddMeFriendNeedAuth;
			AddedToClusterInvite += RobotPlugin_AddedToClusterInvite;
			AddToClusterNeedAuth += RobotPlugin_AddToClusterNeedAuth;
			AddedToCluster += RobotPlugin_AddedToCluster;
			ReceiveNormalIM += RobotPlugin_ReceiveNormalIM;
			ReceiveTempIM += RobotPlugin_ReceiveTempIM;
			ReceiveClusterIM += RobotPlugin_ReceiveClusterIM;
			AddMeFriend += RobotPlugin_AddMeFriend;
			ReceiveVibration += RobotPlugin_ReceiveVibration;
			SignatureChanged += OnSignatureChanged;
			ClusterNoticeChanged += RobotPlugin_ClusterNoticeChanged;
			return base.Start();
		}

		void RobotPlugin_ClusterNoticeChanged (object sender, ClusterNoticeChangedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(e.Cluster.Notice))
			{
				
			}
		}

		void RobotPlugin_ReceiveTempIM(object sender, ReceiveTempIMQQEventArgs e)
		{
			// A blank or whitespace reply means nothing is sent and the event is not cancelled.
			if (!string.IsNullOrWhiteSpace(config.TempReply))
			{
				SendTempMessage(e.ExternalId, e.QQ, config.TempReply);
				e.Cancel = true;
			}
		}

		void RobotPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs s)
		{
		}

		void RobotPlugin_AddedToCluster(object sender, AddedToClusterQQEventArgs e)
		{
			// 加群时发送欢迎信息
			if (!string.IsNullOrWhiteSpace(config.AddCluster) && e.ClusterMember != null && e.ClusterMember.QQ == User.QQ)
			{
				// This runs only when the member added to the cluster is the logged-in user.
				SendClusterMessage(e.Cluster, e.ClusterMemberAdmin, config.AddCluster, null, true, true);
				e.Cancel = true;
			}
		}

		void OnSignatureChanged(object sender, SignatureChangedQQEventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(config.SigChangeReply))
			{
				SendMessage(e.friend.QQ, config.SigChangeReply);
				e.Cancel = true;
			}
		}

		void RobotPlugin_ReceiveVibration(object sender, ReceiveVibrationQQEventArgs e)
		{
			// First chooses FirstMessage, otherwise VibrationReply is used. If the chosen text is
			// blank, nothing is sent, even when the other text is set.
			if (e.First)
			{
				if (!string.IsNullOrWhiteSpace(config.FirstMessage))
				{
					SendMessage(e.QQ, config.FirstMessage);
					e.Cancel = true;
				}
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(config.VibrationReply))
				{
					SendMessage(e.QQ, config.VibrationReply);
					e.Cancel = true;
				}
			}
		}

		void RobotPlugin_AddMeFriend(object sender, AddMeFriendQQEventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(config.AddFriendReply))
			{
				SendMessage(e.QQ, config.AddFriendReply);
				e.Cancel = true;
			}
		}



		void RobotPlugin_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs s)
		{
			var message = s.Message;
			// The same reply goes back to every normal message, whatever the incoming text.
			if (!string.IsNullOrWhiteSpace(config.FriendMessage))
			{
				SendMessage(s.QQ, config.FriendMessage);
				s.Cancel = true;
			}
			else
			{
				return;
			}
		}

		void RobotPlugin_AddToClusterNeedAuth(object sender, AddToClusterNeedAuthQQEventArgs s)
		{
			var option = config.ClusterNeedAuth;
			// Entries 0, 32 and 40 select fixed actions. Any other option text is treated as the
			// expected request message. For example, with the option set to X, a request whose
			// message equals X exactly is accepted, and any other message is refused with
			// ClusterNeedAuthNote. Entry 0 returns before Cancel is set.
			if (option == StringTable.StringTable.GetString(0))
			{
				return;
			}
			else if (option == StringTable.StringTable.GetString(32))
			{
				AgreeJoinCluster(s.Cluster.ExternalId, s.QQ, true);
			}
			else if (option == StringTable.StringTable.GetString(40))
			{
				AgreeJoinCluster(s.Cluster.ExternalId, s.QQ, false, config.ClusterNeedAuthNote);
			}
			else
			{
				if (s.Message == config.ClusterNeedAuth)
				{
					AgreeJoinCluster(s.Cluster.ExternalId, s.QQ, true);
				}
				else
				{
					AgreeJoinCluster(s.Cluster.ExternalId, s.QQ, false, config.ClusterNeedAuthNote);
				}
			}
			// Reached after every accept or refuse branch, so only the entry-0 case leaves the
			// event uncancelled.
			s.Cancel = true;
		}

		void RobotPlugin_AddedToClusterInvite(object sender, AddedToClusterInviteQQEventArgs s)
		{
			// Only invitations where the invited member is the current user are handled. An option
			// that matches none of the entries does nothing, and no branch here sets Cancel.
			if (s.ClusterMember.QQ == User.QQ)
			{
				var option = config.ClusterInvite;
				if (option == StringTable.StringTable.GetString(0))
				{
					return;
				}
				else if (option == StringTable.StringTable.GetString(32))
				{
					AgreeAddedToClusterInvite(s.Cluster.ExternalId, true);
				}
				else if (option == StringTable.StringTable.GetString(40))
				{
					AgreeAddedToClusterInvite(s.Cluster.ExternalId, false, config.ClusterInviteNote);
				}
				
			}
		}

		void RobotPlugin_AddMeFriendNeedAuth(object sender, AddMeFriendNeedAuthQQEventArgs s)
		{

			// Entries 8, 32 and 40 map to codes 3, 4 and 5 for AgreeFriendInvite, and entry 40
			// also passes AddFriendNote. Any other text is treated as the expected request
			// message: a match gets code 4, and a mismatch gets code 5 with the note.
			var option = config.AddFriend;
			if (option == StringTable.StringTable.GetString(0))
			{
				return;
			}
			else if (option == StringTable.StringTable.GetString(8))
			{
				OnLog("");
				AgreeFriendInvite(s.QQ, 3);
			}
			else if (option == StringTable.StringTable.GetString(32))
			{
				OnLog("");
				AgreeFriendInvite(s.QQ, 4);
			}
			else if (option == StringTable.StringTable.GetString(40))
			{
				OnLog("", config.AddFriendNote);
				AgreeFriendInvite(s.QQ, 5, config.AddFriendNote);
			}
			else
			{
				if (config.AddFriend == s.Message)
				{
					OnLog("");
					AgreeFriendInvite(s.QQ, 4);
				}
				else
				{
					OnLog("", config.AddFriendNote);
					AgreeFriendInvite(s.QQ, 5, config.AddFriendNote);
				}
			}

			// Entry 0 returns earlier, so only that case skips this line.
			s.Cancel = true;
		}


		public override bool ShowForm()
		{
			// The using block disposes the form once the modal dialog closes. The form receives
			// the live config object.
			using (var form = new AutoReplySettingsForm(config))
			{
				form.ShowDialog();
			}
			return base.ShowForm();
		}
	}
}
