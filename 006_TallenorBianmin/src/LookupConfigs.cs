/*
 * Chat commands that look up text on web pages and reply with it. Each class sets a Name and a
 * Command regex in its constructor. Its Process override mostly takes text captured in m,
 * downloads a page over HTTP, cuts out a marked section and strips markup and entities down to
 * plain text. When the page is blank or the marked section can't be found, Process hands off to
 * base.Process(Message). Nothing here catches exceptions, so a failed download reaches the caller.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using Tallenor.Framework.Utils;
using System.Net;

namespace Tallenor.Bianmin
{
    #region QQ类

    public class QQ3Config : BaseConfig
    {
        public QQ3Config()
        {
            this.Name = "话题";
            // The pattern accepts an optional leading / or \, then the keyword, at least one
            // whitespace character and the rest as group 1. For example, "/话题 42" captures "42".
            // "话题例文 5" does not match here, because 例 follows the keyword where whitespace is
            // required.
            this.Command = @"^(?:\/|\\)?话题\s+(.+)";
            this.Description = "";
        }
        public override string Process(string Message)
        {
            using (HttpWebClient WebClient = new HttpWebClient())
            {
                // The request asks for Chinese first, with English given a lower weight.
                WebClient.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,en;q=0.6");
                WebClient.Headers.Add("User-Agent", "Tallenor");

                // Group 1 of m goes into the query string exactly as typed, with no URL encoding.
                var TopicHTML = WebClient.DownloadString(String.Format("http://www.qq.com/cgi-shike/get_topic_by_id.php?id={0}", m.Groups[1].Value));

                // A blank response skips parsing and falls through to base.Process. A reply that
                // is present but has no summary section still goes through the pipeline.
                if (!String.IsNullOrWhiteSpace(TopicHTML))
                {
                    //获取<summary></summary>之间的内容，过滤掉tag 而后替换掉几个html编码，和空白符
                    return TopicHTML.SubstringByTag("<summary>", "</summary>")
                        .Replace("&#8226;", Environment.NewLine)
                        .Replace("&#160;", Environment.NewLine)
                        .Replace("&#13;", Environment.NewLine)
                        .Replace("&ldquo;", "").ClearHTML()
                        .Replace(" ", "")
                        .Replace("/><p", "")
                        .Replace("&#8220;", "")
                        .Trim();
                }
            }
            return base.Process(Message);
        }
    }

    public class QQ4Config : BaseConfig
    {
        public QQ4Config()
        {
            this.Name = "话题例文";
            // Same command shape as the topic lookup, written as a regular string, so every
            // backslash is doubled.
            this.Command = "^(?:\\/|\\\\)?话题例文\\s+(.+)";
            this.Description = "";
        }
        public override string Process(string Message)
        {
            using (HttpWebClient WebClient = new HttpWebClient())
            {
                WebClient.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,en;q=0.6");
                WebClient.Headers.Add("User-Agent", "Tallenor");

                var TopicHTML = WebClient.DownloadString(String.Format("http://coa.qq.com/cgi-shike/get_example_by_id.php?id={0}", m.Groups[1].Value));

                if (!String.IsNullOrWhiteSpace(TopicHTML))
                {
                    //获取<summary></summary>之间的内容，过滤掉tag 而后替换掉几个html编码，和空白符
                    return TopicHTML.SubstringByTag("<summary>", "</summary>")
                        .Replace("&#8226;", Environment.NewLine)
                        .Replace("&#160;", Environment.NewLine)
                        .Replace("&#13;", Environment.NewLine)
                        .Replace("&ldquo;", "").ClearHTML()
                        .Replace(" ", "")
                        .Replace("/><p", "")
                        .Replace("&#8220;", "")
                        .Trim();
                }
            }
            return base.Process(Message);
        }
    }

    public class QQ5Config : BaseConfig
    {
        public QQ5Config()
        {
            this.Name = "话题辩论";
            this.Command = "^(?:\\/|\\\\)?话题辩论\\s+(.+)";
            this.Description = "";
        }
        public override string Process(string Message)
        {
            using (HttpWebClient WebClient = new HttpWebClient())
            {
                WebClient.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,en;q=0.6");
                WebClient.Headers.Add("User-Agent", "Tallenor");

                // Same download as the other topic lookups; only the endpoint differs.
                var TopicHTML = WebClient.DownloadString(String.Format("http://coa.qq.com/cgi-shike/get_debate_by_id.php?id={0}", m.Groups[1].Value));


                if (!String.IsNullOrWhiteSpace(TopicHTML))
                {
                    //获取<summary></summary>之间的内容，替换掉几个html编码
                    TopicHTML = TopicHTML.SubstringByTag("<summary>", "</summary>")
                        .Replace("&#8226;", Environment.NewLine)
                        .Replace("&#160;", Environment.NewLine)
                        .Replace("&#13;", Environment.NewLine)
                        .Replace("&ldquo;", "");

                    // The pattern needs one character after 正方 and a literal 反方: later on the same
                    // line, because . does not cross line breaks. "正方：甲反方:乙" becomes "甲 乙", which
                    // drops both labels.
                    TopicHTML = Regex.Replace(TopicHTML, @"正方.(.+)反方:(.+)", @"$1 $2");

                    // The rest of the cleanup matches the other topic lookups, applied to the
                    // relabeled text.
                    return TopicHTML.ClearHTML()
                       .Replace(" ", "")
                       .Replace("/><p", "")
                       .Replace("&#8220;", "")
                       .Trim();
                }
            }
            return base.Process(Message);
        }
    }

    public class QQ6Config : BaseConfig
    {
        public QQ6Config()
        {
            this.Name = "话题故事";
            this.Command = "^(?:\\/|\\\\)?话题故事\\s+(.+)";
            this.Description = "";
        }
        public override string Process(string Message)
        {
            using (HttpWebClient WebClient = new HttpWebClient())
            {
                WebClient.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,en;q=0.6");
                WebClient.Headers.Add("User-Agent", "Tallenor");

                var TopicHTML = WebClient.DownloadString(String.Format("http://coa.qq.com/cgi-shike/get_story_by_id.php?id={0}", m.Groups[1].Value));

                if (!String.IsNullOrWhiteSpace(TopicHTML))
                {
                    //获取<summary></summary>之间的内容，过滤掉tag 而后替换掉几个html编码，和空白符
                    return TopicHTML.SubstringByTag("<summary>", "</summary>")
                        .Replace("&#8226;", Environment.NewLine)
                        .Replace("&#160;", Environment.NewLine)
                        .Replace("&#13;", Environment.NewLine)
                        .Replace("&ldquo;", "").ClearHTML()
                        .Replace(" ", "")
                        .Replace("/><p", "")
                        .Replace("&#8220;", "")
                        .Trim();
                }
            }
            return base.Process(Message);
        }
    }

    public class QQ7Config : BaseConfig
    {
        public QQ7Config()
        {
            this.Name = "话题问答";
            this.Command = "^(?:\\/|\\\\)?话题问答\\s+(.+)";
            this.Description = "";
        }
        public override string Process(string Message)
        {
            using (HttpWebClient WebClient = new HttpWebClient())
            {
                WebClient.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,en;q=0.6");
                WebClient.Headers.Add("User-Agent", "Tallenor");

                var TopicHTML = WebClient.DownloadString(String.Format("http://qa.news.qq.com/cgi-shike/get_qa_template_by_id.php?id={0}", m.Groups[1].Value));


                if (!String.IsNullOrWhiteSpace(TopicHTML))
                {
                    // The pipeline is the same as the topic lookup, with one extra replacement of
                    // "? " before the final trim.
                    return TopicHTML.SubstringByTag("<summary>", "</summary>")
                        .Replace("&#8226;", Environment.NewLine)
                        .Replace("&#160;", Environment.NewLine)
                        .Replace("&#13;", Environment.NewLine)
                        .Replace("&ldquo;", "").ClearHTML()
                        .Replace(" ", "")
                        .Replace("/><p", "")
                        .Replace("? ", "")
                        .Replace("&#8220;", "")
                        .Trim();
                }
            }
            return base.Process(Message);
        }
    }

    #endregion QQ类

    #region 手机信息查询类
    public class MobileConfig : BaseConfig
    {
        public MobileConfig()
        {
            this.Name = "手机归属地";
            // Group 1 is the keyword itself and group 2 the number, so Process reads group 2.
            this.Command = @"^(?:\/|\\)?(手机)\s+(.+)";
            this.Description = "手机归属地查询，例如 手机 137375";
        }

        public override string Process(string Message)
        {
            var Target = m.Groups[2].Value.Trim();
            // Only the first seven characters are sent, for example "13737512345" becomes
            // "1373751". Shorter input such as "137375" is sent unchanged.
            if (Target.Length > 7)
            {
                Target = Target.Substring(0, 7);
            }

            string ret = null;
            var Page = new HttpWebClient().DownloadString(@"http://www.ip138.com/sj/?sj=" + Target + @"&action=guishu");
            // 19 is the length of the part1 div marker, so o points just past it.
            var o = Page.IndexOf(@"<div class=""part1"">") + 19;
            var e = Page.IndexOf(@"<table class=""etable"">");
            // The end marker must come after the start. Otherwise ret stays null and the base
            // result is returned.
            if (o > 0 && e > o)
            {
                // The cut runs from the end of the part1 marker up to the etable marker.
                var html = Page.Substring(o, e - o);
                html = Regex.Replace(html, @"(?is)<!--.*?-->", "").Replace("\"", "");
                // "电话区号:" is rewritten to "电话区号 " first, so the next replacement puts a line break
                // before that label whichever form the page used. Each of the other labels also
                // starts its own line, and full-width spaces are removed.
                ret = Regex.Replace(html, @"(?is)<.*?>", "").Trim().Replace(@"手机 :", "").Replace(@"电话区号:", "电话区号 ").Replace(@"电话区号 ", Environment.NewLine + @"电话区号 ").Replace(@"卡号类型", Environment.NewLine + @"卡号类型").Replace(@"归属地", Environment.NewLine + @"归属地").Replace(@"邮编", Environment.NewLine + @"邮编").Replace(@"　", "");
                if (!String.IsNullOrWhiteSpace(ret))
                {
                    return ret;
                }
            }

            return base.Process(Message);
        }
    }
    #endregion

    #region 历史上的今天
    public class HistoryConfig : BaseConfig
    {
        public HistoryConfig()
        {
            this.Name = "历史上的今天";
            // The pattern has no argument group and isn't anchored at the end, so any message
            // starting with 历史 triggers this command. The longer alternative is tried first.
            this.Command = @"^(?:\/|\\)?(历史上的今天|历史)";
            this.Description = "历史上的今天 ";
        }

        public override string Process(string Message)
        {
            // Month and day are not zero-padded, so 7 March requests .../3/7.html. The date comes
            // from the local clock.
            var HistoryHTML = new HttpWebClient().DownloadString(String.Format("http://www.lssdjt.com/lsjr/bydlsjr/{0}/{1}.html", DateTime.Now.Month, DateTime.Now.Day));
            if (!String.IsNullOrWhiteSpace(HistoryHTML))
            {
                // The double full-width indent is removed before the paragraph boundaries are
                // turned into newlines.
                return Regex.Replace(HistoryHTML.SubstringByTag("<div class=\"v_news_content\">", "</div>").ClearHTML().Replace("　　", ""), "</p><p>", Environment.NewLine);
            }
            return base.Process(Message);
        }
    }
    #endregion

    #region 身份证信息查询
    public class IdcardConfig : BaseConfig
    {
        public IdcardConfig()
        {
            this.Name = "身份证查询";
            this.Command = @"^(?:\/|\\)?(身份证)\s+(.+)";
            this.Description = "身份证查询，例如 身份证 110101199003070000";
        }

        public override string Process(string Message)
        {
            var Target = m.Groups[2].Value.Trim();
            // The pattern is six digits, an optional century 18/19/20, a two-digit year, month
            // [01]\d, day [0-3]\d, three digits, then a digit or X (either case). So both 15- and
            // 18-character forms pass. 110101199003070000 splits as 110101/19/90/03/07/000/0.
            if (!Regex.IsMatch(Target, @"^(\d{6})(18|19|20)?(\d{2})([01]\d)([0123]\d)(\d{3})(\d|X)$", RegexOptions.IgnoreCase))
            {
                // Input that fails the check gets an error reply, and no request is sent.
                return "身份证有误，请重试";
            }
            string ret = String.Empty;
            var Page = new HttpWebClient().DownloadString(@"http://www.ip138.com/sfz/?action=idcard&idcard=" + Target + "");
            // 18 is the length of "</td></tr></table>", so o points just past the first closing
            // table.
            var o = Page.IndexOf("</td></tr></table>") + 18;
            // The search for the end marker starts at o, so it must appear after the start marker.
            var e = Page.IndexOf("<div align=\"right\">地理查询 by", o);
            if (o > 0 && e > o)
            {
                var html = Page.Substring(o, e - o);
                html = Regex.Replace(html, @"(?is)<!--.*?-->", "").Replace("\"", "");
                ret = Regex.Replace(html, @"(?is)<.*?>", "").Trim().Replace("</td>", Environment.NewLine).Replace("　　　", "　").Replace("<td>", "");
                // The result is returned only when it contains the birthday label with its leading
                // space. Any other page content falls back to base.Process.
                if (!String.IsNullOrEmpty(ret) && ret.Contains(" 生日:"))
                {
                    return ret;
                }
            }
            return base.Process(Message);
        }
    }
    #endregion
}
