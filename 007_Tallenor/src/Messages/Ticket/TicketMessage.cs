/*
 * Builds the outgoing ticket request. The constructor tags it with the Ticket command. ReceiveData
 * writes the cluster id, flags, ticket and key, followed by four fixed bytes. BuildPrefix writes
 * only the user's bytes through WritePrefixedBytes. The fields are read only when these methods
 * run, so the ticket, key, flags and cluster id must be set beforehand.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Tallenor.Framework;

namespace Messages.Ticket
{
    class TicketMessage : App.Net.Handshake.HandshakePacket
    {
        private uint clusterId;
        public uint ClusterId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return clusterId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { clusterId = value; }
        }
        private string userName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUserName()
        { return userName; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUserName(string value)
        { userName = value; }

        private uint flags;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFlags()
        { return flags; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFlags(uint value)
        { flags = value; }

        private byte[] ticket;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetTicket()
        { return ticket; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTicket(byte[] value)
        { ticket = value; }

        private byte[] key;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetKey()
        { return key; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKey(byte[] value)
        { key = value; }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TicketMessage( Tallenor.Framework.QQClient client )
            : base( client, CommandId.CommandCode.Ticket, false ) 
        { }

		/// <summary>
		/// Body layout: UInt32 cluster id, UInt32 flags, ticket bytes, key bytes, then the four
		/// constant bytes. The fixed parts take 4+4+4 = 12 bytes besides the ticket and the key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            return new Buffers.PacketBuffer()
                .WriteUInt32( (uint) ClusterId )
                .WriteUInt32( (uint) GetFlags() )
                .WriteBytes( GetTicket() )
                .WriteBytes( GetKey() )
                .WriteBytes( new byte[] { 0x04, 0x4C, 0x00, 0x00 } )
                .ToArray();
        }
        
        /// <summary>
        /// Unlike the group request prefix, no leading zero UInt32 is written here. The prefix
        /// holds only the user's bytes passed through WritePrefixedBytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] BuildPrefix()
        {
            return new Buffers.PacketBuffer()
                .WritePrefixedBytes( User().ToBytes() )
                .ToArray();
        }
    }
}
