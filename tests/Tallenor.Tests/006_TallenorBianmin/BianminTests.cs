// Tests of 006_TallenorBianmin (convenience services, BianminPlugin): the host runs the plugin (QQTestHost), group
// messages are delivered at the QQ stand-in and the replies it received are checked, with the settings file and the
// Extcredits table; the service texts are read from each service's Process, with web pages answered by
// LocalWebAnswer (a loopback proxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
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
    [Collection("LocalWebAnswer")]
    public class BianminTests
    {
        const uint gid = QQTestHost.GroupNumber, admin = QQTestHost.AdminQQ, member = QQTestHost.MemberQQ;

        public BianminTests()
        {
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
                Assert.Contains("已启用功能:", Say(host, admin, ".启用功能"));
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

        [Fact]
        public void WebService_InAnEnabledGroup_AsksThePageAndIsCharged()
        {
            using (var host = Host())
            using (var web = new LocalWebAnswer(u => "<ul class=\"ul1\"><li>本站数据：北京</li></ul>"))
            {
                Say(host, admin, ".启用功能");
                SetPoints(member, 3);
                Assert.Contains("本站数据：北京", Say(host, member, "ip 1.2.3.4"));
                Assert.Contains(web.Urls, u => u.StartsWith("http://www.ip138.com/ips138.asp?ip=1.2.3.4"));
                Assert.Equal(2, Points(member));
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

        [Theory]
        [InlineData(typeof(Md5Config), "md5 abc", "900150983CD24FB0D6963F7D28E17F72")]
        [InlineData(typeof(sha1Config), "sha1 abc", "A9 99 3E 36")]
        [InlineData(typeof(base64encodeConfig), "b64a abc", "YWJj")]
        [InlineData(typeof(base64decodeConfig), "b64d YWJj", "解码结果：\r\nabc")]
        [InlineData(typeof(JisuanConfig), "计算 1+2*3", "7")]
        [InlineData(typeof(RenpinConfig), "人品 张三", "100点")]
        [InlineData(typeof(YuceConfig), "运势 23", "运势签：23")]
        [InlineData(typeof(TimeConfig), "现在几点了", "当前时间是")]
        [InlineData(typeof(xiazaidizhiConfig), "thunder magnet:?xt=1", "thunder://bWFnbmV0Oj94dD0x")]
        [InlineData(typeof(erweimaConfig), "NR abc", "qr.liantu.com/api.php?text=abc")]
        public void LocalServices_ReadTheirInput(Type type, string message, string expected)
        {
            Assert.Contains(expected, Run((BaseConfig)Activator.CreateInstance(type), message));
        }

        [Theory]
        [InlineData(typeof(IPConfig), "ip 1.2.3.4", "<ul class=\"ul1\"><li>本站数据：北京</li></ul>", "本站数据：北京")]
        [InlineData(typeof(QQ3Config), "话题 5", "<summary><p>话题内容</p></summary>", "话题内容")]
        [InlineData(typeof(HistoryConfig), "历史上的今天", "<div class=\"v_news_content\"><p>1990年事件</p></div>", "1990年事件")]
        [InlineData(typeof(MobileConfig), "手机 13737512345", "<div class=\"part1\">北京 移动<table class=\"etable\">", "北京 移动")]
        [InlineData(typeof(IdcardConfig), "身份证 110101199003070000", "</td></tr></table>性别:男 生日:1990<div align=\"right\">地理查询 by", "性别:男 生日:1990")]
        [InlineData(typeof(xingzuoConfig), "xingzuo 双鱼座", "[{\"astro\":\"双鱼座\",\"day\":\"好\",\"fortune\":[{\"type\":\"爱情\",\"content\":\"甜\"}]}]", "爱情:甜")]
        [InlineData(typeof(fanyiConfig), "fy hello", "{\"from\":\"en\",\"to\":\"zh\",\"trans_result\":[{\"src\":\"hello\",\"dst\":\"你好\"}]}", "你好")]
        [InlineData(typeof(jjConfig), "jj 000001", "jsonpgz({\"fundcode\":\"000001\",\"name\":\"华夏成长\",\"gsz\":\"1.1\"});", "基金名称：华夏成长")]
        [InlineData(typeof(CaipiaoConfig), "彩票 双色球", "<xml><result><row><cpname>双色球</cpname><expect>1</expect><creward>60</creward><result1>1</result1><result2>2</result2><result3>3</result3><result4>4</result4><result5>5</result5><resbonus>9</resbonus><time>t</time></row></result></xml>", "双色球开奖啦")]
        [InlineData(typeof(icpConfig), "icp www.example.com", "{\"dm\":\"example.com\",\"name\":\"某公司\"}", "某公司")]
        [InlineData(typeof(QQ1Config), "qq号12345", "f('旗帜')", "旗帜")]
        [InlineData(typeof(musicConfig), "music 蓝莲花", "<r><a><s>http://s/x/y.mp3</s><p>z.mp3</p></a></r>", "http://s/x/z.mp3")]
        [InlineData(typeof(softConfig), "软件 记事本", "var searchResultAndChannel = {'value':{\"data\":{\"softList\":{\"list\":[{\"soft_name\":\"记事本\",\"file_size\":1.5}]}}}}\ndefine(", "记事本</a>")]
        public void WebServices_ParseThePageTheyAsk(Type type, string message, string page, string expected)
        {
            using (new LocalWebAnswer(u => page))
            {
                var reply = Run((BaseConfig)Activator.CreateInstance(type), message);
                Assert.Contains(expected, reply);
                Assert.DoesNotContain("class=", reply);
                Assert.DoesNotContain("table>", reply);
            }
        }

        [Fact]
        public void Stock_ReadsTheTildeFeedItAsks()
        {
            var fields = Enumerable.Range(0, 48).Select(i => "f" + i).ToArray();
            fields[0] = "v_sh600000=\"1";
            fields[1] = "浦发银行";
            using (var web = new LocalWebAnswer(u => string.Join("~", fields)))
            {
                Assert.Contains("浦发银行(f2)", Run(new StockConfig(), "stock sh600000"));
                Assert.Contains(web.Urls, u => u.EndsWith("sh600000"));
            }
        }

        [Fact]
        public void Weather_ReadsAGzippedAnswer()
        {
            var json = "{\"desc\":\"OK\",\"data\":{\"city\":\"北京\",\"wendu\":\"20\",\"forecast\":[{\"date\":\"1日\",\"type\":\"晴\"}]}}";
            var zipped = new MemoryStream();
            using (var z = new GZipStream(zipped, CompressionMode.Compress, true)) { var b = Encoding.UTF8.GetBytes(json); z.Write(b, 0, b.Length); }
            using (var web = new LocalWebAnswer(u => zipped.ToArray()))
            {
                Assert.Contains("<b>北京:</b>20℃", Run(new weatherConfig(), "天气 北京"));
                Assert.Contains(web.Urls, u => u.ToLower().Contains("city_name=%e5%8c%97%e4%ba%ac"));
            }
        }

        [Fact]
        public void TranslationAndExpress_AskWithTheirInput()
        {
            using (var web = new LocalWebAnswer(u => ""))
            {
                Run(new ctsConfig(), "电影 hello");
                Assert.Contains(web.Urls, u => u.Contains("q=hello&from=zh&to=en"));
                Assert.Equal("物流公司不明确", Run(new kuaidiConfig(), "kd ems 1150060889950"));
                Run(new kuaidiConfig(), "kd debangwuliu 1150060889950");
                Assert.Contains(web.Urls, u => u.StartsWith("https://www.kuaidi100.com/autonumber/auto?num=1150060889950"));
            }
        }
    }
}
