/*
 * Parses an incoming status reply into a server time and a ready flag. OnSend sets both from the
 * payload, and the client reads them back through the getters.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Tallenor.Framework;

namespace Messages.Status
{
	class StatusMessage : App.Net.Packets.PacketBase
	{
        private bool isReady;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetIsReady()
        { return isReady; }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsReady(bool value)
		{ isReady = value; }
        
        private uint serverTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetServerTime()
        { return serverTime; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetServerTime(uint value)
        { serverTime = value; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StatusMessage( Tallenor.Framework.QQClient client, byte[] data )
			: base( client, data )
        { }

        /// <summary>
        /// Reads in a fixed order from a fresh reader over Payload(). The server time sits at
        /// offset 0. The next six bytes (a UInt32 and a UInt16) are read and dropped. One status
        /// byte follows at offset 10. Only a status byte of exactly 2 sets the ready flag, so
        /// values such as 1 or 3 give false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnSend()
		{
			var reader = new Buffers.PacketBuffer( Payload() );
            
			SetServerTime( reader.ReadUInt32() );

            reader.ReadUInt32(); 
			reader.ReadUInt16();

			SetIsReady( reader.ReadByte() == 2 );
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] EncodePayload( byte[] data )
        { return data; }
	}
}
