/*
 * Stand-in routes for 006_TallenorBianmin, each in the format its service's code parses, built from the request:
 * weather api.pc.zol.com.cn/Forecast/city_details/?city_name (gzip JSON {desc, data{city, wendu, ganmao, forecast[], yesterday}});
 * ip138 ips138.asp?ip (<ul class="ul1">), sj/?sj (<div class="part1">…<table class="etable">), sfz/?idcard (…</td></tr></table>
 * 性别 生日 <div align="right">地理查询 by); lssdjt.com/lsjr/bydlsjr/{M}/{D}.html (<div class="v_news_content">);
 * api.k780.com/?app=lottery.record (XML rows); 137.tm/api/api.php?icp (JSON); fy.ff2g.cn/api/lan.php?q&from&to (GB2312 text);
 * api.jisuapi.com/astro/fortune ([{astro, day, fortune[{type, content}]}]); zhaoshici.com home page and its poem page;
 * qt.gtimg.cn/q={code} ("~" fields); lizhi.fm/audioapi/s/0/1/50/0/{key}/0/ (XML); pc.zol.com.cn/ajax/newtao/search?kw;
 * life.tenpay.com flag and features ('…' in a callback); the five cgi-shike topic pages (<summary>);
 * fundgz.1234567.com.cn/js/{code}.js (jsonpgz(…)); api.fanyi.baidu.com translate (trans_result); m.cp.show.360.cn/cp.php (POST);
 * and over https: www.kuaidi100.com/autonumber/auto?num ([{comCode, noCount, lengthPre, cName, num}]), baike.baidu.com/search/word?word
 * (<a target="_blank" title=… href="item/{word}">) and item/{word} (<div class="lemma-summary" …>), www.qqmymusic.com/qqlrc.php?key
 * (<textarea name="lrc" …>, one line: the parser reads no line break).
 * Inputs that sit in the path (stock and fund codes, song names) are read from the path below the route.
 * The stand-in translates nothing: it answers the text with the languages asked.
 */
