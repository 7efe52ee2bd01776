/*
 * Implements the IP lookup function. The message must be an ip keyword followed by an address
 * token, which is sent to a remote query page, and the returned HTML is trimmed to its result
 * list.
 */
using System;
using Tallenor.Framework.Utils;
using System.Text;
namespace Tallenor.Bianmin
{
    public class IPConfig : BaseConfig
    {
        public IPConfig()
            : base()
        {
            Name = "IP地址查询";
            Command = "^(?i:(ip|IP|ip地址)[\\s]*?(?<word>[a-zA-Z\\d\\.]+))$";
            Description = "发送 \"ip ip地址\" 查询IP归属地";
        }
        /// <summary>
        /// 获取响应
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public override string Process(string Message)
        {
            var html = Encoding.UTF8.GetString(new HttpWebClient().DownloadData(string.Format("http://www.ip138.com/ips138.asp?ip={0}&action=2", m.Groups["word"].Value)));

            if (!string.IsNullOrWhiteSpace(html))
            {
                return html.SubstringByTag("<ul class=\"ul1\">", new string[] { "</ul>" })
                    .Replace("Copyright &copy; 2010 ", string.Empty)
                    .ClearHTML().Trim();
            }

            // Reached only when the page comes back blank, giving the base "Not implemented" text.
            return base.Process(Message);
        }
    }
}
