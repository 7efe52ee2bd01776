/*
 * Extends ReceiveQQEventArgs with one extra uint, ExternalId, which stays 0 until it is set.
 */
namespace Tallenor.Framework.SDK
{
    public class ReceiveTempIMQQEventArgs : ReceiveQQEventArgs
    {
        private uint externalId;

        // Methods
        public ReceiveTempIMQQEventArgs()
        {
        }

        // Properties
        public uint ExternalId
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
    }
}
