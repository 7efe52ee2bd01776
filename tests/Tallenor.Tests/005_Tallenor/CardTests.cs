// Tests of 005_Tallenor (CardPlugin, card-code shop): made and started as the host does, messages raised through the
// client's QQClientSDK; the sale is read from the QQPay store and the settings file, the mail from a minimal SMTP
// listener on the loopback. Purchases run in the host at the QQ stand-in (QQTestHost), which receives the replies;
// the rules on a client without a server, whose texts are read at its OutputReplace (and stopped there).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Tallenor.Card;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    public class CardTests : IDisposable
    {
        const uint Group = 5000100;
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(CardConfig).ToString()));
        readonly uint qq = 500000000 + (uint)(DateTime.Now.Ticks / 10000 % 100000000);
        readonly QQClient client = new QQClient(50000, "pw");
        readonly List<string> sent = new List<string>();
        Plugin plugin;

        public CardTests()
        {
            File.Delete(SettingsFile);
            client.SDK.OutputReplace += (s, e) => { sent.Add(e.Type + ":" + e.ExternalId + ":" + e.QQ + ":" + e.Message); e.Cancel = true; };
        }

        public void Dispose()
        {
            plugin?.Stop();
            File.Delete(SettingsFile);
        }

        static void Save(string stock, bool mail = false)
        {
            var c = PluginConfig.Init<CardConfig>("");
            c.Mail = mail;
            if (stock != null) c.Card = stock;
            c.Save();
        }

        void Start(string stock = null)
        {
            Save(stock);
            plugin = PluginUtil.CreatePluginInstance(typeof(CardPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        string InGroup(string text) => QQTestHost.Logged(plugin, () => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = Group },
            ClusterMember = new ClusterMember { QQ = qq },
            Message = text
        }));

        string Private(string text) => QQTestHost.Logged(plugin, () => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = qq, Message = text }));

        static string Stock() => PluginConfig.Init<CardConfig>("").Card.Trim();
        decimal Balance(uint q = 0) => TallenorDb.GetQQPay(q == 0 ? qq : q).Money;

        [Fact]
        public void GroupPurchase_ChargesRemovesTheItemSendsTheCodePrivatelyAndMailsIt()
        {
            using (var mail = new TestMail("shop@example.com"))
            {
                var before = Balance(QQTestHost.MemberQQ);
                Save("VIP----2----code-1\r\n会员----3----code-2", mail: true);
                TallenorDb.UpdateQQPay(QQTestHost.MemberQQ, 2);
                using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Card.dll"))
                {
                    host.Deliver("group " + QQTestHost.GroupNumber + " " + QQTestHost.MemberQQ + " VIP");
                    Assert.Contains("RCPT TO:<" + QQTestHost.MemberQQ + "@qq.com>", mail.Receive());
                    Assert.Equal("code-1", host.Next("temp-message")?.Text);
                    Assert.EndsWith(" 你提取的卡密已发送至你的本插件QQ上", host.Next("group-message")?.Text);
                }
                Assert.Equal(before, Balance(QQTestHost.MemberQQ));
                Assert.Equal("会员----3----code-2", Stock());
            }
        }

        [Fact]
        public void PrivatePurchase_RepliesTheWholeCodeOfTheDefaultStock()
        {
            var before = Balance(QQTestHost.FriendQQ);
            TallenorDb.UpdateQQPay(QQTestHost.FriendQQ, 1);
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Card.dll"))
            {
                host.Deliver("friend " + QQTestHost.FriendQQ + " 邀请码");
                Assert.Contains("\n", host.Next("friend-message")?.Text);
            }
            Assert.Equal(before, Balance(QQTestHost.FriendQQ));
            // The [换行] inside the code is a line break of the code, not the end of the entry: nothing is left behind.
            Assert.Equal("", Stock());
        }

        [Fact]
        public void ShortBalanceIsRepliedAndOtherTextLeft()
        {
            TallenorDb.UpdateQQPay(qq, 1);
            Start("VIP----2----code-1");
            Assert.Null(InGroup("VIP"));
            Assert.Equal(new[] { "1:" + Group + ":" + qq + ":@" + qq + " 提取卡密失败，你的余额不足2" }, sent);
            Assert.Equal(1, Balance());
            Assert.Equal("VIP----2----code-1", Stock());
            Assert.Null(InGroup("VI"));
            Assert.Null(Private("VIP----"));
        }

        [Fact]
        public void ShowForm_OpensTheSettingsFormAndTheStockStillSells()
        {
            TallenorDb.UpdateQQPay(qq, 9);
            Start("A----1----x\r\nB----1----y");
            Form shown = null;
            var t = new Timer { Interval = 300 };
            t.Tick += (s, e) => { t.Stop(); shown = Application.OpenForms.Cast<Form>().LastOrDefault(); shown?.Close(); };
            t.Start();
            Assert.True(plugin.ShowForm());
            Assert.Equal("FormConfig", shown?.GetType().Name);
            Private("A");
            Private("B");
            Assert.Equal(7, Balance());
        }
    }
}
