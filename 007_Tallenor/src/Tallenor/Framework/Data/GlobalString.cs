/*
 * The names and separators of the native-plugin text protocol (DLLPlugin): event and command names are
 * the names themselves, as 024_TallenorWebPlugin writes the same commands; a request line is |key|value|,
 * a reply holds command lines split by LineSplit, each with fields split by Split.
 */
namespace Tallenor.Framework.Data
{
	public static class GlobalString
	{
		public const string ActiveDays = "ActiveDays";
		public const string AddFriend = "AddFriend";
		public const string AddMeFriend = "AddMeFriend";
		public const string AddMeFriendNeedAuth = "AddMeFriendNeedAuth";
		public const string AddToClusterNeedAuth = "AddToClusterNeedAuth";
		public const string AddedToCluster = "AddedToCluster";
		public const string AddedToClusterInvite = "AddedToClusterInvite";
		public const string AdminCard = "AdminCard";
		public const string AdminMemberCard = "AdminMemberCard";
		public const string AdminNick = "AdminNick";
		public const string AdminQQ = "AdminQQ";
		public const string AgreeAddedToClusterInvite = "AgreeAddedToClusterInvite";
		public const string AgreeFriendInvite = "AgreeFriendInvite";
		public const string AgreeJoinCluster = "AgreeJoinCluster";
		public const string BKN = "BKN";
		public const string CallError = "调用组件出错";
		public const string Card = "Card";
		public const string CardChanged = "CardChanged";
		public const string ChangeQQStatus = "ChangeQQStatus";
		public const string ClusterAdminChanged = "ClusterAdminChanged";
		public const string ClusterEvent = "ClusterEvent";
		public const string CookieURL = "http://qq.com";
		public const string Cookies = "Cookies";
		public const string CountNumber = "CountNumber";
		public const string ExitCluster = "ExitCluster";
		public const string Fee = "Fee";
		public const string First = "First";
		public const string GetCluster = "GetCluster";
		public const string GetClusterMemberInfo = "GetClusterMemberInfo";
		public const string GetFriend = "GetFriend";
		public const string GroupName = "GroupName";
		public const string GroupNumber = "GroupNumber";
		public const string HandleError = "处理返回出错";
		public const string HandleMsg = "1";
		public const string ID = "ID";
		public const string Ignore = "Ignore";
		public const string Info = "Info";
		public const string Install = "Install";
		public const string Intro = "Intro";
		public const string IsAdmin = "IsAdmin";
		public const string JoinCluster = "JoinCluster";
		public const string KeepAlive = "KeepAlive";
		public const string Level = "Level";
		public const string LineSplit = "\r\n";
		public const string LoadError = "载入组件出错";
		public const string LoginSuccessed = "LoginSuccessed";
		public const string Logout = "Logout";
		public const string LostConnection = "LostConnection";
		public const string MemberCard = "MemberCard";
		public const string MemberExitCluster = "MemberExitCluster";
		public const string MemberGroupNumber = "MemberGroupNumber";
		public const string MemberQuitCluster = "MemberQuitCluster";
		public const string Message = "Message";
		public const string MessageXML = "MessageXML";
		public const string ModifyMemberCard = "ModifyMemberCard";
		public const string ModifySignature = "ModifySignature";
		public const string Name = "Name";
		public const string Nick = "Nick";
		public const string NoProblem = "0";
		public const string QQ = "QQ";
		public const string QQLevel = "QQLevel";
		public const string QQPayEvent = "QQPayEvent";
		public const string RecallEvent = "RecallEvent";
		public const string Receive = "Receive";
		public const string ReceiveClusterIM = "ReceiveClusterIM";
		public const string ReceiveError = "组件接收出错";
		public const string ReceiveLog = "接收";
		public const string ReceiveNormalIM = "ReceiveNormalIM";
		public const string ReceiveSubjectIM = "ReceiveSubjectIM";
		public const string ReceiveTempIM = "ReceiveTempIM";
		public const string ReceiveVibration = "ReceiveVibration";
		public const string RejectJoinCluster = "RejectJoinCluster";
		public const string RemoveMember = "RemoveMember";
		public const string SendClusterMessage = "SendClusterMessage";
		public const string SendLog = "发送";
		public const string SendMessage = "SendMessage";
		public const string SendOfflineFile = "SendOfflineFile";
		public const string SendTempMessage = "SendTempMessage";
		public const string SendVerifyCode = "SendVerifyCode";
		public const string SendVibration = "SendVibration";
		public const string ServerTime = "ServerTime";
		public const string ShowForm = "ShowForm";
		public const string SignQQEvent = "SignQQEvent";
		public const string Signature = "Signature";
		public const string SignatureChanged = "SignatureChanged";
		public const string Silenced = "Silenced";
		public const string SilencedALL = "SilencedALL";
		public const string SilencedQQEvent = "SilencedQQEvent";
		public const string Sleep = "Sleep";
		public const string Space = " ";
		public const string Split = "|";
		public const string Start = "Start";
		public const string Status = "Status";
		public const string StatusChanged = "StatusChanged";
		public const string Stop = "Stop";
		public const string Time = "Time";
		public const string UnInstall = "UnInstall";
		public const string UnknownCommand = "未知命令";
		public const string UpgradeDays = "UpgradeDays";
		public const string VIP = "VIP";
	}
}
