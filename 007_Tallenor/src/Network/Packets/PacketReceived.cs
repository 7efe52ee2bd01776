/*
 * Handlers get a 16-bit command code plus the raw payload bytes.
 */
namespace Network.Packets
{
    internal delegate void PacketReceived(ushort cmd, byte[] data);
}
