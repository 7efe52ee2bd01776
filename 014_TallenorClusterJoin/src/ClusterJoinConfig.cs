/*
 * Holds the whole list of forwarding rules as a plugin configuration; the plugin filters this list
 * on every incoming message.
 */
using System.Collections.Generic;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Xml.Serialization;
using System.Drawing.Design;

namespace Tallenor.ClusterJoin
{
    /// <summary>
    /// 所有转发规则
    /// </summary>
    public class ClusterJoinConfig : PluginConfig
    {
        /// <summary>
        /// 所有的转发规则
        /// </summary>
        public List<ClusterJoin> ClusterJoins { get; set; }

        public ClusterJoinConfig()
        {
            // Starts empty, so a new config forwards nothing.
            this.ClusterJoins = new List<ClusterJoin>();
        }
    }
}
