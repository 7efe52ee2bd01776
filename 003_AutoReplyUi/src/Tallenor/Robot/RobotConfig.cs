/*
 * Holds the reply texts and option strings that the robot plugin's handlers read. The constructor
 * fills their defaults from the string table. The plugin loads an instance through FromFile in
 * Start and passes that same instance to its settings form.
 */
using Tallenor.Framework.SDK;

namespace Tallenor.Robot
{
	public class RobotConfig:PluginConfig
	{
		public string AddFriend { get; set; }

		public string AddFriendNote { get; set; }

		public string ClusterInvite { get; set; }

		public string ClusterInviteNote { get; set; }

		public string ClusterNeedAuth { get; set; }

		public string ClusterNeedAuthNote { get; set; }

		public string AddFriendReply { get; set; }
		public string SigChangeReply { get; set; }

		public string VibrationReply { get; set; }
		public string FirstMessage { get; set; }

		public string FriendMessage { get; set; }

		public string AddCluster { get; set; }

		public string TempReply { get; set; }
		/// <summary>
		/// AddFriend, ClusterInvite and ClusterNeedAuth all start at string-table entry 32.
		/// FriendMessage and the note fields are left null, and the friend-message handler treats a
		/// null or whitespace text as switched off.
		/// </summary>
		public RobotConfig()
		{
			AddFriend = StringTable.StringTable.GetString(32);
			ClusterInvite = StringTable.StringTable.GetString(32);
			ClusterNeedAuth = StringTable.StringTable.GetString(32);
			AddFriendReply = StringTable.StringTable.GetString(1238);
			SigChangeReply = StringTable.StringTable.GetString(1296);
			VibrationReply = StringTable.StringTable.GetString(1376);
			AddCluster = StringTable.StringTable.GetString(1420);
			TempReply = StringTable.StringTable.GetString(1488);
			FirstMessage = StringTable.StringTable.GetString(1564);
		}
	}
}
