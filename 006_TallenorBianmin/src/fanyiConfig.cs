/*
 * Translates the text after "fy " through the Baidu translate URL held in data, with source and
 * target languages set to auto. The dst of each trans_result entry is joined with newlines.
 */
using Tallenor.Framework.Utils;
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace Tallenor.Bianmin
{
    public class fanyiConfig : BaseConfig
    {
        public fanyiConfig()
        {
            Name = "百度翻译";
            Command = @"^(fy) (.+)";
            Description = "fy \\w+翻译英译中,中文翻译英文";
            this.data = "http://api.fanyi.baidu.com/api/trans/vip/translate?q={0}&from=auto&to=auto&appid=YOUR_APP_ID&salt=1435660288&sign=YOUR_SIGN";
        }

        public override string Process(string Message)
        {
            try
            {
                // Makes no request unless data points at the Baidu host, and returns the base
                // result instead.
                if (!string.IsNullOrWhiteSpace(this.data) && this.data.StartsWith("http://api.fanyi.baidu.com"))
                {
                    var p = m.Groups[2].Value.Trim();
                    // The text is URL-encoded as UTF-8 into the {0} slot of the query.
                    var api = string.Format(this.data, HttpUtility.UrlEncode(p, Encoding.UTF8));
                    var httpClient = new Framework.Utils.HttpWebClient() { Timeout = 5000 };
                    var result = Encoding.UTF8.GetString(httpClient.DownloadData(api));

                    if (!string.IsNullOrWhiteSpace(result))
                    {

                        // A response without trans_result makes Select throw, and the catch turns
                        // that into the base result.
                        var ret = JSON.Deserialize<jsonRet>(result);
                        if (ret != null)
                            return string.Join("\n", ret.trans_result.Select(t => t.dst));
                    }
                }
            }
            catch (Exception)
            {
            }
            return base.Process(Message);
        }


        /// <summary>
        /// Only the fields that are read are mapped.
        /// </summary>
        public class jsonRet
        {
            public jsonItem[] trans_result { get; set; }
        }

        public class jsonItem
        {
            public string dst { get; set; }
        }
    }
}
