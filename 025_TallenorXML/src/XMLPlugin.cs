/*
 * Echoes messages that begin and end with two strings from the string table: once the plugin is
 * started, both private and group message events pass through one shared text check, and a
 * matching message is sent back unchanged to the same private chat or group. The event is then
 * cancelled.
 */
namespace Tallenor.XML
{
    using System;
    using Tallenor.Framework.SDK;
    using App.Core;
    using Resources;

    /// <summary>
    /// XML支持插件。
    /// 接收以XML格式书写的消息，并将其作为消息发送出去。
    /// </summary>
    public class XMLPlugin : Plugin
    {
        /// <summary>
        /// 创建一个新的XML支持插件。
        /// </summary>
        public XMLPlugin()
        {
            Bootstrapper.Initialize();
            PluginName = StringTable.GetString(0);
            Description = StringTable.GetString(18);
        }

        /// <summary>
        /// 启动插件。
        /// </summary>
        /// <returns></returns>
        public override bool Start()
        {
            // The handlers are attached here rather than in the constructor, so no messages are
            // checked until Start runs.
            ReceiveClusterIM += XMLPlugin_ReceiveClusterIM;
            ReceiveNormalIM += XMLPlugin_ReceiveNormalIM;
            return base.Start();
        }

        void XMLPlugin_ReceiveNormalIM(object sender, Tallenor.Framework.SDK.ReceiveNormalIMQQEventArgs e)
        {
            var xmlString = GetXmlString(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(xmlString))
            {
                SendMessage(e.QQ, xmlString, null, false);
                // Cancel is set only after a reply has been sent; messages that do not match are
                // left alone.
                e.Cancel = true;
                return;
            }
        }

        void XMLPlugin_ReceiveClusterIM(object sender, Tallenor.Framework.SDK.ReceiveClusterIMQQEventArgs e)
        {
            var xmlString = GetXmlString(e.ClusterMember.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(xmlString))
            {
                SendClusterMessage(e.Cluster, e.ClusterMember, xmlString, null, true, true);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// The text is returned unchanged only when it starts with string 108 and ends with string
        /// 122, ignoring case; otherwise null is returned, and the handlers skip that.
        /// </summary>
        private string GetXmlString(uint qq, string content, uint receiver = 0)
        {
            if (content.StartsWith(StringTable.GetString(108), StringComparison.InvariantCultureIgnoreCase) && content.EndsWith(StringTable.GetString(122), StringComparison.InvariantCultureIgnoreCase))
            {
                return content;
            }
            return null;
        }
    }
}
