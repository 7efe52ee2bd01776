/*
 * Builds the keep-alive request sent under command code 0x134. ReceiveData returns the bytes to
 * send: eight zero bytes, the command id, two fixed bytes and a sixteen-byte zero block.
 */
namespace App.Protocol.KeepAlive
{
    using Buffers;
    using global::Protocol;
    using CommandId;
    using Tallenor.Framework;
    using System.Runtime.CompilerServices;

    internal class KeepAliveRequest : PendingRequest
    {
        /// <summary>
        /// Written into the request body; it stays 0 unless SetCommandId is called before
        /// ReceiveData.
        /// </summary>
        private ushort commandId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetCommandId()
        {
            return 
commandId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCommandId(ushort value)
        {
            
commandId=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeepAliveRequest(QQClient client) : base(client, CommandCode.KeepAlive)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            PacketBuffer buffer = new PacketBuffer();
            buffer.WriteBytes(new byte[8]);
            buffer.WriteUInt16(this.GetCommandId());
            buffer.WriteBytes(new byte[] { 3, 0xe8 });
            buffer.WriteBlock(new byte[0x10]);
            return buffer.ToArray();
        }
    }
}
