/*
 * Parses an incoming status notice: it reads a contact number, skips eight bytes, reads one status
 * byte, then copies that status to the first friend of the current user with the same number. When
 * no friend matches, only the QQ and QQStatus properties are set.
 */
using System;
using System.Linq;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Protocol;
using Packets;

namespace FriendStatusPackets
{
    class FriendStatusResponse : Packet
    {
        private Friend targetFriend;
        public UInt32 QQ { get; set; }
        public QQStatus QQStatus { get; set; }
        public Friend GetTargetFriend()
        {
            return targetFriend;
        }
        public void SetTargetFriend(Friend friend)
        {
            targetFriend = friend;
        }
        public FriendStatusResponse(QQClient client, PendingRequest request, byte[] data)
            : base(client, request, data)
        {
        }
        public override void OnSend()
        {
            var br = new Buffers.PacketBuffer(Payload());
            QQ = br.ReadUInt32();

            /* Record status changed */
            br.Skip(8);
            QQStatus = (QQStatus)br.ReadByte();
            // FirstOrDefault yields null when no friend matches, which the next check relies on.
            SetTargetFriend(User().Friends.FirstOrDefault(a => a.QQ == this.QQ));
            if (GetTargetFriend() != null)
                GetTargetFriend().QQStatus = QQStatus;
        }
    }
}
