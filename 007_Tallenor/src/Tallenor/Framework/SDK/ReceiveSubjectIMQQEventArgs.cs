/*
 * Extends ReceiveQQEventArgs with a uint ClusterId, a bare number rather than the Cluster object
 * that the other cluster event types carry.
 */
using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    public class ReceiveSubjectIMQQEventArgs : ReceiveQQEventArgs
    {
        private uint clusterId;

        // Methods
        public ReceiveSubjectIMQQEventArgs()
        {
        }

        // Properties
        public uint ClusterId
        {
            get
            {
                return this.clusterId;
            }
            set
            {
                this.clusterId = value;
            }
        }
    }
}
