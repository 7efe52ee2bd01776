/*
 * Converts raw nickname bytes into text by walking the UTF-8 sequences by hand, so each multi-byte
 * character can be checked against a lookup list before it is decoded. Three- and four-byte
 * sequences whose decoded character appears in emojiCodes become [emoji=…/] tags in dotted hex form. Everything else is
 * decoded with Encoding.UTF8.
 */
using System;
using System.Collections.Generic;

namespace Tallenor.Framework.Encodings
{
    /// <summary>
    /// QQ网名过滤器
    /// </summary>
    internal class Utf8EmojiDecoder
    {
        /// <summary>
        /// The list comes from splitting one literal on spaces, tabs, CR and LF, with empty entries
        /// dropped. Characters with no whitespace between them therefore form a single entry.
        /// </summary>
        internal static List<string> emojiCodes = new List<string>("😀 😃 😄 😁 😆 😅 😂 ☺😊 😇 🙂 🙃 😉 😓 😪 😴 😍 😘 😗 😙 😚 😜 😝 😛 😳 😁 😔 😌 😒 😞 😣 😢 😭 😨 😰 😥 😤 😠 😡 😷 👻 ☀ 🌸 ☔ ☕ ☎ 🌍 🌝 🌞 ❤ 🚬 🔆 🏃 🚹 🚺 ⚠ 🔫 🌱 👟 📖 💞 💘 💝 💟 💔 💌 💲 💡 💤 💷 ➕ ✔👍 👌 👊 👏 👇 👀 👉 👈 👎 ☝ 🌙 🔅 😋 😎 😏 😈 👿 😲 😧 😦 🙁 ☹ 🔥 🌟 ◐作者： ☜ ☞ ☼ ☾☯ ◕ ◔シ Orz ˇ ⊙ ∈⌒ ⌒ — ▔ ∪".Split(" 	\n\r".ToCharArray(),StringSplitOptions.RemoveEmptyEntries));

        public static string Decode(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return String.Empty;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; )
            {
                // The sequence length comes from the lead byte alone: up to 0xDF means two bytes,
                // up to 0xEF three, and anything higher four. A continuation byte (0x80 to 0xBF)
                // met here is taken as a two-byte lead. A sequence cut off at the end of the array
                // is decoded as it stands (Encoding.UTF8 marks it) and ends the text.
                if (data[i] > 0x7F) // Non-ASCII territory
                {
                    if (i + (data[i] <= 0xDF ? 2 : data[i] <= 0xEF ? 3 : 4) > data.Length)
                    {
                        builder.Append(System.Text.Encoding.UTF8.GetString(data, i, data.Length - i));
                        break;
                    }
                    if (data[i] <= 0xDF) // Two-byte sequence
                    {
                        builder.Append(System.Text.Encoding.UTF8.GetString(data, i, 2));
                        i += 2;
                    }
                    else if (data[i] <= 0xEF) // Three-byte sequence
                    {
                        // Each byte is printed as lowercase hex without padding, and the parts are
                        // joined with dots. For example, bytes E5 80 81 give "e5.80.81", which is
                        // the string placed in the tag.
                        String hexCode = String.Format("{0}.{1}.{2}", data[i].ToString("x"), data[i + 1].ToString("x"), data[i + 2].ToString("x"));
                        if (emojiCodes.Contains(System.Text.Encoding.UTF8.GetString(data, i, 3)))
                        {
                            builder.AppendFormat("[emoji={0}/]", hexCode);
                        }
                        else
                        {
                            builder.Append(System.Text.Encoding.UTF8.GetString(data, i, 3));
                        }
                        i += 3;
                    }
                    else // Four-byte sequence
                    {
                        String hexCode = String.Format("{0}.{1}.{2}.{3}", data[i].ToString("x"), data[i + 1].ToString("x"), data[i + 2].ToString("x"), data[i + 3].ToString("x"));
                        if (emojiCodes.Contains(System.Text.Encoding.UTF8.GetString(data, i, 4)))
                        {
                            builder.AppendFormat("[emoji={0}/]", hexCode);
                        }
                        else
                        {
                            builder.Append(System.Text.Encoding.UTF8.GetString(data, i, 4));
                        }
                        i += 4;
                    }
                }
                else // ASCII
                {
                    builder.Append(System.Text.Encoding.UTF8.GetString(data, i, 1));
                    i++;
                }
            }
            return builder.ToString();
        }
    }
}
