/*
 * Fixed values of the protocol header and transport, and the two role bits of a group member's role
 * byte (ClusterMember.IsAdmin tests AdminRoleBit, IsOwner OwnerRoleBit).
 */
namespace Defaults
{
	public static class ProtocolConstants
	{
		/// <summary>how many times a request is sent before it expires</summary>
		public const int SendAttempts = 3;
		public const ushort DefaultSessionId = 0x3635;
		public const uint ClientRevision = 0x00010101;
		public const uint HeaderSeed = 0x00006644;
		public const ushort ClientVersion = 0x3635;
		public const int ResendTimeoutMs = 5000;
		/// <summary>receive buffer size</summary>
		public const int ReceiveBufferSize = 65535;
		/// <summary>owner bit of the role byte</summary>
		public const byte OwnerRoleBit = 0x02;
		/// <summary>admin bit of the role byte</summary>
		public const byte AdminRoleBit = 0x01;
	}
}
