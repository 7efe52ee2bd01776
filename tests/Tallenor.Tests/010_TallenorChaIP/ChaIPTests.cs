using System;
// Tests of 010_TallenorChaIP (IP query, ChaIPPlugin): the plugin runs in the host (QQTestHost), messages are
// delivered at the QQ stand-in and the replies it received are checked; the https query page is answered by the
// web stand-in (bin/WebStub, through CONNECT as in a run), whose log holds the asked URLs.
using Xunit;

namespace Tallenor.Tests
{
    public class ChaIPTests
    {
        // a reply waits for the stand-in's first certificate for the host and the first TLS handshake: up to 20 s
        // the plugin running in the host (QQTestHost)
        static QQTestHost Host() => QQTestHost.Start(QQTestHost.Password, "Tallenor.ChaIP.dll");

        // ---- one test a job ----

        [Fact]
        public void ChaIP_InPrivate_QueriesAndRepliesInTheTemplate()
        {
            using (var host = Host())
            using (var web = new WebStandIn())
            {
                host.Deliver("friend 20001 chaip");
                var reply = host.Next("friend-message", 20000);
                Assert.Equal(20001u, reply.Target);
                Assert.Contains("<div>QQ20001 的IP：", reply.Text);
                web.WaitFor("GET https://ipquery.example/query.aspx?q=10001&g=0&k=20001 ");
            }
        }

        [Fact]
        public void ChaIP_InAGroup_RepliesAndQueriesAgainLater()
        {
            using (var host = Host())
            using (var web = new WebStandIn())
            {
                host.Deliver("group 123456 20002 ChaIP");
                Assert.Contains("<div>QQ20002 的IP：", host.Next("group-message", 20000).Text);
                web.WaitFor("GET https://ipquery.example/query.aspx?q=10001&g=123456&k=20002 ");
                Assert.Contains("<div>QQ20002 的IP：", host.Next("group-message", 20000)?.Text);
                web.WaitFor("GET https://ipquery.example/query.aspx?q=%0A%3Cdiv%3EQQ20002");
            }
        }

        [Fact]
        public void IpCommand_RepliesWithTheRawAnswerForTheAddress_OtherTextIsNotAnswered()
        {
            using (var host = Host())
            using (var web = new WebStandIn())
            {
                host.Deliver("friend 20003 w2x7IP D1.2.3.4");
                Assert.StartsWith("1.2.3.4 的归属地：", host.Next("friend-message", 20000).Text);
                web.WaitFor("GET https://ipquery.example/query.aspx?q=1.2.3.4 ");
                host.Deliver("friend 20004 你好");
                Assert.Null(host.Next("friend-message", 1000));
            }
        }
    }
}
