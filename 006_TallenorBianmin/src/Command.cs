/*
 * Defines chat command handlers derived from BaseConfig, each of which sets its Name, Command and
 * Description in the constructor and overrides Process. Process reads captured groups from m,
 * sends them to a web service over HTTP through HttpWebClient, and decodes the reply as GB2312 or
 * UTF-8. The reply is then cut to a marked region with SubstringByTag, markup is stripped, and the
 * remaining text is tidied with string and regex replacements before it is returned. When the
 * reply is blank, a pattern finds nothing, or a caught exception occurs, Process returns
 * base.Process(Message) instead. raokoulingConfig also keeps a static link cache that every
 * instance shares.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Tallenor.Framework;
using System.Web;
using Tallenor.Framework.Utils;

namespace Tallenor.Bianmin
{
    /// <summary>
    /// 配对表
    /// </summary>
    public class peiduiConfig : BaseConfig
    {
        /// <summary>
        /// Only fills the metadata exposed by BaseConfig; here Command holds descriptive prose,
        /// while chepaiConfig stores a regular expression in the same property.
        /// </summary>
        public peiduiConfig()
        {
            Name = "配对表";
            Command = "#配对表 A1 A2 流程为：显示填充值=(A1值.URL转码(‘UTF-8’).大写.配对码表.URL转码(‘GBK’).大写)"; 
            Description = "输入“#配对表 A1 A2” 返回配对码表中A1与A2的对应结果";
        }

        /// <summary>
        /// Posts groups 2 and 3 as the form fields xna and xnb, then returns the cleaned result
        /// block; only a blank reply defers to base.Process, and because there is no try block,
        /// network errors propagate to the caller.
        /// </summary>
        public override string Process(string Message)
        {
            string URL = "http://m.pdmaps.cn/bmcx/s.asp";

            // Each value is trimmed, percent-encoded from GB2312 bytes and then upper-cased, so
            // both the hex escapes and plain letters become capitals ("abc" is sent as "ABC"); the
            // finished form string is pure ASCII, so the outer GB2312 encoding maps it byte for
            // byte.
            var data = Encoding.GetEncoding("GB2312").GetBytes(String.Format("xna={0}&xnb={1}", HttpUtility.UrlEncode(m.Groups[2].Value.Trim(), Encoding.GetEncoding("GB2312")).ToUpper(), HttpUtility.UrlEncode(m.Groups[3].Value.Trim(), Encoding.GetEncoding("GB2312")).ToUpper()));
            string htmlResult=null;
            //采用POST提交方式
            using (WebClient client = new HttpWebClient())
            {
                //设置Post Header信息
                client.Headers["Content-Type"]= "application/x-www-form-urlencoded";
                // The Referer is set to the same address that receives the post.
                client.Headers["Referer"] = URL;
                // UploadData without a method argument sends a POST; the raw reply bytes are
                // decoded as GB2312 to match the request.
                htmlResult = Encoding.GetEncoding("GB2312").GetString( client.UploadData(URL, data));
            }

            if (string.IsNullOrWhiteSpace(htmlResult))
            {
                return base.Process(Message);
            }
            // Keeps only the text between the result div and the result-output comment marker.
            htmlResult = htmlResult.SubstringByTag("<div class=\"result\">", "<!--结果输出-->");
            htmlResult = htmlResult.ClearHTML();

            // Removes full-width colons and ASCII spaces everywhere in the text, including inside
            // values.
            return htmlResult.Replace("：", "").Replace(" ", "").Trim();
        }

    }

    /// <summary>
    /// 区号查询
    /// </summary>
    public class lhlConfig : BaseConfig
    {
        public lhlConfig()
        {
            Name = "区号查询";
            Command = "#号查 \"手机或固话号码\" 查询区号(GNU IP控制台：v4v6查询). 流程为：如果（正则匹配（GNU IP ID查询台1, ^电话|^电话号码|^号）,区号查询：内：A2值）";
            Description = "输入“#号查 手机或固话号码”返回区号查询信息";
        }

        /// <summary>
        /// Looks up group 2 on a query page and returns the cleaned detail table; any exception is
        /// swallowed, so a blank page and a failure both end in base.Process.
        /// </summary>
        public override string Process(string Message)
        {
            
            try
            {

                String htmlUrl = "http://m.ip.cn/tel.php?sub=1&tel=";
                string htmlString = null;

                using (WebClient webClient = new HttpWebClient())
                {
                    // The number is URL-encoded with the default encoding of HttpUtility.UrlEncode
                    // and appended to the query string, while the reply is decoded as GB2312.
                    htmlString = Encoding.GetEncoding("GB2312").GetString(webClient.DownloadData(htmlUrl + HttpUtility.UrlEncode(m.Groups[2].Value.Trim())));
                }


                if (!String.IsNullOrWhiteSpace(htmlString))
                {
                    // The bracketed label is removed before ClearHTML runs, so the label never
                    // appears in the returned text.
                    htmlString = htmlString.SubstringByTag("<table class=\"ziliao\">", "</div><div class=\"box box3\">").Replace("[手机归属地]", "").ClearHTML();
                    // Removes a space followed by one or more literal "&nbsp;" entities.
                    htmlString = Regex.Replace(htmlString, " (&nbsp;)+", "");
                    // In Multiline mode this drops a CRLF plus a line like "手机号码=X 区号=010**" at
                    // the end of a line, so the number and area-code summary line is removed from
                    // the table text.
                    htmlString = Regex.Replace(htmlString, "\r\n手机号码=(.+)\\s+区号=(\\d+)[*]*$", "", RegexOptions.Multiline);
                    // Without Multiline, $ anchors at the end of the string, so a trailing
                    // whitespace run becomes one space, which Trim then removes.
                    htmlString = Regex.Replace(htmlString, "\\s+?$", " ").Trim();

                    return htmlString.Trim();
                }
            }
            catch (Exception e)
            {
            }
            return base.Process(Message);

        }

    }

    /// <summary>
    /// 车牌号
    /// </summary>
    public class chepaiConfig : BaseConfig
    {
        /// <summary>
        /// Command here is a pattern: group 1 is the keyword and group 2 captures everything after
        /// the whitespace that follows it, which is what Process reads.
        /// </summary>
        public chepaiConfig()
        {
            Name = "车牌号";
            Command = @"^#(车牌号)\s+(.+)$";
            Description = "输入“#车牌号 A1”返回A1车牌信息";
        }

        /// <summary>
        /// Any exception from parsing or the request is swallowed and the call falls back to
        /// base.Process.
        /// </summary>
        public override string Process(string Message)
        {
            try
            {

                return GetChepaiInfo(m.Groups[2].Value.Trim());
            }
            catch (Exception e)
            {
            }
            return base.Process(Message);
        }

        /// <summary>
        /// Splits the plate into three form fields, posts them as UTF-8 and returns the cleaned
        /// result block; an empty reply yields an empty string because strResult is returned
        /// untouched.
        /// </summary>
        private static string GetChepaiInfo(string inputStr)
        {
            StringBuilder strResult = new StringBuilder();
            string province, provinceCode, number;

            analysisChepai(inputStr, out province, out provinceCode, out number);
            string URL = "http://m.cp.show.360.cn/cp.php?action=query";

            string strContent = String.Format("province={0}&province_code={1}&info={2}", province, provinceCode, number);

            byte[] bData = Encoding.UTF8.GetBytes(strContent);
            byte[] btResult;
            using (WebClient client = new HttpWebClient())
            {
                client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                client.Headers.Add("Referer", "http://m.maps.show.360.cn/view_service.php?service_id=distance_cp");
                // The method is given explicitly here, unlike peiduiConfig, which relies on the
                // POST default.
                btResult = client.UploadData(URL, "POST", bData);
            }
            string htmlResult = Encoding.UTF8.GetString(btResult);
            if (!String.IsNullOrEmpty(htmlResult))
            {

                // The end tag contains literal tab characters and must match the page exactly.
                htmlResult = htmlResult.SubstringByTag("<div class=\"c-result-item\" >", "</div>				</div>");
                htmlResult = htmlResult.ClearHTML().Replace(" ", "");


                // Replaces "<br>" plus following whitespace, or a span from a "<" up to "br/>",
                // with CRLF; .* is greedy, so on one line it reaches the last "br/>".
                htmlResult = System.Text.RegularExpressions.Regex.Replace(htmlResult, @"<br>\s+|<.*br/>", "\r\n");

                // Rejoins a value split by one whitespace character: "大类0123456789 abcdefghij"
                // becomes "大类0123456789abcdefghij"; the next line does the same after "号码".
                htmlResult = System.Text.RegularExpressions.Regex.Replace(htmlResult, @"(.*大类.{10})\s(.{10})", "$1$2");
                htmlResult = System.Text.RegularExpressions.Regex.Replace(htmlResult, @"(.*号码.{10})\s(.{10})", "$1$2");

                // Normalizes full-width colons to ASCII colons.
                htmlResult = System.Text.RegularExpressions.Regex.Replace(htmlResult, "[：]", ":");

                return htmlResult;


            }

            return strResult.ToString().Trim();
        }

        /// <summary>
        /// Starts from fixed defaults. Input without a space is split by position: "京A12345" gives
        /// province "京", provinceCode "A" and number "12345". Substring(2, 5) needs at least 7
        /// characters, so inputs of 3 to 6 characters throw, and Process turns that into its
        /// fallback.
        /// </summary>
        private static void analysisChepai(string Chepai, out string province, out string provinceCode,
            out string number)
        {
            province = "京";
            provinceCode = "12345";
            number = "沪A88888";
            if (!Chepai.Contains(" "))
            {
                province = Chepai[0].ToString();
                if (Chepai.Length >= 2)
                    provinceCode = Chepai[1].ToString();
                if (Chepai.Length >= 3)
                    number = Chepai.Substring(2, 5);
                return;
            }

            // Space-separated tokens fill province, provinceCode and number in that order. With
            // fewer tokens the later values keep their defaults, extra tokens are ignored, and
            // consecutive spaces produce empty tokens.
            string[] strs = Chepai.Split(' ');
            if (strs.Length == 0)
            {
                province = Chepai;
            }

            if (strs.Length >= 1)
            {
                province = strs[0];
            }
            if (strs.Length >= 2)
            {
                provinceCode = strs[1];

            }
            if (strs.Length >= 3)
            {
                number = strs[2];
            }
        }
    }

    /// <summary>
    /// 苹果序列号查询
    /// </summary>
    public class appleConfig : BaseConfig
    {
        public appleConfig()
        {
            Name = "苹果序列号";
            Command = "#苹果 ABC1234XYZ12 去https://api.bmob.cn/1/classes/Apple?where={\"serial_number\":\"$A2\"}检索，返回信息";
            Description = "输入“#苹果 A1” 返回苹果序列号A1对应的信息";
        }

        /// <summary>
        /// Passes trimmed group 2 to QueryJSONData; exceptions fall back to base.Process.
        /// </summary>
        public override string Process(string Message)
        {
            try
            {

                return QueryJSONData(m.Groups[2].Value.Trim());
            }
            catch (Exception e)
            {
            }
            return base.Process(Message);
        }

        /// <summary>
        /// Appends the value to the query string, decodes the reply as UTF-8 and deserializes it
        /// into MyClass. It returns one line per field, "NODATA!" for an empty reply, or an empty
        /// string when the JSON has no result.
        /// </summary>
        private static string QueryJSONData(string realBianma)
        {

            var client = new HttpWebClient();
            var data = client.DownloadData(@"http://sj.qq.com/myapp/appapi.htm?metho=getappinfo&pname=index&packageName=" + realBianma);
            string htmlResult = System.Text.Encoding.UTF8.GetString(data);
            StringBuilder strResult = new StringBuilder();
            if (!string.IsNullOrEmpty(htmlResult))
            {
                MyClass MyResult = JSON.Deserialize<MyClass>(htmlResult);
                if (MyResult != null && MyResult.result != null)
                {
                    Apple querydata = MyResult.result;
                    strResult.AppendLine(string.Format("序列号: {0}", querydata.serial_number));                    
                    strResult.AppendLine(string.Format("机型: {0}", querydata.phone_model));
                    strResult.AppendLine(string.Format("时间戳: {0}", querydata.active));
                    strResult.AppendLine(string.Format("电话技术支持开通状态: {0}", querydata.tele_support_status));
                    // The warranty status and the warranty text share one line, separated by three
                    // spaces.
                    strResult.AppendLine(string.Format("保修状态: {0}   {1}", querydata.warranty_status, querydata.warranty));
                    strResult.AppendLine(string.Format("产地: {0}", querydata.made_area));
                    strResult.AppendLine(string.Format("有效期: {0} - {1}", querydata.start_date, querydata.end_date));
                }
            }
            else
            {
                strResult.Append("NODATA!");
            }

            // Dispose is reached only on the normal path, after the reply has been formatted.
            client.Dispose();
            return strResult.ToString().Trim();
        }


        /// <summary>
        /// Envelope for the deserialized reply; QueryJSONData reads only result.
        /// </summary>
        public class MyClass
        {
            private string _resultcode;
            public string resultcode { get { return _resultcode; } set { _resultcode = value; } }
            private string _reason;
            public string reason { get { return _reason; } set { _reason = value; } }
            private Apple _result;
            public Apple result { get { return _result; } set { _result = value; } }
        }

        /// <summary>
        /// QueryJSONData prints nine of these fields; imei_number, tele_support, color, size and
        /// image are stored but not printed.
        /// </summary>
        public class Apple
        {
            private string _serial_number;
            private string _phone_model;
            private string _imei_number;
            private string _active;
            private string _warranty_status;
            private string _warranty;
            private string _tele_support;
            private string _tele_support_status;
            private string _made_area;
            private string _start_date;
            private string _end_date;
            private string _color;
            private string _size;
            private string _image;
            public string phone_model { get { return _phone_model; } set { _phone_model = value; } }
            public string serial_number { get { return _serial_number; } set { _serial_number = value; } }
            public string imei_number { get { return _imei_number; } set { _imei_number = value; } }
            public string active { get { return _active; } set { _active = value; } }
            public string warranty_status { get { return _warranty_status; } set { _warranty_status = value; } }
            public string warranty { get { return _warranty; } set { _warranty = value; } }
            public string tele_support { get { return _tele_support; } set { _tele_support = value; } }
            public string tele_support_status { get { return _tele_support_status; } set { _tele_support_status = value; } }
            public string made_area { get { return _made_area; } set { _made_area = value; } }
            public string start_date { get { return _start_date; } set { _start_date = value; } }
            public string end_date { get { return _end_date; } set { _end_date = value; } }
            public string color { get { return _color; } set { _color = value; } }
            public string size { get { return _size; } set { _size = value; } }
            public string image { get { return _image; } set { _image = value; } }
        }

    }
    /// <summary>
    /// 绕口令
    /// </summary>
    public class raokoulingConfig : BaseConfig
    {
        /// <summary>
        /// Static, so it is shared by every instance. It is filled on the first call that downloads
        /// the list page and never reset, so later calls download only one article, and an empty
        /// match set stays cached, making every later call fall back.
        /// </summary>
        static MatchCollection cachedLinks = null;
        public raokoulingConfig()
        {
            Name = "绕口令";
            Command = "#绕口令 流程为：循环（获取HTML对象列表：XmlHttp.Get获取（“http://www.4371.net/Article/Articlelist_burst_index.asp”.GetEncoding(“GB2312”)）, \"<a href=\\\"(.+)\\\" target=_blank>(.+)</a></li>\",@索引值,填充值（随机链接）,新标签,XmlHttp.Get获取（填充值（正则匹配（填充值（随机链接）.Split（@索引值）[2],“href=\\”(.+)\\”><FONT color=red>”）.Groups[1].Value,“绕口令菜单\\s+(.+)\\s+<a href=/gif/zhxsdh.htm target=_blank>”）））";
            Description = "输入“#绕口令 【A1：什么】” 回复绕口令";
        }




        /// <summary>
        /// Chooses a random cached link, downloads that article and returns the text captured
        /// between the menu marker and the trailing link.
        /// </summary>
        public override string Process(string Message)
        {
            try
            {
                var Url = "http://www.4371.net/Article/Articlelist_burst_index.asp";
                using (WebClient client = new HttpWebClient())
                {
                // These headers are sent with both the list and the article requests made by this
                // client.
                client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                client.Headers.Add("Referer", "http://m.maps.show.360.cn/view_service.php?service_id=distance_cp");
                if (cachedLinks == null)
                {
                    var htmlResult = System.Text.Encoding.GetEncoding("GB2312").GetString(client.DownloadData(Url));
                    Regex reg = new Regex("<a href=\"(.+)\" target=_blank>(.+)</a></li>");

                    cachedLinks = reg.Matches(htmlResult);

                }
                if (cachedLinks.Count > 0)
                {
                    // A new Random is created on each call, seeded from the clock.
                    Random rd = new Random();
                    // Next(Count) returns 0 to Count-1, so any cached match can be chosen.
                    var link = cachedLinks[rd.Next(cachedLinks.Count)];

                    // The captured href is resolved against the list page URL.
                    byte[] bResult = client.DownloadData(new Uri(new Uri(Url), link.Groups[1].Value));
                    // The client is not used after this download; the using block disposes it
                    // again on exit.
                    client.Dispose();
                    var articleHtml = System.Text.Encoding.GetEncoding("GB2312").GetString(bResult);

                    // Group 1 is the single line of text after "绕口令菜单" and its whitespace, ending
                    // before whitespace that precedes the fixed link.
                    Regex regUrl = new Regex("绕口令菜单\\s+(.+)\\s+<a href=/gif/zhxsdh.htm target=_blank>");
                    var data = regUrl.Match(articleHtml);
                    if (data.Success)
                    {
                        return data.Groups[1].Value.NoHTML().Trim();
                    }

                }

                }
            }
            catch
            {

            }
            // Reached when no links were cached, the article pattern did not match, or any
            // exception was caught.
            return base.Process(Message);
        }

    }
}
