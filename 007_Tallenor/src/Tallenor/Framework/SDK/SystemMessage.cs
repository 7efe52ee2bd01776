/*
 * Receive hands over two separate StringBuilder buffers, and SystemMessage is byte-sized, numbered
 * from zero in declaration order.
 */
using System.Text;

namespace Tallenor.Framework.SDK
{
    public delegate void Receive(StringBuilder sb, StringBuilder sb1);

    public enum SystemMessage : byte
    {
        FriendNick,
        FriendSignature,
        FirendStatus,
        ClusterInfo,
        ClusterMember,
        ClusterMemberCard,
        NeedVerify,
    }
}
