/*
 * Fetches song lyrics. The search token is URL-encoded into a query against a lyrics page and sent
 * with a referer header. The content of one specific textarea is returned. If nothing matches, or
 * an exception is thrown, it falls back to base.Process.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    public class lrcConfig : BaseConfig
    {
        public lrcConfig()
        {
            this.Name = "lrc";
            // \S+ allows one token without spaces: "lrc 蓝莲花" captures the title, while a title
            // with spaces does not match.
            this.Command = @"^(lrc|歌词)\s+(\S+)$";
            this.Description = @"lrc 蓝莲花";
        }

        public override string Process(string Message)
        {
            try
            {

                var key = m.Groups[2].Value.Trim();

                var client = new Tallenor.Framework.Utils.HttpWebClient();

                client.Headers["referer"] = @"https://www.qqmymusic.com/";

                var url = $@"https://www.qqmymusic.com/qqlrc.php?key={HttpUtility.UrlEncode(key, Encoding.UTF8)}";

                var html = Encoding.UTF8.GetString(client.DownloadData(url));



                // Singleline lets "." cross newlines, so lyrics spread over many lines are
                // captured. The textarea attributes must appear exactly as written.
                Match match = Regex.Match(html, @"<textarea name=""lrc"" cols=""100"" rows=""25"">(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (match.Success)
                {
                    return match.Groups[1].Value.ClearHTML().Trim();
                }

            }
            catch (Exception ex)
            {

            }
            return base.Process(Message);
        }
    }

}