using System;
using System.Linq;
using System.Text;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Bianmin()
        {
            Add("api.pc.zol.com.cn/Forecast/city_details/", r =>
            {
                var city = r.Query["city_name"];
                if (string.IsNullOrWhiteSpace(city))
                    return Json(new { desc = "invilad-citykey" });
                var random = new Random(Seed(city));
                var types = new[] { "晴", "多云", "阴", "小雨", "阵雨" };
                var winds = new[] { "北风", "南风", "东风", "西风" };
                var days = Enumerable.Range(-1, 6).Select(i =>
                {
                    var low = random.Next(-5, 20);
                    return new { date = DateTime.Today.AddDays(i).ToString("d日dddd", new System.Globalization.CultureInfo("zh-CN")), type = types[random.Next(types.Length)], low = "低温 " + low + "℃", high = "高温 " + (low + random.Next(3, 12)) + "℃", wind = winds[random.Next(winds.Length)], force = random.Next(1, 5) + "级" };
                }).ToArray();
                return Json(new
                {
                    desc = "OK",
                    data = new
                    {
                        city,
                        wendu = random.Next(-5, 30).ToString(),
                        ganmao = "各项气象条件适宜，发生感冒机率较低",
                        forecast = days.Skip(1).Select(d => new { d.date, d.type, d.low, d.high, fengxiang = d.wind, fengli = d.force }).ToArray(),
                        yesterday = new { days[0].date, days[0].type, days[0].low, days[0].high, fx = days[0].wind, fl = days[0].force },
                    },
                });
            });

            var provinces = new[] { "北京市", "上海市", "广东省广州市", "浙江省杭州市", "四川省成都市" };
            string Pick(string[] list, string key) => list[Seed(key) % list.Length];
            Add("www.ip138.com/ips138.asp", r => "<h1>您查询的IP：" + r.Query["ip"] + "</h1><ul class=\"ul1\"><li>本站数据：" + Pick(provinces, r.Query["ip"]) + " " + Pick(new[] { "电信", "联通", "移动" }, r.Query["ip"] + "isp") + "</li></ul>");
            Add("www.ip138.com/sj/", r => "<div class=\"part1\"><p>手机 :" + r.Query["sj"] + "</p><p>归属地：" + Pick(provinces, r.Query["sj"]) + "</p><p>卡号类型：" + Pick(new[] { "移动全球通卡", "联通GSM卡", "电信天翼卡" }, r.Query["sj"]) + "</p><p>邮编：" + (100000 + Seed(r.Query["sj"]) % 800000) + "</p></div><table class=\"etable\">");
            Add("www.ip138.com/sfz/", r =>
            {
                var id = r.Query["idcard"] ?? "";
                if (id.Length != 18)
                    return "<p>身份证号码有误</p>";
                return "<table><tr><td>查询结果</td></tr></table><p>性别:" + ((id[16] - '0') % 2 == 1 ? "男" : "女") + " 生日:" + id.Substring(6, 4) + "年" + id.Substring(10, 2) + "月" + id.Substring(12, 2) + "日 发证地:" + Pick(provinces, id.Substring(0, 6)) + "</p><div align=\"right\">地理查询 by ip138";
            });
            for (int month = 1; month <= 12; month++)
                for (int day = 1; day <= DateTime.DaysInMonth(2000, month); day++)
                {
                    var date = month + "月" + day + "日";
                    Add("www.lssdjt.com/lsjr/bydlsjr/" + month + "/" + day + ".html", r =>
                    {
                        var year = new Random(Seed(date)).Next(1900, 1960);
                        return "<div class=\"v_news_content\">" + string.Join("\n", Enumerable.Range(0, 3).Select(i => "<p>" + (year + i * 20) + "年" + date + "，历史事件" + (i + 1) + "</p>")) + "</div>";
                    });
                }

            Add("api.k780.com/", r =>
            {
                if (r.Query["app"] != "lottery.record")
                    return "<xml><success>0</success><msg>app error</msg></xml>";
                var rows = new[] { "双色球", "大乐透", "七乐彩", "福彩3D" }.Select(name =>
                {
                    var random = new Random(Seed(name + DateTime.Today.ToString("yyyyMMdd")));
                    return "<row><cpname>" + name + "</cpname><expect>" + DateTime.Today.ToString("yyyy") + random.Next(1, 150).ToString("000") + "</expect><creward>60天</creward>"
                        + string.Concat(Enumerable.Range(1, 5).Select(i => "<result" + i + ">" + random.Next(1, 34).ToString("00") + "</result" + i + ">"))
                        + "<resbonus>" + random.Next(100000000, 999999999) + "</resbonus><time>" + DateTime.Today.ToString("yyyy-MM-dd") + " 21:15</time></row>";
                });
                return "<xml><success>1</success><result>" + string.Concat(rows) + "</result></xml>";
            });
            Add("137.tm/api/api.php", r =>
            {
                var domain = r.Query["icp"] ?? "";
                if (!domain.Contains("."))
                    return Json(new { dm = domain, st = "2", msg = "域名有误" });
                return Json(new { dm = domain, st = "1", msg = "查询成功", icpnum = "京ICP备" + (Seed(domain) % 90000000 + 10000000) + "号", name = domain.Split('.')[0] + "网络科技有限公司", pass_date = "2015-06-01", url = domain, type = "企业", fuze = "www." + domain, corp = "企业" });
            });
            Files["fy.ff2g.cn/api/lan.php"] = r => Encoding.GetEncoding("GB2312").GetBytes("<p>" + r.Query["q"] + "（" + r.Query["from"] + "→" + r.Query["to"] + "）</p>");
            Add("api.jisuapi.com/astro/fortune", r =>
            {
                if (string.IsNullOrEmpty(r.Query["appkey"]))
                    return Json(new { status = 101, msg = "APPKEY为空" });
                var day = DateTime.Today.ToString("yyyy-MM-dd");
                var words = new[] { "平稳", "顺利", "小有波折", "大吉" };
                return Json(new[] { "白羊座", "金牛座", "双子座", "巨蟹座", "狮子座", "处女座", "天秤座", "天蝎座", "射手座", "摩羯座", "水瓶座", "双鱼座" }.Select(astro => new
                {
                    astro,
                    day = "今日" + Pick(words, astro + day),
                    updatetime = day,
                    fortune = new[] { "爱情", "财运", "事业" }.Select(type => new { type, content = Pick(words, astro + type + day) }).ToArray(),
                }).ToArray());
            });

            var poems = new[] { new[] { "静夜思", "床前明月光，<br/>疑是地上霜。<br/>举头望明月，<br/>低头思故乡。" }, new[] { "春晓", "春眠不觉晓，<br/>处处闻啼鸟。<br/>夜来风雨声，<br/>花落知多少。" } };
            Add("www.zhaoshici.com/", r => "<a href=\"http://www.zhaoshici.com/shici?id=" + DateTime.Today.Day % poems.Length + "\" title=\"今日诗词\"><img src=\"/img/1.jpg\" /></a>");
            Add("www.zhaoshici.com/shici", r =>
            {
                int id;
                if (!int.TryParse(r.Query["id"], out id) || id < 0 || id >= poems.Length)
                    return "<p>没有这首诗</p>";
                return "<font size=\"4\">" + poems[id][0] + "</font><br/>" + poems[id][1] + "<br/><a>上一篇</a>";
            });

            Add("qt.gtimg.cn/", r =>
            {
                var code = r.Path.Substring(r.Path.IndexOf('=') + 1);
                var random = new Random(Seed(code + DateTime.Today.ToString("yyyyMMdd")));
                var f = Enumerable.Range(0, 50).Select(i => (random.Next(100, 5000) / 100.0).ToString("0.00")).ToArray();
                f[0] = "v_" + code + "=\"1";
                f[1] = "股票" + code.Substring(2);
                f[2] = code.Substring(2);
                f[39] = Pick(new[] { "银行", "酿酒", "房地产" }, code);
                return string.Join("~", f) + "\";";
            });
            Add("www.lizhi.fm/audioapi/s/0/1/50/0/", r =>
            {
                var song = r.Path.Split('/')[7];
                return "<r><a><s>http://cdn5.lizhi.fm/audio/" + DateTime.Today.ToString("yyyy/MM/dd") + "/x.mp3</s><p>" + Seed(song) + "_hd.mp3</p><n>" + song + "</n></a></r>";
            });
            Add("pc.zol.com.cn/ajax/newtao/search", r =>
            {
                var kw = r.Query["kw"] ?? "";
                var list = Enumerable.Range(1, 2).Select(i => new { logo48 = "http://icon.zol.com.cn/" + Seed(kw + i) + ".png", soft_name = kw + " " + i + ".0", point = (Seed(kw + i) % 5 + 1).ToString(), soft_desc_short = "与" + kw + "有关的软件", file_size = (Seed(kw + i) % 500) / 10f, update_time = DateTime.Today.ToString("yyyy-MM-dd"), url = "http://xiazai.zol.com.cn/detail/" + Seed(kw + i) % 1000 + ".shtml" });
                return "var searchResultAndChannel = {'value':" + Json(new { data = new { softList = new { list } } }) + "}\ndefine(function(){});";
            });

            Add("life.tenpay.com/qq_flag/api/query_qq_flag.php", r => r.Query["callback"] + "('<p>QQ号码" + r.Query["qq"] + "的旗帜：" + Pick(new[] { "红旗", "蓝旗", "黄旗" }, r.Query["qq"]) + "</p>');");
            Add("life.tenpay.com/gn/api/query_qq_gn.php", r => "callback" + r.Query["callback"] + "('<p>QQ号码" + r.Query["qq"] + "已开通：" + Pick(new[] { "QQ会员", "QQ空间黄钻", "QQ音乐绿钻" }, r.Query["qq"]) + "</p>');");
            foreach (var page in new[] { "www.qq.com/cgi-shike/get_topic_by_id.php", "coa.qq.com/cgi-shike/get_example_by_id.php", "coa.qq.com/cgi-shike/get_story_by_id.php", "qa.news.qq.com/cgi-shike/get_qa_template_by_id.php" })
                Add(page, r => "<topic><summary><p>第" + r.Query["id"] + "号" + page.Substring(page.IndexOf("get_") + 4).Replace("_by_id.php", "") + "：话题内容" + Seed(page + r.Query["id"]) % 1000 + "</p></summary></topic>");
            Add("coa.qq.com/cgi-shike/get_debate_by_id.php", r => "<topic><summary><p>第" + r.Query["id"] + "号辩题 正方：应该" + Seed(r.Query["id"]) % 100 + "反方:不应该" + Seed(r.Query["id"]) % 100 + "</p></summary></topic>");

            Add("fundgz.1234567.com.cn/js/", r =>
            {
                var fund = r.Path.Substring(4).Replace(".js", "");
                var random = new Random(Seed(fund + DateTime.Today.ToString("yyyyMMdd")));
                var worth = random.Next(5000, 30000) / 10000.0;
                var change = random.Next(-300, 300) / 100.0;
                return "jsonpgz(" + Json(new { fundcode = fund, name = "基金" + fund, jzrq = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), dwjz = worth.ToString("0.0000"), gsz = (worth * (1 + change / 100)).ToString("0.0000"), gszzl = change.ToString("0.00"), gztime = DateTime.Now.ToString("yyyy-MM-dd HH:mm") }) + ");";
            });
            Add("api.fanyi.baidu.com/api/trans/vip/translate", r =>
            {
                var q = r.Query["q"] ?? "";
                if (string.IsNullOrEmpty(r.Query["appid"]))
                    return Json(new { error_code = "52003", error_msg = "UNAUTHORIZED USER" });
                var to = q.Any(c => c >= 0x4e00 && c <= 0x9fff) ? "en" : "zh";
                return Json(new { from = to == "en" ? "zh" : "en", to, trans_result = q.Split('\n').Select(src => new { src, dst = src + "（→" + to + "）" }).ToArray() });
            });
            Add("www.kuaidi100.com/autonumber/auto", r =>
            {
                var num = r.Query["num"] ?? "";
                var carrier = Pick(new[] { "debangwuliu|德邦", "aae|AAE", "coe|COE" }, num).Split('|');
                return "[" + Json(new { comCode = carrier[0], noCount = 1, lengthPre = num.Length, cName = carrier[1], num }) + "]";
            });
            Add("baike.baidu.com/search/word", r => "<a target=\"_blank\" title=词条 href=\"item/" + Uri.EscapeDataString(r.Query["word"] ?? "") + "\">" + r.Query["word"] + "</a>");
            Add("baike.baidu.com/item/", r => "<div class=\"lemma-summary\" label-module=\"lemmaSummary\"><div class=\"para\">" + r.Path.Substring(6) + "是一个词条。</div><div class=\"para\">摘要" + Seed(r.Path) % 1000 + "</div></div><div class=\"para-title level-2\">");
            Add("www.qqmymusic.com/qqlrc.php", r => "<textarea name=\"lrc\" cols=\"100\" rows=\"25\">[ti:" + r.Query["key"] + "][00:01.00]" + r.Query["key"] + " 第一句 [00:05.00]第二句</textarea>");
            Add("m.cp.show.360.cn/cp.php", r => "<div class=\"c-result-item\" ><p>车牌号码：" + r.Form["province"] + r.Form["province_code"] + r.Form["info"] + "</p><p>归属地：" + Pick(provinces, r.Form["province"] + r.Form["province_code"]) + "</p></div>\t\t\t\t</div>");
        }
    }
}
