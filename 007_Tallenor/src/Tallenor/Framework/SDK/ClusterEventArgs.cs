/*
 * Event data naming a Cluster, a uint QQ, a timestamp and an XML string. The XML is kept as a raw
 * string and is never parsed or checked in this class.
 */
using Tallenor.Framework.Entities;
using System;

namespace Tallenor.Framework.SDK
{
    public class ClusterEventArgs : QQEventArgs
    {
        private Cluster cluster;
        private uint qq;
        private DateTime dateTime;
        private string xml;

        // Methods
        public ClusterEventArgs()
        {
        }

        // Properties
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
        /// The property shares its name with the System.DateTime type. Inside this class, use
        /// this.DateTime when you mean the property's value.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return this.dateTime;
            }
            set
            {
                this.dateTime = value;
            }
        }

        /// <summary>
        /// XML starts null, so readers should expect null whenever the raiser did not supply it.
        /// </summary>
        public string XML
        {
            get
            {
                return this.xml;
            }
            set
            {
                this.xml = value;
            }
        }
    }
}
