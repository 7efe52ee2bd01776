/*
 * Holds everything the client keeps about one signed-in account, and computes the values that
 * follow from the account number and password hash alone. The public constructor fills every list,
 * timestamp, random salt and derived identifier, so later code can read them without null checks.
 * Keys, tokens, nonces and most challenge buffers start null and are filled through their internal
 * setters by the protocol code. Almost every member is a plain get/set pair that stores arrays and
 * lists by reference, with no validation or copying. The only state shared across instances is the
 * static lock behind NextSequenceNumber.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using Protocol;
using Sessions;
using Messages;
using Downloads;
using Endpoints;

namespace Tallenor.Framework {
public partial class QQUser
{
	/// <summary>
	/// Set to DateTime.MinValue by the constructor, so that value means no end time has been
	/// recorded yet.
	/// </summary>
	private DateTime m_EndTime;

	private uint m_qq;

	/// <summary>
	/// Stored exactly as passed to the constructor; it is also the first input to the login key
	/// derivation there.
	/// </summary>
	private byte[] m_PasswordHash;

	private bool m_isUdp;

	private IPEndPoint m_server;

	private DateTime m_KeepAliveTime;

	private DateTime m_LoginTime;

	private DateTime _xmlTime;

	private string m_NickName;

	private QQStatus m_Status;

	private string m_StatusInfo;

	private QQStatus m_LoginMode;

	private LoginStatus m_LoginStatus;

	private Signature m_Signature;

	/// <summary>
	/// These four public lists are created inline and have no locking, so callers that touch them
	/// from several threads must synchronise themselves.
	/// </summary>
	public List<Friend> Friends = new List<Friend>();

	public List<Cluster> Clusters = new List<Cluster>();

	public List<Group> FriendGroups = new List<Group>();

	public List<Group> ClusterGroups = new List<Group>();

	/// <summary>
	/// Unlike m_ClusterCache below, this cache is a public field created inline rather than through
	/// a property set in the constructor.
	/// </summary>
	public List<Friend> FriendCache = new List<Friend>();

	private List<Cluster> m_ClusterCache;

	private string m_VerifyMessage;

	private int m_nBkn;

	private string m_skey;

	private string m_gtk;

	private byte[] m_ClientKey;

	private CookieContainer m_Cookies;

	private byte[] m_LoginKey;

	private byte[] m_TicketKey;

	private byte[] m_SessionSalt;

	private DateTime m_servertime;

	private byte[] m_Token;

	/// <summary>
	/// Only stored and read here; nothing in this class advances it, so each caller must write back
	/// the next value itself.
	/// </summary>
	private ushort m_PacketSequence;

	private byte[] m_SessionToken;

	private byte[] m_RecvKey;

	/// <summary>
	/// Of the sixteen challenge buffers, only A gets a value in the constructor (16 random bytes);
	/// B to P stay null until their setters run.
	/// </summary>
	private byte[] m_ChallengeA;

	private byte[] m_ChallengeB;

	private byte[] m_ChallengeC;

	private byte[] m_ChallengeD;

	private byte[] m_ChallengeE;

	private byte[] m_ChallengeF;

	private byte[] m_ChallengeG;

	private byte[] m_ChallengeH;

	private byte[] m_ChallengeI;

	private byte[] m_ChallengeJ;

	private byte[] m_ChallengeK;

	private byte[] m_ChallengeL;

	private byte[] m_ChallengeM;

	private byte[] m_ChallengeN;

	private byte[] m_ChallengeO;

	private byte[] m_ChallengeP;

	private List<FileDownloader> m_ClusterMembers;

	internal List<SessionInfo> Sessions = new List<SessionInfo>();

	internal List<ServerEndpoint> Messages = new List<ServerEndpoint>();

	private List<MessageHeader> m_Groups;

	private List<PendingRequest> m_Contacts;

	private bool m_isLoggedIn;

	private byte[] _encryptedKey;

	private byte[] _salt;

	private byte[] _authCode;

	private byte[] _deviceToken;

	private string _hostName;

	private byte[] _computerID;

	private byte[] _computerIDEx;

	private byte[] _macGuid;

	private byte[] _machineInfoGuid;

	private byte[] _deviceKey;

	private byte[] _randomSaltB;

	private byte[] _randomPadding;

	/// <summary>
	/// Starts at zero by default and is only changed inside NextSequenceNumber.
	/// </summary>
	private uint _requestID;

	/// <summary>
	/// Static, so one lock guards the counter of every instance; it is created in the static
	/// constructor before any instance exists.
	/// </summary>
	private readonly static object s_RequestIdLock;

	private byte[] _sessionData;

	private byte[] _serverNonce;

	private byte[] _serverKey;

	private byte[] _clientNonce;

	private byte[] _heartbeatData;

	private byte[] _cookieBlob;

	private string _loginToken;

	private List<IPEndPoint> _serverEndpoints;

	/// <summary>
	/// Chains to the public constructor with account 0 and an empty hash, so even this instance
	/// gets all lists, salts and derived ids; its login key is the MD5 of the two zero words alone.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private QQUser()
		: this(0u, new byte[0])
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public QQUser(uint QQ, byte[] passwordHash)
	{
		// The account number must be set first, because the login key and the four device ids
		// below all read it.
		this.QQ = QQ;
		PasswordHash = passwordHash;
		// Builds a buffer of the password hash followed by a 32-bit zero and the 32-bit account
		// number, and keeps its MD5 digest, always 16 bytes, as the login key. A 16-byte hash
		// gives a 24-byte input.
		SetLoginKey(new MD5CryptoServiceProvider().ComputeHash(new Buffers.PacketBuffer().WriteBytes(passwordHash).WriteUInt32(0u).WriteUInt32(QQ)
			.ToByteArray()));
		// New accounts default to UDP; callers switch this before connecting if they want another
		// transport.
		IsUdp = true;
		// These lists are created here rather than inline so that the getters never return null
		// for a freshly built account.
		ClusterCache = new List<Cluster>();
		SetGroups(new List<MessageHeader>());
		SetClusterMembers(new List<FileDownloader>());
		SetContacts(new List<PendingRequest>());
		SetServerEndpoints(new List<IPEndPoint>());
		// An empty Signature object is stored so its members can be read before the server sends
		// real data.
		Signature = new Signature();
		// LoginTime, KeepAliveTime and XMLTime all start at construction time in local time, so
		// elapsed-time checks made before the first login or heartbeat measure from object
		// creation.
		LoginTime = DateTime.Now;
		EndTime = DateTime.MinValue;
		// Every account starts logged out; the login code moves it forward.
		LoginStatus = LoginStatus.Logout;
		KeepAliveTime = DateTime.Now;
		XMLTime = DateTime.Now;
		// A fresh cookie container per account, so web cookies from one account never mix with
		// another's.
		Cookies = new CookieContainer();
		// Fresh random values per instance, so two objects for the same account get different
		// salts, challenge A and padding. The lengths 16, 16, 16 and 56 bytes are fixed here.
		SetSessionSalt(Util.GenerateRandomBytes(16));
		SetChallengeA(Util.GenerateRandomBytes(16));
		SetRandomSaltB(Util.GenerateRandomBytes(16));
		SetRandomPadding(Util.GenerateRandomBytes(56));
		// Reads the local machine name through DNS; a later blank or whitespace result is left
		// unchanged.
		SetHostName(Dns.GetHostName());
		// Upper-casing only runs when the name has visible characters, because calling ToUpper on
		// a null name would throw.
		if (!string.IsNullOrWhiteSpace(GetHostName()))
		{
			SetHostName(GetHostName().ToUpper());
		}
		// Each device id is the MD5 of the account number as decimal text plus a fixed
		// string-table entry, encoded as UTF-8. For account 12345 the input is "12345" followed by
		// entry 15230, so the same account always gets the same 16-byte ids on any machine.
		ComputerID = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(QQ.ToString() + StringResources.StringTable.GetString(15230)));
		// The same scheme with different table entries gives each of the four ids its own value
		// for one account.
		ComputerIDEx = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(QQ.ToString() + StringResources.StringTable.GetString(15254)));
		MacGuid = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(QQ.ToString() + StringResources.StringTable.GetString(15282)));
		MachineInfoGuid = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(QQ.ToString() + StringResources.StringTable.GetString(15300)));
	}

	public DateTime EndTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_EndTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_EndTime = value;
		}
	}

	/// <summary>
	/// The setter is internal, so code outside this assembly can read the account number but never
	/// change it after construction.
	/// </summary>
	public uint QQ
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_qq;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_qq = value;
		}
	}

	public byte[] PasswordHash
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_PasswordHash;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_PasswordHash = value;
		}
	}

	public bool IsUdp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_isUdp;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			m_isUdp = value;
		}
	}

	public IPEndPoint Server
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_server;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			m_server = value;
		}
	}

	public DateTime KeepAliveTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_KeepAliveTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_KeepAliveTime = value;
		}
	}

	public DateTime LoginTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_LoginTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_LoginTime = value;
		}
	}

	public DateTime XMLTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _xmlTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_xmlTime = value;
		}
	}

	public string NickName
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_NickName;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_NickName = value;
		}
	}

	public QQStatus Status
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_Status;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_Status = value;
		}
	}

	public string StatusInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_StatusInfo;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_StatusInfo = value;
		}
	}

	public QQStatus LoginMode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_LoginMode;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			m_LoginMode = value;
		}
	}

	public LoginStatus LoginStatus
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_LoginStatus;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_LoginStatus = value;
		}
	}

	public Signature Signature
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_Signature;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_Signature = value;
		}
	}

	/// <summary>
	/// Unlike most lists here, the cache has a public setter, so outside code may replace the whole
	/// list; null would then be returned to readers.
	/// </summary>
	public List<Cluster> ClusterCache
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_ClusterCache;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			m_ClusterCache = value;
		}
	}

	public string VerifyMessage
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_VerifyMessage;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_VerifyMessage = value;
		}
	}

	/// <summary>
	/// Stored as-is; this class never derives it from the skey or cookie values.
	/// </summary>
	public int Bkn
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_nBkn;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_nBkn = value;
		}
	}

	public string skey
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_skey;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_skey = value;
		}
	}

	public string Gtk
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_gtk;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_gtk = value;
		}
	}

	public byte[] ClientKey
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_ClientKey;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			m_ClientKey = value;
		}
	}

	/// <summary>
	/// Code outside the assembly cannot swap the container, but it can still add or remove cookies
	/// in the one it reads.
	/// </summary>
	public CookieContainer Cookies
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_Cookies;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal set
		{
			m_Cookies = value;
		}
	}

	/// <summary>
	/// Returns the 16-byte digest built in the constructor unless SetLoginKey has replaced it
	/// since.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetLoginKey()
	{
		return m_LoginKey;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetLoginKey(byte[] value)
	{
		m_LoginKey = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetTicketKey()
	{
		return m_TicketKey;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetTicketKey(byte[] value)
	{
		m_TicketKey = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetSessionSalt()
	{
		return m_SessionSalt;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetSessionSalt(byte[] value)
	{
		m_SessionSalt = value;
	}

	/// <summary>
	/// Kept apart from LoginTime, which uses the local clock, so the two can differ.
	/// </summary>
	internal DateTime ServerTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return m_servertime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			m_servertime = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetToken()
	{
		return m_Token;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetToken(byte[] value)
	{
		m_Token = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal ushort GetPacketSequence()
	{
		return m_PacketSequence;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetPacketSequence(ushort value)
	{
		m_PacketSequence = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetSessionToken()
	{
		return m_SessionToken;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetSessionToken(byte[] value)
	{
		m_SessionToken = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetRecvKey()
	{
		return m_RecvKey;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetRecvKey(byte[] value)
	{
		m_RecvKey = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeA()
	{
		return m_ChallengeA;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeA(byte[] value)
	{
		m_ChallengeA = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeB()
	{
		return m_ChallengeB;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeB(byte[] value)
	{
		m_ChallengeB = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeC()
	{
		return m_ChallengeC;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeC(byte[] value)
	{
		m_ChallengeC = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeD()
	{
		return m_ChallengeD;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeD(byte[] value)
	{
		m_ChallengeD = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeE()
	{
		return m_ChallengeE;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeE(byte[] value)
	{
		m_ChallengeE = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeF()
	{
		return m_ChallengeF;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeF(byte[] value)
	{
		m_ChallengeF = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeG()
	{
		return m_ChallengeG;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeG(byte[] value)
	{
		m_ChallengeG = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeH()
	{
		return m_ChallengeH;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeH(byte[] value)
	{
		m_ChallengeH = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeI()
	{
		return m_ChallengeI;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeI(byte[] value)
	{
		m_ChallengeI = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeJ()
	{
		return m_ChallengeJ;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeJ(byte[] value)
	{
		m_ChallengeJ = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeK()
	{
		return m_ChallengeK;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeK(byte[] value)
	{
		m_ChallengeK = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeL()
	{
		return m_ChallengeL;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeL(byte[] value)
	{
		m_ChallengeL = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeM()
	{
		return m_ChallengeM;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeM(byte[] value)
	{
		m_ChallengeM = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeN()
	{
		return m_ChallengeN;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeN(byte[] value)
	{
		m_ChallengeN = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeO()
	{
		return m_ChallengeO;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeO(byte[] value)
	{
		m_ChallengeO = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetChallengeP()
	{
		return m_ChallengeP;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetChallengeP(byte[] value)
	{
		m_ChallengeP = value;
	}

	/// <summary>
	/// The list is created empty in the constructor; the setter replaces the whole list without
	/// copying it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal List<FileDownloader> GetClusterMembers()
	{
		return m_ClusterMembers;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetClusterMembers(List<FileDownloader> value)
	{
		m_ClusterMembers = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal List<MessageHeader> GetGroups()
	{
		return m_Groups;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetGroups(List<MessageHeader> value)
	{
		m_Groups = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal List<PendingRequest> GetContacts()
	{
		return m_Contacts;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetContacts(List<PendingRequest> value)
	{
		m_Contacts = value;
	}

	/// <summary>
	/// Separate from LoginStatus; the two flags are never synchronised by this class, so callers
	/// must keep them consistent.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal bool IsLoggedIn()
	{
		return m_isLoggedIn;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetLoggedIn(bool value)
	{
		m_isLoggedIn = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetEncryptedKey()
	{
		return _encryptedKey;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetEncryptedKey(byte[] value)
	{
		_encryptedKey = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetSalt()
	{
		return _salt;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetSalt(byte[] value)
	{
		_salt = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetAuthCode()
	{
		return _authCode;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetAuthCode(byte[] value)
	{
		_authCode = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetDeviceToken()
	{
		return _deviceToken;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetDeviceToken(byte[] value)
	{
		_deviceToken = value;
	}

	/// <summary>
	/// Holds the upper-cased machine name taken at construction unless SetHostName changed it
	/// later.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal string GetHostName()
	{
		return _hostName;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetHostName(string value)
	{
		_hostName = value;
	}

	/// <summary>
	/// These four ids are computed once in the constructor; their setters allow later replacement
	/// but nothing here recomputes them.
	/// </summary>
	internal byte[] ComputerID
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _computerID;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_computerID = value;
		}
	}

	internal byte[] ComputerIDEx
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _computerIDEx;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_computerIDEx = value;
		}
	}

	internal byte[] MacGuid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _macGuid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_macGuid = value;
		}
	}

	internal byte[] MachineInfoGuid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _machineInfoGuid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_machineInfoGuid = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetDeviceKey()
	{
		return _deviceKey;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetDeviceKey(byte[] value)
	{
		_deviceKey = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetRandomSaltB()
	{
		return _randomSaltB;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetRandomSaltB(byte[] value)
	{
		_randomSaltB = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetRandomPadding()
	{
		return _randomPadding;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetRandomPadding(byte[] value)
	{
		_randomPadding = value;
	}

	/// <summary>
	/// Hands out request ids starting at 0: the first call returns 0 and leaves 1, the second
	/// returns 1 and leaves 2.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal uint NextSequenceNumber()
	{
		uint num;
		// The read and the increment must be done together under the lock so that two threads can
		// never get the same id.
		lock (s_RequestIdLock)
		{
			num = _requestID;
			// Arithmetic is unchecked by default, so after 4294967295 the counter wraps to 0
			// instead of throwing.
			_requestID = num + 1;
		}
		// Returns the value from before the increment, so the id handed out is the one the counter
		// held on entry.
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetSessionData()
	{
		return _sessionData;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetSessionData(byte[] value)
	{
		_sessionData = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetServerNonce()
	{
		return _serverNonce;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetServerNonce(byte[] value)
	{
		_serverNonce = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetServerKey()
	{
		return _serverKey;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetServerKey(byte[] value)
	{
		_serverKey = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetClientNonce()
	{
		return _clientNonce;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetClientNonce(byte[] value)
	{
		_clientNonce = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetHeartbeatData()
	{
		return _heartbeatData;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetHeartbeatData(byte[] value)
	{
		_heartbeatData = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal byte[] GetCookieBlob()
	{
		return _cookieBlob;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetCookieBlob(byte[] value)
	{
		_cookieBlob = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal string GetLoginToken()
	{
		return _loginToken;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetLoginToken(string value)
	{
		_loginToken = value;
	}

	/// <summary>
	/// Starts as an empty list from the constructor; the setter replaces the whole list without
	/// copying it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal List<IPEndPoint> GetServerEndpoints()
	{
		return _serverEndpoints;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[SpecialName]
	internal void SetServerEndpoints(List<IPEndPoint> value)
	{
		_serverEndpoints = value;
	}

	/// <summary>
	/// Runs once before any instance is built or any static member is used, so the lock always
	/// exists when NextSequenceNumber locks on it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static QQUser()
	{
		s_RequestIdLock = new object();
	}
}
}
