// Tests of 006_TallenorBianmin (convenience services, BianminPlugin): the host runs the plugin (QQTestHost), group
// messages are delivered at the QQ stand-in and the replies it received are checked, with the settings file and the
// Extcredits table; the web services, https ones too, are answered by the web stand-in (bin/WebStub, the proxy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Tallenor.Bianmin;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;
using FormMain = Tallenor.Bianmin.FormMain;

namespace Tallenor.Tests
{
    // the web stand-in (bin/WebStub), one for the class: the proxy while the class runs (LocalWebAnswer sets its own)
    [Collection("LocalWebAnswer")]
    public class BianminTests : IClassFixture<WebStandIn>
    {
        readonly WebStandIn web;
        const uint gid = QQTestHost.GroupNumber, admin = QQTestHost.AdminQQ, member = QQTestHost.MemberQQ;

        public BianminTests(WebStandIn web)
        {
            this.web = web;
            // What a user sets: the host's credit types, and the plugin's reply template through its settings file.
            TallenorConfig.Me.ExtcreditsType = new List<string> { "经验", "金钱", "威望" };
            var saved = PluginConfig.Init<BianminConfig>("");
            saved.Reply = "[msg]";
            saved.FeeExtcredits = 1;
            saved.FeeExtcreditsType = 1;
            saved.FunString = new Dictionary<string, string>();
            saved.ClusterConfigs.Clear();
            saved.Save();
        }

        static QQTestHost Host() => QQTestHost.Start(QQTestHost.Password, "Tallenor.Bianmin.dll");

        // a group message delivered at the QQ stand-in; the reply the bot sent there, or null
        static string Say(QQTestHost host, uint from, string text) => host.Deliver("group " + gid + " " + from + " " + text) == null ? null : host.Next("group-message")?.Text;

        List<string> Enabled() => PluginConfig.Init<BianminConfig>("").ClusterConfigs.FirstOrDefault(c => c.ExternalId == gid)?.functions;
        long Points(uint who) => TallenorDb.GetExtcredits(gid, who).Get(1);
        void SetPoints(uint who, long points) => TallenorDb.UpdateExtcredits(gid, who, 1, points - Points(who));

        static string Run(BaseConfig c, string message)
        {
            Assert.True(c.IsMatch(message), message);
            return c.Process(message);
        }

        // ---- one test a job ----

        [Fact]
        public void AdminCommands_EnableListSwitchAndCloseTheGroupsServices()
        {
            using (var host = Host())
            {
                Assert.Contains("已启用功能:", Say(host, QQTestHost.OwnerQQ, ".启用功能"));
                Assert.Contains("md5计算器", Enabled());
                Assert.Contains("身份证查询", Enabled());
                Assert.EndsWith("md5计算器已关闭。", Say(host, admin, ".关闭 md5计算器"));
                Assert.DoesNotContain("md5计算器", Enabled());
                Assert.EndsWith("md5计算器已启用。", Say(host, admin, ".启用 md5计算器"));
                Assert.Contains("md5计算器", Say(host, admin, ".功能列表"));
                Assert.EndsWith("已关闭功能。", Say(host, admin, ".关闭功能"));
                Assert.Null(Enabled());
            }
        }

        [Fact]
        public void LocalService_InAnEnabledGroup_IsChargedAndReplied()
        {
            using (var host = Host())
            {
                Say(host, admin, ".启用功能");
                SetPoints(member, 3);
                Assert.Contains("900150983CD24FB0D6963F7D28E17F72", Say(host, member, "md5 abc"));
                Assert.Equal(2, Points(member));
            }
        }

