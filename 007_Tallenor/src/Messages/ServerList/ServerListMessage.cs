/*
 * Parses an incoming server list into a list type and a list of IPv4 addresses. OnSend reads the
 * type, opens the nested block after it and decodes that block according to the type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Tallenor.Framework;

namespace Messages.ServerList
{
    class ServerListMessage : App.Net.Packets.PacketBase
    {
        private ushort listType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetListType()
        { return listType; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetListType(ushort value)
        { listType = value; }

        private List<System.Net.IPAddress> servers;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<System.Net.IPAddress> GetServers()
        { return servers; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetServers(List<System.Net.IPAddress> value)
        { servers = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerListMessage( Tallenor.Framework.QQClient client, byte[] data )
            : base( client, data )
        { }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnSend()
        {
            var reader = new Buffers.PacketBuffer( Payload() );

            SetListType( reader.ReadUInt16() );

            // Each call replaces the list, so parsing again never adds to old entries. Type 0
            // reads a UInt16 count, then that many addresses. Type 3 reads addresses until fewer
            // than 4 bytes remain and drops any 1 to 3 bytes left over. Any other type leaves the
            // list empty.
            reader = new Buffers.PacketBuffer( reader.ReadBytes() );
            SetServers( new List<System.Net.IPAddress>() );
            if( GetListType() == 0 )
            {
                var count = reader.ReadUInt16();
                for( var i = 0; i < count; i++ )
                    GetServers().Add( new System.Net.IPAddress( reader.ReadUInt32() ) );
            }
            else if (GetListType() == 3)
            {
                while (reader.Remaining() >= 4)
                    GetServers().Add(new System.Net.IPAddress (reader.ReadUInt32()));
            }
        }
    }
}
