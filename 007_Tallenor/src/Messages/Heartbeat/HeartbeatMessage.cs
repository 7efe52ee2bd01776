/*
 * Builds the outgoing heartbeat. The constructor tags it with the Heartbeat command, and
 * ReceiveData always returns the same two-byte body holding the UInt16 1100. BuildPrefix carries
 * the only variable part, the tick set through SetTick.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Tallenor.Framework;

namespace Messages.Heartbeat
{
    class HeartbeatMessage : App.Net.Handshake.HandshakePacket
    {
        private uint tick;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetTick()
        { return tick; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTick(uint value)
        { tick = value; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeartbeatMessage( Tallenor.Framework.QQClient client )
            : base( client, CommandId.CommandCode.Heartbeat, false )
        { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            return new Buffers.PacketBuffer()
                .WriteUInt16( 1100 )
                .ToArray();
        }

        /// <summary>
        /// The prefix is the tick as a UInt32, so an unset tick sends 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] BuildPrefix()
        {
            return new Buffers.PacketBuffer()
                .WriteUInt32( GetTick() )
                .ToArray();
        }
    }
}
