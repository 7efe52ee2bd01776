// Every file names ClusterKind and ResultCode without their namespaces (Kinds, Results below).
global using ClusterKind = Kinds.ClusterKind;
global using ResultCode = Results.ResultCode;

/*
 * The command codes of the main (0x02) and file (0x05) channels, with the push opcodes, the cluster
 * kinds and the small kind enums the protocol files switch on. Values the code fixes are kept (the raw
 * login commands, 0x134, 0x195, 850, 23, 206, the cluster kinds the wrappers cast); the others only need
 * to be distinct, and the QQ stand-in server uses the same enums.
 */
namespace CommandId
{
	public enum CommandCode : ushort
	{
		Command1 = 1, Command4 = 4, Command10 = 10, Command13 = 13, Command38 = 38, Command39 = 39,
		Command60 = 60, Command62 = 62, Command88 = 88, Command92 = 92, Command97 = 97, Command103 = 103,
		Command181 = 181, Command224 = 224, Command226 = 226, Command236 = 236, Command260 = 260,
		Command277 = 277, Command293 = 293, Command443 = 443, Command476 = 476,
		/// <summary>push of friend, group and notice messages</summary>
		ClusterMessage = 23,
		StatusNotice = 206,
		Captcha = 0x00BA,
		Touch = 0x0825,
		SessionKey = 0x0828,
		Login = 0x0836,
		LoginRedirect = 0x0826,
		SecurityCheck = 0x0827,
		IN_LOGIN_TOKEN = 0x0017,
		IN_LOGIN_TOKEN_EX = 0x00CE,
		Heartbeat = 0x0058,
		KeepAlive = 0x0134,
		Status = 0x0195,
		AvatarUpload = 850,
		Cluster = 0x0002,
		ClusterRequest = 0x0003,
		Ticket = 0x0005,
		/// <summary>the group list request; the server answers with the friend-and-group list</summary>
		ClusterList = FriendClusterSync,
		ClusterGroupList = 0x0007,
		/// <summary>the friend details request; the server answers with the friend list reply</summary>
		FriendList = FriendListReply,
		FriendListReply = 0x0009,
		FriendStatus = 0x000B,
		FriendClusterSync = 0x000C,
		StatusMessage = 0x000E,
		CMD_PUSH_FILE_SEND_STAT = StatusMessage,
		ServerList = 0x000F,
		ServerListNotice = 0x0010,
		ServerAddress = 0x0011,
		Address = 0x0012,
		Control = 0x0014,
		Message = 0x0015,
		Command = 0x0016,
		LoginReply = 0x0018,
		ListUpdate = 0x0019,
		UserInfo = 0x001A,
		Report = 0x001B,
		FileTransfer = 0x001C,
		PatchCheck = 0x001D,
		QQFriendSignature = 0x001E,
		Ping = 0x001F,
		PeerList = 0x0020,
		CMD_WEIYUN_DATA_SERVER = PeerList,
	}
}

namespace Commands
{
	/// <summary>the opcode of one push (ClusterProtocol.ClusterPacket)</summary>
	public enum CommandId : ushort
	{
		FriendMessage = 9, StrangerMessage = 10, ClusterMessage = 82, TempClusterMessage = 42,
		ClusterSystemMessage = 43, MemberJoined = 33, MemberLeft = 34, AdminChanged = 44, ClusterEvent = 45,
		JoinRequest = 35, JoinRequestEx = 36, JoinApproved = 37, JoinApplication = 38, ClusterCreated = 39,
		ClusterNotice = 46, LoginNotice = 47, SignatureChanged = 48, ProfileChanged = 49, AddFriendNeedAuth = 50,
		Acknowledge = 51, ClusterLookup = 52, MemberListNotice = 53, ClusterActivity = 54,
		IgnoredClusterEvent = 55, IgnoredClusterNotice = 56, IgnoredNotice = 57,
	}

	public enum CommandCode : byte
	{
		ChangeQQSignature = 1, MultipleFriendSignature = 2, ChangeQQStatus = 3,
	}
}

namespace Kinds
{
	/// <summary>the first body byte of a CommandCode.Cluster packet</summary>
	public enum ClusterKind : byte
	{
		Response = 1,
		// Search is the 06 that ClusterExternalIdPacket writes at the head of its body (u16 1537).
		Details = 2, Assignment = 3, Removal = 4, Registration = 5, Search = 6, Message = 7, Heartbeat = 8,
		StateUpdate = 9,
		Assign = 50, Join = 42, Register = 59, JoinRequest = 114, MemberSync = 115, Roster = 143, JoinResponse = 122,
	}
}

namespace Results
{
	public enum ResultCode : byte
	{
		Success = 0,
	}
}

namespace MessageKinds
{
	public enum ClusterMessageKind : byte
	{
		Text = 1, Approve = 2, ApproveInvitation = 3, Deny = 4, DenyInvitation = 5,
	}
}

namespace States
{
	public enum ClusterState : byte
	{
		Role = 1,
	}
}

namespace EndpointKinds
{
	public enum EndpointKind : byte
	{
		Primary = 1, Secondary = 2, Default = 3, Alternate = 4,
	}
}

namespace Enums
{
	public enum ResponseType : byte
	{
		Redirect = 1, Message = 2, SessionKey = 3,
	}
}

namespace OpCodes
{
	public enum OpCode : ushort
	{
	}
}

namespace Tallenor.Framework.Entities
{
	/// <summary>the bot's own role in a group (Cluster.GetRole)</summary>
	public enum ClusterRole : byte
	{
		Member = 0, Admin = 1, Owner = 2,
	}
}
