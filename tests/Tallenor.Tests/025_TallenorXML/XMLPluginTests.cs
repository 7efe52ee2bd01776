// Tests of 025_TallenorXML (XMLPlugin): the host runs the plugin (QQTestHost), messages are delivered at the QQ
// stand-in and the echo it received is checked. Both markers are hidden strings (entries 108 and 122): the tests
// use the markers.
using Tallenor.Framework;
using Xunit;

namespace Tallenor.Tests
{
    public class XMLPluginTests
    {
        static readonly string Xml = StringResources.StringTable.GetString(108) + "<msg>hi</msg>" + StringResources.StringTable.GetString(122);

        static QQTestHost Host() => QQTestHost.Start(QQTestHost.Password, "Tallenor.XML.dll");

        [Fact]
        public void GroupXmlMessage_IsSentBackToTheGroup()
        {
            using (var host = Host())
            {
                host.Deliver("group " + QQTestHost.GroupNumber + " " + QQTestHost.MemberQQ + " " + Xml);
                var r = host.Next("group-message");
                Assert.Equal(QQTestHost.GroupNumber, r.Group);
                Assert.EndsWith(" " + Xml, r.Text);
            }
        }

        [Fact]
        public void PrivateXmlMessage_IsSentBackToTheSender()
        {
            using (var host = Host())
            {
                host.Deliver("friend " + QQTestHost.FriendQQ + " " + Xml);
                var r = host.Next("friend-message");
                Assert.Equal(QQTestHost.FriendQQ, r.Target);
                Assert.Equal(Xml, r.Text);
            }
        }

        [Fact]
        public void TextWithoutBothMarkers_IsLeftAlone()
        {
            using (var host = Host())
            {
                foreach (var text in new[] { "<msg>hi</msg>", StringResources.StringTable.GetString(108) + "<msg>", "<msg>" + StringResources.StringTable.GetString(122) })
                    host.Deliver("group " + QQTestHost.GroupNumber + " " + QQTestHost.MemberQQ + " " + text);
                Assert.DoesNotContain(host.Rest(), r => r.Kind == "group-message");
            }
        }
    }
}
