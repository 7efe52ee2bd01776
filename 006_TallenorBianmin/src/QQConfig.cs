/*
 * Two lookup functions that send a number captured from the message to remote query endpoints and
 * reduce the returned text to a reply. Both follow the same steps: set request headers, download,
 * cut the text at single quotes with SubstringByTag, then remove markup and fixed fragments. If
 * the download is blank, they fall back to the base reply.
 */
using Tallenor.Framework.Utils;
using System;
namespace Tallenor.Bianmin
{
    public class QQ1Config : BaseConfig
    {
        public QQ1Config()
            : base()
        {
            Name = "QQ面具";
            // Matches "qq号", then optional whitespace and a token of letters, digits and dots.
            // Case is ignored, so "QQ号12345" gives word "12345".
            Command = "^(?i:qq号[\\s]*?(?<word>[a-zA-Z\\d\\.]+))$";
            Description = "QQ面具";
        }
        /// <summary>
        /// 获取响应
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public override string Process(string Message)
        {
            using (var http = new HttpWebClient())
            {
                http.Headers.Add("Referer", "http://life.tenpay.com/qqflag/index.shtml");
                http.Headers.Add("Accept", "text/html, application/xhtml+xml, */*");

                // Groups[1] is the word group here, because the pattern's only other group is
                // non-capturing and .NET numbers named groups after unnamed ones.
                var html = http.DownloadString(string.Format("http://life.tenpay.com/qq_flag/api/query_qq_flag.php?callback=&qq={0}&rn=979570508", m.Groups[1].Value));

                if (!string.IsNullOrWhiteSpace(html))
                {
                    // Each plain Replace removes its letters wherever they occur in the text, not
                    // only inside tags. Their order relative to ClearHTML decides what is
                    // stripped.
                    return html.SubstringByTag("'", new string[] { "'" })
                        .Replace("contact", "")
                        .Replace("tl", "")
                        .Replace("Copyright &copy; 2010 ", "")
                        .Replace("td", "")
                        .ClearHTML()
                        .Replace("tr", "")
                        .Replace("\\", "")
                        .Replace("&b", "").Trim();
                }
            }
            // Reached when the download is blank, after the client has been disposed.
            return base.Process(Message);
        }
    }

    public class QQ2Config : BaseConfig
    {
        public QQ2Config()
            : base()
        {
            Name = "QQ功能查询";
            Command = "^(?i:gn[\\s]*?(?<word>[a-zA-Z\\d\\.]+))$";
            Description = "QQ功能查询";
        }
        /// <summary>
        /// 获取响应
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public override string Process(string Message)
        {
            using (var http = new HttpWebClient())
            {
                http.Headers.Add("Referer", "http://life.tenpay.com/gn/index.shtml");
                http.Headers.Add("Accept", "text/html, application/xhtml+xml, */*");

                var html = http.DownloadString(string.Format("http://life.tenpay.com/gn/api/query_qq_gn.php?callback=0&qq={0}&rn=25874551", m.Groups[1].Value));

                if (!string.IsNullOrWhiteSpace(html))
                {
                    return html.SubstringByTag("'", new string[] { "'" })
                        .Replace("contact", "")
                        .Replace("tl", "")
                        .Replace("Copyright &copy; 2010 ", "")
                        .Replace("td", "")
                        .ClearHTML()
                        .Replace("gt", "")
                        .Replace("QQ贺卡定制", "")
                        .Replace("特权加速器", "").Trim();
                }
            }
            return base.Process(Message);
        }
    }
}
