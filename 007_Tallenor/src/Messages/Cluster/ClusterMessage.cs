/*
 * Builds the outgoing group request. The constructor tags it with the ClusterRequest command, and
 * the caller fills in the cluster id, sequence, payload and signature. ReceiveData then writes
 * those fields in that order, between a leading fixed UInt16 and a trailing zero UInt16.
 * BuildPrefix separately writes a zero UInt32 followed by the user's bytes. Both methods only read
 * the fields, so the fields must be set before either runs, and one set of fields can serve
 * repeated builds.
 */
using System.Windows.Forms;
using Tallenor.Framework;

namespace Messages.Cluster
{
    class ClusterMessage : App.Net.Handshake.HandshakePacket
    {
        private uint clusterId;
        public uint ClusterId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return clusterId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { clusterId = value; }
        }

        private uint sequence;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetSequence()
        { return sequence; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSequence(uint value)
        { sequence = value; }

        private byte[] payload;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetPayload()
        { return payload; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPayload(byte[] value)
        { payload = value; }

        private byte[] signature;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetSignature()
        { return signature; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSignature(byte[] value)
        { signature = value; }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ClusterMessage(Tallenor.Framework.QQClient client)
            : base( client, CommandId.CommandCode.ClusterRequest, false )
        { }

        /// <summary>
        /// Body layout: UInt16 1100, cluster id, sequence, payload bytes, signature bytes, then
        /// UInt16 0. The four fixed-size fields take 2+4+4+2 = 12 bytes, and the payload and
        /// signature add their own lengths on top of those 12.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            return new Buffers.PacketBuffer()
                .WriteUInt16( 1100 )
                .WriteUInt32( (uint) ClusterId )
                .WriteUInt32( (uint) GetSequence() )
                .WriteBytes( GetPayload() )
                .WriteBytes( GetSignature() )
                .WriteUInt16( 0 )
                .ToArray();
        }

        /// <summary>
        /// The prefix is a zero UInt32 followed by the user's bytes written through
        /// WritePrefixedBytes. It depends on no field of this message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] BuildPrefix()
        {
            return new Buffers.PacketBuffer()
                .WriteUInt32( (uint) 0 )
                .WritePrefixedBytes( User().ToBytes() )
                .ToArray();
        }
    }
}
