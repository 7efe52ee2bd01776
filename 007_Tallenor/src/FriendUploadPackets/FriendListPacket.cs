/*
 * Builds the request body that asks about chosen friends: a fixed ten-byte prefix, a 16-bit count,
 * then each listed friend's QQ number as a 32-bit value, kept in the list's own order rather than
 * sorted.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Tallenor.Framework;
using Tallenor.Framework.Entities;

using Protocol;
using Buffers;
using CommandId;
using EndpointKinds;

namespace FriendUploadPackets
{
	internal class FriendListPacket : Protocol.PendingRequest
	{
		/// <summary>
		/// Holds the friends to ask about; it stays null until SetFriendList is called, and
		/// ReceiveData throws if it is still null when the body is built.
		/// </summary>
		private List<Friend> friendList;
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public List<Friend> FriendList()
		{
			return friendList;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetFriendList(List<Friend> value)
		{
			friendList = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FriendListPacket(Tallenor.Framework.QQClient client) : base(client, CommandId.CommandCode.FriendList)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			var buf = new PacketBuffer();
			buf.WriteBytes(new byte[] { 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
			buf.WriteUInt16((ushort)FriendList().Count());
			FriendList().ForEach(f => buf.WriteUInt32(f.QQ));
			return buf.ToByteArray();
		}
	}
}
