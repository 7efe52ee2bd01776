/*
 * Event data holding the previous notice text, a uint QQ, a time and the Cluster concerned. Only
 * OldNotice is kept, and this class holds no new notice text.
 */
using Tallenor.Framework.Entities;
using System;

namespace Tallenor.Framework.SDK
{
    public class ClusterNoticeChangedEventArgs : QQEventArgs
    {
        /// <summary>
        /// OldNotice starts null and stays null if the raiser never assigns it.
        /// </summary>
        private string oldNotice;
        private uint qq;
        private DateTime time;
        private Cluster cluster;

        // Methods
        public ClusterNoticeChangedEventArgs()
        {
        }

        // Properties
        public string OldNotice
        {
            get
            {
                return this.oldNotice;
            }
            set
            {
                this.oldNotice = value;
            }
        }

        public uint QQ
        {
            get
            {
                return this.qq;
            }
            set
            {
                this.qq = value;
            }
        }

        /// <summary>
        /// Similar DateTime values go by different names across these classes: Time here, DateTime
        /// in ClusterEventArgs and SendTime in the message events.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return this.time;
            }
            set
            {
                this.time = value;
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
    }
}
