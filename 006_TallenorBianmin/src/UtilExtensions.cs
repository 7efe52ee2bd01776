/*
 * Provides string helpers for turning HTML snippets into plain text and for cutting text down.
 * They cover tag and script removal with entity decoding, a variant that strips further and
 * re-encodes the result, extraction between two markers, and truncation with an ellipsis. Each is
 * a static extension that returns a new string. Only SubstringLen accepts a null receiver.
 */
using System;
using System.Net.Security;
using System.Web;
using System.Text.RegularExpressions;

namespace Tallenor.Bianmin
{
    public static class UtilExtensions
    {
        /// <summary>
        /// Remove HTML,Script.css
        /// </summary>
        public static string ClearHTML(this string Htmlstring)
        {
            // The lazy match removes each script element together with its body. Without
            // Singleline, '.' does not cross line breaks, so this applies to scripts written on
            // one line.
            Htmlstring = Regex.Replace(Htmlstring, @"<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase);
            // Strips every remaining tag, meaning '<', at least one character, then up to the next
            // '>'. For example, '<p class=x>' and '</p>' both vanish.
            Htmlstring = Regex.Replace(Htmlstring, @"<(.[^>]*)>", "");
            // Decoding runs after tag removal, so "&lt;b&gt;" survives as the literal "<b>".
            Htmlstring = Regex.Replace(Htmlstring, @"&(quot|#34);", "\"", RegexOptions.IgnoreCase);
            // &amp; is decoded before &lt;, so "&amp;lt;" ends up as "<".
            Htmlstring = Regex.Replace(Htmlstring, @"&(amp|#38);", "&", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(lt|#60);", "<", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(gt|#62);", ">", RegexOptions.IgnoreCase);
            // These entities are deleted rather than turned into their characters, so 'a&nbsp;b'
            // becomes 'ab'.
            Htmlstring = Regex.Replace(Htmlstring, @"&(nbsp|#160);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(iexcl|#161);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(cent|#162);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(pound|#163);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(copy|#169);", "",
                                       RegexOptions.IgnoreCase);
            // Any remaining numeric entity is dropped, for example "&#8212;".
            Htmlstring = Regex.Replace(Htmlstring, @"&#(\d+);", "", RegexOptions.IgnoreCase);
            return Htmlstring;
        }
        /// <summary>
        /// Remove Empty Line
        /// </summary>
        public static string ClearEmptyLine(this string str)
        {
            // The pattern is a literal caret, any number of 'p', then one whitespace character. So
            // 'a^p b' becomes 'a' + CRLF + 'b', while plain blank lines without a caret are left
            // unchanged.
            return Regex.Replace(str, @"\^p*\s", "\r\n");
        }

        /// <summary>
        /// Remove Before Empty Line
        /// </summary>
        public static string ClearBeforeEmpty(this string str)
        {
            // Uses the same pattern and gives the same result as ClearEmptyLine.
            return Regex.Replace(str, @"\^p*\s", "\r\n");
        }

        /// <summary>
        /// Remove HTML, script and SPAN, then HTML-encode the rest
        /// </summary>
        public static string NoHTML(this string Htmlstring)
        {
            //删除脚本
            Htmlstring = Regex.Replace(Htmlstring, @"<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase);
            //删除标记
            Htmlstring = Regex.Replace(Htmlstring, @"<[^<>]+>", "", RegexOptions.IgnoreCase);
            // The pass above already removes every tag that has no nested angle bracket, so these
            // lines only act on leftovers such as '<<b>'.
            Htmlstring = Regex.Replace(Htmlstring, @"<tbody[^>]*?>", "", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"</tbody[^>]*?>", "", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"<(.[^>]*)>", "", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(quot|#34);", "\"", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(amp|#38);", "&", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(lt|#60);", "<", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(gt|#62);", ">", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(nbsp|#160);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(iexcl|#161);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(cent|#162);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(pound|#163);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(copy|#169);", "",
                                       RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&#(\d+);", "", RegexOptions.IgnoreCase);
            // Removes a '<span' opener whose closing '>' is missing, for example at the end of a
            // cut-off string.
            Htmlstring = Regex.Replace(Htmlstring, @"<span", "", RegexOptions.IgnoreCase);
            // Stray brackets are dropped here, including those decoded from &lt; and &gt;, so 'a
            // &lt; b' becomes 'a  b'.
            Htmlstring = Htmlstring.Replace("<", "");
            Htmlstring = Htmlstring.Replace(">", "");
            // Only CRLF pairs are removed. A lone '\n' stays and passes through encoding
            // unchanged.
            Htmlstring = Htmlstring.Replace("\r\n", "");
            // Encoding comes last, so decoded characters are encoded again: "&amp;" ends as
            // "&amp;". Trim applies to the encoded text.
            Htmlstring = HttpUtility.HtmlEncode(Htmlstring).Trim();

            return Htmlstring;
        }
        /// <summary>
        /// 返回 fromTag 与 toTag 之间的字符串
        /// </summary>
        public static string SubstringByTag(this string html, string start, params string[] end)
        {
            // The start tag must be present or the result is null. Callers pass one end tag.
            int startPos = html.IndexOf(start);
            if (startPos < 0)
            {
                return null;
            }
            startPos += start.Length;
            // Only end[0] is used, and the search starts after the start marker. For html
            // '<a>x</a>' with start '<a>' and end '</a>', startPos is 3 and endPos is 4, so the
            // result is 'x'.
            int endPos = html.IndexOf(end[0], startPos);
            // A missing end marker (-1), or one directly after the start marker (endPos equal to
            // startPos), gives null rather than an empty string.
            if (endPos > startPos)
            {
                return html.Substring(startPos, endPos - startPos);
            }
            return null;
        }

        public static string SubstringLen(this string str, int MaxLen)
        {
            // Null, empty or whitespace-only input is returned as it is, even when it is longer
            // than MaxLen.
            if (String.IsNullOrWhiteSpace(str) || str.Length <= MaxLen)
            {
                return str;
            }
            // The result is MaxLen characters plus '...', so MaxLen 5 on 'abcdefgh' gives
            // 'abcde...'. A negative MaxLen reaches Substring and throws.
            return str.Substring(0, MaxLen) + "...";
        }
    }
}
