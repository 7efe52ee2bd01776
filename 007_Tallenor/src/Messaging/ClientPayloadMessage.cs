/*
 * Wraps a byte payload as a pending request for one client and command, and hands the stored bytes
 * back unchanged whenever its data is read.
 */
namespace Messaging
{
    internal class ClientPayloadMessage : Protocol.PendingRequest
    {
        /// <summary>
        /// Stays null until Content is assigned, so ReceiveData returns null if it is called first.
        /// </summary>
        private byte[] content;

        public byte[] Content
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.content;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.content = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ClientPayloadMessage(Tallenor.Framework.QQClient client, CommandId.CommandCode command) : base(client, command)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override byte[] ReceiveData()
        {
            return this.Content;
        }
    }
}