        // Each service from a group message at the QQ stand-in to the reply there; web pages come from the web stand-in,
        // which logs each request ("asked"). Local ones ask nothing.
        [Theory]
        [InlineData("sha1 abc", "A9 99 3E 36", null)]
        [InlineData("b64a abc", "YWJj", null)]
        [InlineData("b64d YWJj", "解码结果：\nabc", null)]
        [InlineData("计算 1+2*3", "7", null)]
        [InlineData("人品 张三", "100点", null)]
        [InlineData("运势 23", "运势签：23", null)]
        [InlineData("运势 -23", "运势签：77", null)]
        [InlineData("现在几点了", "当前时间是", null)]
        [InlineData("thunder magnet:?xt=1", "thunder://bWFnbmV0Oj94dD0x", null)]
        [InlineData("NR abc", "qr.liantu.com/api.php?text=abc", null)]
        [InlineData("ip 1.2.3.4", "本站数据：", "www.ip138.com/ips138.asp?ip=1.2.3.4&action=2")]
        [InlineData("手机 13737512345", "1373751\n归属地：", "www.ip138.com/sj/?sj=1373751&action=guishu")]
        [InlineData("历史上的今天", "年[M]月[D]日，历史事件1\n", "www.lssdjt.com/lsjr/bydlsjr/[M]/[D].html")]
        [InlineData("身份证 110101199003070000", "性别:女 生日:1990年03月07日", "www.ip138.com/sfz/?action=idcard&idcard=110101199003070000")]
        [InlineData("彩票 双色球", "双色球开奖啦", "api.k780.com/?app=lottery.record")]
        [InlineData("icp www.example.com", "example.com\nexample网络科技有限公司", "137.tm/api/api.php?icp=example.com")]
        [InlineData("电影 hello en-zh", "hello（en→zh）", "fy.ff2g.cn/api/lan.php?q=hello&from=en&to=zh")]
        [InlineData("xingzuo 双鱼座", "双鱼座今日", "api.jisuapi.com/astro/fortune")]
        [InlineData("诗词", "\n", "www.zhaoshici.com/shici?id=")]
        [InlineData("stock sh600000", "股票600000(600000)", "qt.gtimg.cn/q=sh600000")]
        [InlineData("music 蓝莲花", "_hd.mp3", "www.lizhi.fm/audioapi/s/0/1/50/0/")]
        [InlineData("软件 记事本", "记事本 1.0</a>", "pc.zol.com.cn/ajax/newtao/search?")]
        [InlineData("天气 北京", "<b>北京:</b>", "api.pc.zol.com.cn/Forecast/city_details/?city_name=%E5%8C%97%E4%BA%AC")]
        [InlineData("qq号12345", "QQ号码12345的旗帜：", "life.tenpay.com/qq_flag/api/query_qq_flag.php?callback=&qq=12345")]
        [InlineData("gn12345", "QQ号码12345已开通：", "life.tenpay.com/gn/api/query_qq_gn.php?callback=0&qq=12345")]
        [InlineData("话题 5", "第5号topic：话题内容", "www.qq.com/cgi-shike/get_topic_by_id.php?id=5")]
        [InlineData("话题例文 5", "第5号example：", "coa.qq.com/cgi-shike/get_example_by_id.php?id=5")]
        [InlineData("话题辩论 5", "第5号辩题应该", "coa.qq.com/cgi-shike/get_debate_by_id.php?id=5")]
        [InlineData("话题故事 5", "第5号story：", "coa.qq.com/cgi-shike/get_story_by_id.php?id=5")]
        [InlineData("话题问答 5", "第5号qa_template：", "qa.news.qq.com/cgi-shike/get_qa_template_by_id.php?id=5")]
        [InlineData("jj 000001", "%\n昨日净值：", "fundgz.1234567.com.cn/js/000001.js")]
        [InlineData("fy hello", "hello（→zh）", "api.fanyi.baidu.com/api/trans/vip/translate?q=hello")]
        [InlineData("#车牌号 京A12345", "车牌号码:京A12345", "m.cp.show.360.cn/cp.php")]
        [InlineData("DWZ http://bot.example/qrcode/1.png", "http://t.cn/", "api.t.sina.com.cn/short_url/shorten.json")]
        public void Service_FromTheHost_RepliesInTheGroup(string message, string expected, string asked)
        {
            string Today(string text) => text?.Replace("[M]", DateTime.Now.Month.ToString()).Replace("[D]", DateTime.Now.Day.ToString());
            using (var host = Host())
            {
                Say(host, admin, ".启用功能");
                SetPoints(member, 3);
                Assert.Contains(Today(expected), Say(host, member, message)?.Replace("\r\n", "\n"));
                if (asked != null)
                    web.WaitFor(" http://" + Today(asked));
            }
        }

