using System;
using System.Linq;
// Tests of 010_TallenorChaIP (IP query, ChaIPPlugin): the plugin runs in the host (QQTestHost), messages are
// delivered at the QQ stand-in and the replies it received are checked; the query host is answered by
// LocalWebAnswer (a loopback proxy, https through CONNECT), and the asked URLs are checked.
using System.Threading;
using Xunit;

namespace Tallenor.Tests
{
    [Collection("LocalWebAnswer")]
    public class ChaIPTests
    {
        const string Page = "<div class=\"conWrapper\"><div>IP 1.2.3.4 北京</div></div><!-- End Left part -->";

        // the plugin running in the host (QQTestHost), the query host answered with the page
        static QQTestHost Host() => QQTestHost.Start(QQTestHost.Password, "Tallenor.ChaIP.dll");

        // ---- one test a job ----

        [Fact]
        public void ChaIP_InPrivate_QueriesAndRepliesInTheTemplate()
        {
            using (var host = Host())
            using (var web = new LocalWebAnswer(u => Page))
            {
                host.Deliver("friend 20001 chaip");
                var reply = host.Next("friend-message");
                Assert.Equal(20001u, reply.Target);
                Assert.Contains("<div>IP 1.2.3.4 北京</div>", reply.Text);
                Assert.Contains("https://ipquery.example/query.aspx?q=10001&g=0&k=20001", web.Urls);
            }
        }

        [Fact]
        public void ChaIP_InAGroup_RepliesAndQueriesAgainLater()
        {
            using (var host = Host())
            using (var web = new LocalWebAnswer(u => Page))
            {
                host.Deliver("group 123456 20002 ChaIP");
                Assert.Contains("<div>IP 1.2.3.4 北京</div>", host.Next("group-message").Text);
                Assert.Contains("https://ipquery.example/query.aspx?q=10001&g=123456&k=20002", web.Urls);
                Func<string, bool> again = u => u.StartsWith("https://ipquery.example/query.aspx?q=%3Cdiv%3EIP");
                for (int i = 0; i < 40 && !web.Urls.ToArray().Any(again); i++) Thread.Sleep(500);
                Assert.Contains(web.Urls, u => again(u));
            }
        }

        [Fact]
        public void IpCommand_RepliesWithTheRawAnswerForTheAddress_OtherTextIsNotAnswered()
        {
            using (var host = Host())
            using (var web = new LocalWebAnswer(u => "raw"))
            {
                host.Deliver("friend 20003 w2x7IP D1.2.3.4");
                Assert.Equal("raw", host.Next("friend-message").Text);
                Assert.Contains("https://ipquery.example/query.aspx?q=1.2.3.4", web.Urls);
                host.Deliver("friend 20004 你好");
                Assert.Null(host.Next("friend-message", 1000));
            }
        }
    }
}
