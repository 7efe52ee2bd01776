/*
 * Reads the user profile reply into a nickname, a level and an avatar block, and also an extra
 * block when the reply type is 1. OnSend calls RequestPacket first and then reads from Payload()
 * in a fixed order. The getters hold reply values only after OnSend has run.
 */
namespace App.Protocol.UserInfo
{
    using Buffers;
    using Packets;
    using global::Protocol;
    using Tallenor.Framework;
    using System.Runtime.CompilerServices;

    internal class UserInfoResponse : Packet
    {
        private ushort level;
        private byte[] avatarData;
        private byte[] extraData;
        private string nickname;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetNickname()
        {
            return 
nickname;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNickname(string value)
        {
            
nickname=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetLevel()
        {
            return 
level;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLevel(ushort value)
        {
            
level=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetAvatarData()
        {
            return 
avatarData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAvatarData(byte[] value)
        {
            
avatarData=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetExtraData()
        {
            return 
extraData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExtraData(byte[] value)
        {
            
extraData=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserInfoResponse(QQClient client, PendingRequest b, byte[] c) : base(client, b, c)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnSend()
        {
            this.RequestPacket();
            PacketBuffer tipUnpacker = new PacketBuffer(Payload());
            // The first byte is kept as the reply type, and the second is read and discarded.
            byte replyType = tipUnpacker.ReadByte();
            tipUnpacker.ReadByte();
            tipUnpacker.ReadBytes(5);
            // Nickname, level and avatar are read in this order for every reply type. Reordering
            // these calls would misread every field after them.
            this.SetNickname(System.Text.Encoding.UTF8.GetString(tipUnpacker.ReadBlock()));
            this.SetLevel(tipUnpacker.ReadUInt16());
            this.SetAvatarData(tipUnpacker.ReadBlock());
            // For any reply type other than 1, extraData keeps its earlier value, which is null on
            // a new instance.
            if (replyType == 1)
            {
                this.SetExtraData(tipUnpacker.ReadBlock());
            }
        }
    }
}
