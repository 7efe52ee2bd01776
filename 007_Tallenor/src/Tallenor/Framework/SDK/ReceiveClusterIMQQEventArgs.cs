/*
 * Event data for a message in a Cluster: a message id, the send time, the Cluster, a
 * ClusterMember, the text and its FontStyle. It derives directly from QQEventArgs rather than
 * ReceiveQQEventArgs, so handlers typed to ReceiveQQEventArgs never receive it. It has no QQ
 * property, only ClusterMember.
 */
using Tallenor.Framework.Entities;
using System;

namespace Tallenor.Framework.SDK
{
    public class ReceiveClusterIMQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// MessageId is simply carried alongside the text; this class neither generates nor checks
        /// it.
        /// </summary>
        private uint messageId;
        private DateTime sendTime;
        private Cluster cluster;
        /// <summary>
        /// The private field is named member while its property is named ClusterMember, so rename
        /// them together.
        /// </summary>
        private ClusterMember member;
        private string message;
        private FontStyle style;

        // Methods
        public ReceiveClusterIMQQEventArgs()
        {
        }

        // Properties
        public uint MessageId
        {
            get
            {
                return this.messageId;
            }
            set
            {
                this.messageId = value;
            }
        }

        public DateTime SendTime
        {
            get
            {
                return this.sendTime;
            }
            set
            {
                this.sendTime = value;
            }
        }

        public Cluster Cluster
        {
            get
            {
                return this.cluster;
            }
            set
            {
                this.cluster = value;
            }
        }

        public ClusterMember ClusterMember
        {
            get
            {
                return this.member;
            }
            set
            {
                this.member = value;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }

        /// <summary>
        /// Style mirrors ReceiveQQEventArgs.Style but is declared again here, because the two
        /// classes share no base beyond QQEventArgs.
        /// </summary>
        public FontStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }
    }
}
