/*
 * Parses an incoming ping reply. OnSend reads a ping id and a pong time from the payload, and the
 * client reads them back through the getters.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Tallenor.Framework;

namespace Messages.Ping
{
    class PingMessage : App.Net.Packets.PacketBase
    {
        private uint pingId;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetPingId()
        { return pingId; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPingId(uint value)
        { pingId = value; }

        private uint pongTime;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetPongTime()
        { return pongTime; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPongTime(uint value)
        { pongTime = value; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PingMessage( Tallenor.Framework.QQClient client, byte[] data )
            : base( client, data )
        { }
        
        /// <summary>
        /// A fresh reader over Payload() takes the id from bytes 0 to 3 and the pong time from
        /// bytes 4 to 7. Skip(2) then moves past two more bytes, so parsing covers the payload
        /// through byte 9.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnSend()
        {
            var reader = new Buffers.PacketBuffer( Payload() );
            SetPingId( reader.ReadUInt32() );
            SetPongTime( reader.ReadUInt32() );

            reader.Skip( 2 );
        }
    }
}
