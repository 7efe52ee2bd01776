/*
 * Parses a server-address reply into an address kind, an IPv4 address and two key blocks, exposed
 * through getter and setter pairs. OnSend reads one kind byte, skips six bytes, reads the address,
 * skips two more, then reads two blocks with ReadBlock. The kind decides where they land: Primary
 * fills BlockOne then BlockTwo, Secondary fills BlockFour then BlockThree.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net;

using Tallenor.Framework;
using Tallenor.Framework.Entities;

using Protocol;
using Buffers;
using EndpointKinds;

namespace ServerAddressPackets
{
	internal class ServerAddressPacket : Packets.Packet
	{
		private byte marker;
		/// <summary>
		/// Set first in OnSend because the switch that places the blocks reads it back.
		/// </summary>
		private EndpointKind addressKind;
		private IPAddress address;
		/// <summary>
		/// At most two of the four blocks are set per reply; any other kind leaves all four null.
		/// </summary>
		private byte[] blockOne;
		private byte[] blockTwo;
		private byte[] blockThree;
		private byte[] blockFour;
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public byte Marker()
		{
			return marker;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetMarker(byte value)
		{
			marker = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public EndpointKind AddressKind()
		{
			return addressKind;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetAddressKind(EndpointKind value)
		{
			addressKind = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public IPAddress Address()
		{
			return address;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetAddress(IPAddress value)
		{
			address = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public byte[] BlockOne()
		{
			return blockOne;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetBlockOne(byte[] value)
		{
			blockOne = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public byte[] BlockTwo()
		{
			return blockTwo;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetBlockTwo(byte[] value)
		{
			blockTwo = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public byte[] BlockThree()
		{
			return blockThree;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetBlockThree(byte[] value)
		{
			blockThree = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public byte[] BlockFour()
		{
			return blockFour;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetBlockFour(byte[] value)
		{
			blockFour = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ServerAddressPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			var buf = new PacketBuffer(Payload());
			// The byte is cast without a range check, so an unlisted value is kept and matches no
			// case below.
			SetAddressKind((EndpointKind)buf.ReadByte());
			buf.Skip(6u);
			// The uint widens to long for the IPAddress(long) constructor; the octet order seen
			// depends on the byte order ReadUInt32 uses.
			SetAddress(new IPAddress(buf.ReadUInt32()));
			buf.Skip(2u);
			switch (AddressKind())
			{
			case EndpointKind.Primary:
				SetBlockOne(buf.ReadBlock());
				SetBlockTwo(buf.ReadBlock());
				break;
			case EndpointKind.Secondary:
				// Secondary replies fill the slots in the opposite order, so the first block read
				// goes to BlockFour.
				SetBlockFour(buf.ReadBlock());
				SetBlockThree(buf.ReadBlock());
				break;
			}
		}
	}
}
