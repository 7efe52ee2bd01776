/*
 * Parses a friend-list reply into Friend records, reusing each number's cached record in
 * User().Friends or adding a new one, so the Friends list and the cache share the same objects.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Tallenor.Framework;
using Tallenor.Framework.Entities;

using Protocol;
using Buffers;
using Packets;
using EndpointKinds;

namespace FriendReplyPackets
{
	internal class FriendListReplyPacket : Packets.Packet
	{
		private List<Friend> friends;
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public List<Friend> Friends()
		{
			return friends;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CompilerGenerated]
		public void SetFriends(List<Friend> value)
		{
			friends = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FriendListReplyPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			var buf = new PacketBuffer(Payload());
			buf.Skip(15u);
			SetFriends(new List<Friend>());
			// Entries are read while more than 37 bytes remain; any shorter tail is left unparsed.
			while (buf.Remaining() > 37u)
			{
				var QQ = buf.ReadUInt32();
				var f = User().Friends.FirstOrDefault(ff => ff.QQ == QQ);
				if (f == null)
				{
					f = new Friend() { QQ = QQ };
					User().Friends.Add(f);
				}
				// Fields of an already cached friend are overwritten from this entry.
				f.ReadBasicInfo(buf);
				Friends().Add(f);
			}
		}
	}
}