        // The https services, answered by the web stand-in through CONNECT as in a run.
        [Theory]
        [InlineData("baike 长城", "长城是一个词条。", "GET https://baike.baidu.com/item/%E9%95%BF%E5%9F%8E ")]
        [InlineData("kd debangwuliu 1150060889950", "coe", "GET https://www.kuaidi100.com/autonumber/auto?num=1150060889950&")]
        [InlineData("lrc 蓝莲花", "[ti:蓝莲花][00:01.00]蓝莲花 第一句", "GET https://www.qqmymusic.com/qqlrc.php?key=%E8%93%9D%E8%8E%B2%E8%8A%B1 ")]
        public void HttpsService_FromTheHost_RepliesWithTheStandInsPage(string message, string expected, string asked)
        {
            using (var host = Host())
            {
                Say(host, admin, ".启用功能");
                SetPoints(member, 3);
                Assert.Contains(expected, Say(host, member, message));
                web.WaitFor(asked);
            }
        }

        [Fact]
        public void Settings_FormSavesFeeAndAGridEdit()
        {
            using (var host = Host())
            using (var form = new FormMain((BianminPlugin)host.Plugins[0]))
            {
                form.Show();
                T Field<T>(string name) => (T)typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                void Call(string name, object args) => typeof(FormMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { form, args });
                Field<NumericUpDown>("numericUpDownFee").Value = 7;
                Call("buttonSave_Click", EventArgs.Empty);
                Assert.Equal(7, PluginConfig.Init<BianminConfig>("").FeeExtcredits);
                var grid = Field<DataGridView>("dataGridViewNC");
                var row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "话题");
                row.Cells[0].Value = false;
                Call("dataGridViewNC_CellEndEdit", new DataGridViewCellEventArgs(0, row.Index));
                Assert.Contains("\"Status\":false", PluginConfig.Init<BianminConfig>("").FunString["话题"]);
            }
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void NonAdmins_CannotSwitch_NothingAnswersInAGroupNotEnabled_TooFewPointsIsNotCharged()
        {
            using (var host = Host())
            {
                host.Deliver("group " + gid + " " + member + " .启用功能");
                host.Deliver("group " + gid + " " + member + " md5 abc");
                Assert.Null(host.Next("group-message", 1000));
                Assert.Null(Enabled());
                Say(host, admin, ".启用功能");
                SetPoints(member, 0);
                Assert.Contains("余额不足，本次操作需要金钱1", Say(host, member, "md5 abc"));
                Assert.Equal(0, Points(member));
            }
        }

        [Fact]
        public void EveryDefaultCommandIsARegexAndEveryNameIsDistinct()
        {
            var config = new BianminConfig();
            config.IniFun();
            config.functions.ForEach(c => Regex.IsMatch("x", c.Command));
            Assert.Equal(config.functions.Count, config.functions.Select(c => c.Name).Distinct().Count());
            config.SaveFun();
        }

        [Fact]
        public void Express_UnknownCarrier_AsksNothing()
        {
            using (var web = new LocalWebAnswer(u => ""))
            {
                Assert.Equal("物流公司不明确", Run(new kuaidiConfig(), "kd ems 1150060889950"));
                Assert.Empty(web.Urls);
            }
        }
    }
}
