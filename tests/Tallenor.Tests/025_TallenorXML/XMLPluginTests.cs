// Tests of 025_TallenorXML (XMLPlugin): made and started as the host does, messages raised through the
// client's QQClientSDK. Both markers are hidden strings (entries 108 and 122): the tests use the markers.
// Offline, QQClient names the send it was asked for in an exception.
using System;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.XML;
using Xunit;

namespace Tallenor.Tests
{
    public class XMLPluginTests
    {
        static readonly string Xml = StringResources.StringTable.GetString(108) + "<msg>hi</msg>" + StringResources.StringTable.GetString(122);
        readonly QQClient client = new QQClient(10000, "pw");

        public XMLPluginTests()
        {
            var plugin = PluginUtil.CreatePluginInstance(typeof(XMLPlugin).Assembly);
            Assert.IsType<XMLPlugin>(plugin);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        ReceiveClusterIMQQEventArgs Group(string text) => new ReceiveClusterIMQQEventArgs { Cluster = new Cluster { ExternalId = 2500001 }, ClusterMember = new ClusterMember { QQ = 2500002 }, Message = text };

        [Fact]
        public void GroupXmlMessage_IsSentBackToTheGroup()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => client.SDK.OnReceiveClusterIM(client, Group(Xml)));
            Assert.Contains("SendClusterMessage", ex.Message);
        }

        [Fact]
        public void PrivateXmlMessage_IsSentBackToTheSender()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = 2500002, Message = Xml }));
            Assert.Contains("SendMessage", ex.Message);
        }

        [Fact]
        public void TextWithoutBothMarkers_IsLeftAlone()
        {
            foreach (var text in new[] { "<msg>hi</msg>", StringResources.StringTable.GetString(108) + "<msg>", "<msg>" + StringResources.StringTable.GetString(122) })
            {
                var e = Group(text);
                client.SDK.OnReceiveClusterIM(client, e);
                Assert.False(e.Cancel);
            }
        }
    }
}
