/*
 * Looks up an encyclopedia entry in two requests. The first is a search for the captured term,
 * whose result page is scanned for the first article link. The second fetches that article, whose
 * summary block is cut out and flattened to text. Every failed match, and every exception, ends in
 * base.Process.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    public class baikeConfig : BaseConfig
    {
        public baikeConfig()
        {
            this.Name = "baike";
            // Because of \s*, no space is needed: "百科abc" captures "abc". Since .+ needs at least
            // one character, group 1 is never empty before Trim.
            this.Command = @"^(?:baike|百科)\s*(.+)$";
            this.Description = @"baike; 百科";
        }

        public override string Process(string Message)
        {
            try
            {
                var key = m.Groups[1].Value.Trim();

                var client = new Tallenor.Framework.Utils.HttpWebClient();

                // The term is URL-encoded as UTF-8, so non-ASCII search words survive in the query
                // string.
                var url = string.Format(@"https://baike.baidu.com/search/word?word={0}", HttpUtility.UrlEncode(key, Encoding.UTF8));


                client.Headers["referer"] = "https://baike.baidu.com/";

                var html = Encoding.UTF8.GetString(client.DownloadData(url));


                // Only the first anchor with target _blank and a title without whitespace is
                // taken. Its href is read as a path under the site root.
                Match result = Regex.Match(html, "<a target=\"_blank\" title=(?:\\S+) href=\"([^>]+)\">", RegexOptions.IgnoreCase);

                if (result.Success)
                {
                    url = "https://baike.baidu.com/" + result.Groups[1].Value;
                    var articleHtml = Encoding.UTF8.GetString(client.DownloadData(url));

                    // The summary is the text from the summary div up to the first level-2 title.
                    // RegexOptions.Singleline is not set, so "." stops at newlines, and the whole
                    // span must sit on one line to match.
                    Match summary = Regex.Match(articleHtml, "<div class=\"lemma-summary\" label-module=\"lemmaSummary\">(.*?)(?=<div class=\"para-title level-2\")", RegexOptions.IgnoreCase);

                    if (summary.Success)
                    {
                        // Line-break tags and paragraph divs become newlines before ClearHTML and
                        // ClearEmptyLine run, so paragraph breaks are kept in the result.
                        return summary.Groups[1].Value.Replace("<br/>", "\n").Replace("<div class=\"para\">", "\n").ClearHTML().ClearEmptyLine().Trim();
                    }
                }

            }
            catch (Exception ex)
            {

            }
            return base.Process(Message);
        }
    }
}
