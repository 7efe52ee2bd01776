/*
 * Returns a poem scraped in two steps. The site's home page is searched for the first linked
 * image, and that link leads to a poem page. From the poem page come a title, taken from a size-4
 * font tag, and the body between the title and a "上一篇" marker. Any miss, or any exception, falls
 * back to base.Process.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// shici
    /// </summary>
    public class shiciConfig : BaseConfig
    {
        public shiciConfig()
        {
            this.Name = "shici";
            // This pattern has no anchors and no groups. As a regex it matches wherever either
            // word appears, and the command takes no argument.
            this.Command = @"shici|诗词";
            this.Description = @"shici; 诗词";
        }

        public override string Process(string Message)
        {
            try
            {
                var client = new Tallenor.Framework.Utils.HttpWebClient();

                var html = Encoding.UTF8.GetString(client.DownloadData("http://www.zhaoshici.com/"));

                Match result = Regex.Match(html, "<a href=\"([^>]+)\" title=\"[^>]+\"><img src=\"[^>]+\" /></a>", RegexOptions.IgnoreCase);

                if (result.Success)
                {
                    // The referer is set only after the first request, so it is sent with the poem
                    // page request.
                    client.Headers["referer"] = "http://www.zhaoshici.com/";

                    html = Encoding.UTF8.GetString(client.DownloadData(result.Groups[1].Value));


                    // \S+ means the title cannot contain whitespace.
                    Match match = Regex.Match(html, "<font size=\"4\">(\\S+)</font>", RegexOptions.IgnoreCase);

                    if (match.Success)
                    {
                        var name = match.Groups[1].Value;

                        // Singleline is not set, so the poem body must be on one line of HTML up
                        // to the "上一篇" marker.
                        match = Regex.Match(html, "</font><br/>(.*?)上一篇", RegexOptions.IgnoreCase);

                        if (match.Success)
                        {
                            return name + "\n" + match.Groups[1].Value.Replace("<br/>", "\n").ClearHTML().ClearEmptyLine().Trim();
                        }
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
