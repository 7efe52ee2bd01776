/*
 * Replaces the user's group category list with the groups parsed from the reply body.
 */
namespace App.Protocol.ClusterGroups
{
    using Buffers;
    using Packets;
    using global::Protocol;
    using Tallenor.Framework;
    using Tallenor.Framework.Entities;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class ClusterGroupListResponse : Packet
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClusterGroupListResponse(QQClient client, PendingRequest b, byte[] c) : base(client, b, c)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnSend()
        {
            PacketBuffer tipUnpacker = new PacketBuffer(Payload());
            tipUnpacker.ReadBytes(10);
            tipUnpacker.ReadByte();
            // A new list is assigned on every reply, so earlier categories are dropped instead of
            // merged.
            base.User().ClusterGroups = new List<Tallenor.Framework.Entities.Group>();
            // The loop stops once Remaining() returns 2 or less. Each pass hands the byte array
            // from ReadBlock to Group.Parse.
            while (tipUnpacker.Remaining() > 2)
            {
                base.User().ClusterGroups.Add(new Tallenor.Framework.Entities.Group().Parse(tipUnpacker.ReadBlock()));
            }
        }
    }
}
