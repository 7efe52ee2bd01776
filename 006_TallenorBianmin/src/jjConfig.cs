/*
 * Looks up a fund's live estimate by its code. The fundgz endpoint returns JavaScript that wraps
 * JSON in jsonpgz(...), so a regex pulls out the JSON before it is deserialized into jsonRet. The
 * result is formatted as a multi-line summary. A failed request, a response that does not mention
 * the code, or a failed match all return the base result.
 */
using Tallenor.Framework.Utils;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Tallenor.Bianmin
{
    public class jjConfig : BaseConfig
    {
        public jjConfig()
        {
            Name = "jj";
            Command = @"^(jj) (.+)";
            Description = "jj 基金代码";
        }

        public override string Process(string Message)
        {
            try
            {
                var code = m.Groups[2].Value.Trim();
                var api = string.Format("http://fundgz.1234567.com.cn/js/{0}.js", code);
                var httpClient = new Framework.Utils.HttpWebClient() { Timeout = 5000 };
                var result = httpClient.DownloadString(api);
                // A response that does not contain the requested code is treated as not found.
                if (!string.IsNullOrWhiteSpace(result) && result.Contains(code))
                {
                    // The lazy .*? stops at the first ')', so the JSON payload must not contain
                    // one.
                    var match = Regex.Match(result, @"jsonpgz\((.*?)\)");
                    if (match.Success)
                    {
                        var ret = JSON.Deserialize<jsonRet>(match.Groups[1].Value);
                        // Placeholders {0} to {7} follow the argument order, not the order of the
                        // lines in the text.
                        if (ret != null)
                            return string.Format("基金名称：{0}\n基金代码：{1}\n当前净值：{4}\n当前估值：{5}\n估值涨幅：{6}%\n昨日净值：{3}\n估值时间：{7}\n截止日期：{2}\n以上结果仅供参考，不保证数据及时准确性", ret.name, ret.fundcode, ret.jzrq, ret.dwjz, ret.dwjz, ret.gsz, ret.gszzl, ret.gztime);
                    }
                }
            }
            catch (Exception)
            {
            }
            return base.Process(Message);
        }


        /// <summary>
        /// Property names match the JSON keys exactly, since they are bound by name.
        /// </summary>
        public class jsonRet
        {
            public string fundcode { get; set; }
            public string name { get; set; }
            public string jzrq { get; set; }
            public string dwjz { get; set; }
            public string gsz { get; set; }
            public string gszzl { get; set; }
            public string gztime { get; set; }
        }
    }
}
