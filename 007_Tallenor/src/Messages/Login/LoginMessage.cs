/*
 * Builds the outgoing login request. The constructor tags it with the Login command and sets
 * status 0. ReceiveData either sends a caller-supplied raw payload as is, or builds a
 * length-stamped block from the token, device id, version and account. It then places that block
 * behind a random UInt32. BuildPrefix writes only the nonce, and DecodeResponse returns reply
 * bytes unchanged. The setters must run before ReceiveData, because it reads the fields only when
 * it builds.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using Tallenor.Framework;
using Tallenor.Framework.Utils;

namespace Messages.Login
{
    class LoginMessage : App.Net.Handshake.HandshakePacket
    {
        private uint clusterId;
        public uint ClusterId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return clusterId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { clusterId = value; }
        }

        private string account;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAccount()
        { return account; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetAccount(string value)
        { account = value; }

        private uint version;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetVersion()
        { return version; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetVersion(uint value)
        { version = value; }

        private byte[] token;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetToken()
        { return token; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetToken(byte[] value)
        { token = value; }

        private uint nonce;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetNonce()
        { return nonce; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetNonce(uint value)
        { nonce = value; }

        private byte[] deviceId;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetDeviceId()
        { return deviceId; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDeviceId(byte[] value)
        { deviceId = value; }

        private byte[] rawPayload;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetRawPayload()
        { return rawPayload; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetRawPayload(byte[] value)
        { rawPayload = value; }
        
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LoginMessage( Tallenor.Framework.QQClient client )
			: base( client, CommandId.CommandCode.Login, false ) 
        { SendsLeft( 0 ); }

        /// <summary>
        /// A non-null raw payload overrides every other field and skips the length stamping below.
        /// Only the random word and the prefixed wrapping still apply to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            var buffer = new Buffers.PacketBuffer();
            if( GetRawPayload() != null )
                buffer.WriteBytes( GetRawPayload() );
            else
            {
                // The leading UInt16 0 is a placeholder that the length step below overwrites. The
                // account is UTF-8 encoded, and Encoding.UTF8.GetBytes throws
                // ArgumentNullException on a null string, so the account must be set whenever no
                // raw payload is.
                buffer.WriteUInt16(0)
                .WriteBytes( GetToken() )
                .WriteBytes( GetDeviceId() )
                .WriteUInt32( (uint) GetVersion() )
                .WritePrefixedBytes( System.Text.Encoding.UTF8.GetBytes( GetAccount() ) )
                .WriteUInt32( (uint) 0 )
                .WriteUInt32( (uint) 0 );

                // The length is taken after all fields are written and counts the two placeholder
                // bytes themselves. Rewinding to position 0 and writing the length replaces the
                // placeholder, so a 58-byte block gets 58 in its first two bytes. The ushort cast
                // wraps above 65535, so a 65536-byte block would be stamped 0.
                uint length = buffer.Length;
                buffer.SetPosition( 0 );
                buffer.WriteUInt16( (ushort) length );
            }

            // The outer body is a random UInt32 drawn on every call, followed by the inner block
            // through WritePrefixedBytes. Two builds from the same fields can therefore differ in
            // their first four bytes.
            return new Buffers.PacketBuffer()
                .WriteUInt32( (uint) Tallenor.Framework.Utils.Util.Random.Next() )
				.WritePrefixedBytes( buffer.ToArray() )
                .ToArray();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] BuildPrefix()
        {
            return new Buffers.PacketBuffer()
                .WriteUInt32( GetNonce() )
                .ToArray();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] DecodeResponse( byte[] data )
        { return data; }
    }
}
