/*
 * Sends command code 0x195 with a fixed nine-byte body. ReceiveData uses no state and builds the
 * same bytes as a new array on every call.
 */
namespace App.Protocol.Status
{
    using Buffers;
    using global::Protocol;
    using CommandId;
    using Tallenor.Framework;
    using System.Runtime.CompilerServices;

    internal class StatusRequest : PendingRequest
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatusRequest(QQClient client) : base(client, CommandCode.Status)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            return new byte[] { 1, 1, 0, 0, 0, 0, 1, 0, 0 };
        }
    }
}
