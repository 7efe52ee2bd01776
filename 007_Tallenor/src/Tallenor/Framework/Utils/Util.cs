/*
 * Static helpers used across the program: they convert between Unix seconds or milliseconds and
 * DateTime, hex text and bytes, dotted IPv4 text and bytes, and free text into number or line
 * lists. They also build MD5 signatures through a PacketBuffer, AES-encrypt strings under an
 * MD5-derived key, wrap protobuf and GZip behind byte-array calls, and write image data under the
 * executable's folder. Random and RandomChars are shared static state: GenerateRandomBytes draws
 * from Random, and GenerateRandomString reorders RandomChars in place, so each call starts from
 * the order the previous call left. Some helpers build on others: MapFile and SaveImageFile on
 * MapPath, StrToHashSet on ToUintList, Format on ToHex and ComputeSignature on BuildSignature.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.IO.Compression;
using System.Web.Script.Serialization;
using ProtoBuf;

namespace Tallenor.Framework.Utils
{
    public static class Util
    {
        public static readonly DateTime Year2100 = new DateTime(2100, 1, 1);
        /// <summary>
        /// Parsed as an Unspecified-kind date at 08:00 and used only by ToEpochMilliseconds and
        /// FromEpochMilliseconds, so their values are counted from a different zero point than the
        /// GetTimeSpan and GetDateTime methods, which use midnight 1970-01-01.
        /// </summary>
        internal static DateTime UnixEpoch = DateTime.Parse("1970-01-01 08:00:00");
        /// <summary>
        /// Seeded from the low 32 bits of the current tick count; GenerateRandomBytes draws from
        /// this shared instance.
        /// </summary>
        public static Random Random = new Random((int)DateTime.Now.Ticks);
        /// <summary>
        /// Character pool for GenerateRandomString; that method shuffles this array in place on
        /// every call.
        /// </summary>
        internal static char[] RandomChars = StringResources.StringTable.GetString(17258).ToCharArray();

        /// <summary>
        /// Shape of the JSON reply read by ToDWZ; the property names match the reply's keys, and
        /// ToDWZ accepts the reply only when status is 0.
        /// </summary>
        public class TinyUrlResponse
        {
            public string tinyurl { get; set; }
            public int status { get; set; }
            public string longurl { get; set; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint GetUInt(byte[] inData, int offset,int len)
        {
            // Reads bytes big-endian, at most eight of them; because the accumulator is a uint,
            // only the last four bytes read survive the shifts. Example: bytes 01 02 03 at offset
            // 0 with len 3 give 0x010203 = 66051.
            uint num = 0;
            int maxl = 0;
            if (len > 8)
                maxl = offset + 8;
            else
                maxl = offset + len;
            for (int i = offset; i < maxl; i++)
            {
                num <<= 0x8;
                num |= inData[i];
            }
            return num;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetTimeSpan()
        {
            // Whole seconds since midnight 1970-01-01 UTC, truncated to int; the subtraction
            // ignores DateTimeKind, so UtcNow lines up with the plain epoch value.
            return (int)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UInt32 GetTimeSpan(DateTime time)
        {
            // Converts to UTC first, so a Local or Unspecified time is taken as local; the
            // fractional second is dropped by the cast.
            return (UInt32)(time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetDateTime(int TimeSpan)
        {
            // Inverse of GetTimeSpan: 86400 becomes 1970-01-02 00:00 UTC, then shifted to local
            // time.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(TimeSpan).ToLocalTime();
        }

        /// <summary>
        ///     指定以[]包裹的Hex格式数据转换为Byte[]
        /// </summary>
        /// <param name="hexStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ToBytes(string hexStr)
        {
            // Brackets and line breaks are stripped so the text from Format can be read back; with
            // an odd number of digits left, the final Substring(j, 2) throws.
            hexStr = hexStr.Replace("[", "").Replace("]", "").Replace("\r", "").Replace("\n", "");
            int i = hexStr.Length;
            byte[] bys = new byte[i / 2];
            for (int j = 0; j < i; j += 2)
            {
                bys[j / 2] = Convert.ToByte(hexStr.Substring(j, 2), 16);
            }
            return bys;
        }

        /// <summary>
        ///     获取指定长度的随机字节
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] GenerateRandomBytes(int count = 16)
        {
            var result = new byte[count];
            Random.NextBytes(result);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long ToEpochMilliseconds(DateTime time)
        {
            // Milliseconds relative to UnixEpoch; DateTime subtraction ignores kind, so the
            // caller's time is used as given.
            return (long)(time - UnixEpoch).TotalMilliseconds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime FromEpochMilliseconds(long TimeSpan)
        {
            // One millisecond is 10000 ticks, so 1000 maps to one second after UnixEpoch.
            return UnixEpoch.AddTicks(TimeSpan * 10000);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAllZero(byte[] vBuffer)
        {
            // An empty array has no non-zero byte and so returns true.
            for (int iIndex = 0; iIndex < vBuffer.Length; iIndex++)
            {
                if (vBuffer[iIndex] != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///     格式化IP
        /// </summary>
        /// <param name="IP"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string IpToString(byte[] IP)
        {
            return String.Format("{0}.{1}.{2}.{3}", IP[0] & 0xff, IP[1] & 0xff, IP[2] & 0xff, IP[3] & 0xff);
        }

        /// <summary>
        ///     将IP地址转换为字节型
        /// </summary>
        /// <param name="IP"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] IpToBytes(string IP)
        {
            byte[] vBuffer = new byte[4];
            string[] vIPSpilt = IP.Split('.');
            // Text that does not split into exactly four parts yields four zero bytes; each part
            // is parsed as int and cut to its low 8 bits, so "256" becomes 0, and a non-numeric
            // part makes int.Parse throw.
            if (vIPSpilt.Length == 4)
            {
                for (int iIndex = 0; iIndex < 4; iIndex++)
                {
                    vBuffer[iIndex] = (byte)(int.Parse(vIPSpilt[iIndex]));
                }
            }
            return vBuffer;
        }


        /// <summary>
        /// byte[]转16进制字符串
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHex(this byte[] bs, string NewLine = "", string Format = "{0} ")
        {
            if (bs == null)
            {
                return string.Empty;
            }
            int i = 0;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bs)
            {
                // NewLine goes before every sixteenth byte, including the first; the closing Trim
                // removes that leading break and the trailing separator, so 17 bytes with "\r\n"
                // give two lines of 16 and 1.
                if (i++ % 16 == 0)
                    sb.Append(NewLine);
                sb.AppendFormat(Format, b.ToString("X2"));
            }
            return sb.ToString().Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Format(byte[] bs)
        {
            // Each byte is wrapped as [XX] with 16 per line, which is the layout ToBytes reads
            // back.
            return ToHex(bs, "\r\n", "[{0}]");
        }


        /// <summary>
        ///   获取当前路径
        /// </summary>
        /// <param name="CreateDirectory">如果目录不存在, 是否创建</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MapPath() => MapPath("");

        /// <summary>
        /// An empty or blank path returns the assembly folder and creates nothing; otherwise
        /// Path.Combine joins the path to that folder (an absolute path replaces it), and by
        /// default the result is treated as a directory and created if missing.
        /// </summary>
        public static string MapPath(this string path, bool CreateDirectory = true)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);
            if (CreateDirectory)
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            return path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MapFile(string file)
        {
            // Joins the file name to the assembly folder without creating any directory.
            return Path.Combine(MapPath(), file);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComputeSignature(uint key, string text, string suffix)
        {
            var md5 = MD5.Create();
            // The MD5 of the UTF-8 text becomes the hash input to BuildSignature.
            return BuildSignature(key, md5.ComputeHash(Encoding.UTF8.GetBytes(text)), suffix);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildSignature(uint key, byte[] hash, string suffix)
        {
            var md5 = MD5.Create();
            // The buffer holds the 16-byte hash, then a zero uint, then the key, in PacketBuffer's
            // byte order; changing this order or these values changes every signature.
            var buffer = new Buffers.PacketBuffer();
            buffer.WriteBytes(hash);
            buffer.WriteUInt(0);
            buffer.WriteUInt(key);
            var hash1 = md5.ComputeHash(buffer.ToArray());

            var sb = new StringBuilder();
            hash1.ToList().ForEach(t => sb.Append(t.ToString("X2")));
            // The first digest becomes 32 uppercase hex characters, followed by the uppercased
            // suffix; that string is hashed again, and the result is returned as 32 uppercase hex
            // characters.
            sb.Append(suffix.ToUpper());

            var hash2 = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
            sb.Clear();
            hash2.ToList().ForEach(t => sb.Append(t.ToString("X2")));

            return sb.ToString();
        }

        /// <summary>
        /// 根据传入的字符串，生成唯一的ID
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetSha1Hex(string str)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // ASCIIEncoding turns each non-ASCII character into '?', so strings that differ only
            // in such characters get the same 40-character hex result.
            byte[] bytes_sha1_in = new ASCIIEncoding().GetBytes(str);
            return BitConverter.ToString(sha1.ComputeHash(bytes_sha1_in)).Replace("-", "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GenerateRandomString(int count)
        {
            var r = new Random();

            byte[] key = new byte[RandomChars.Length];
            r.NextBytes(key);

            // Sorting the characters by random byte keys shuffles the shared pool in place; Take
            // then returns up to count distinct positions, and the whole pool when count is larger
            // than it.
            Array.Sort(key, RandomChars);

            return string.Join("", RandomChars.Take(count));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color GetRandomColor()
        {
            // A second generator is seeded after a random pause of 0 to 49 ms, so its tick seed is
            // normally not the first one's.
            Random randomNum_first = new Random((int)DateTime.Now.Ticks);
            Thread.Sleep(randomNum_first.Next(50));
            Random randomNum_sencond = new Random((int)DateTime.Now.Ticks);

            int int_Red = randomNum_first.Next(256);
            int int_Green = randomNum_sencond.Next(256);
            // Blue fills the gap so the three channels sum to about 400, capped at 255: R=100,
            // G=50 gives B=250; R=50, G=20 gives 330, capped to 255; R=250, G=200 gives 0.
            int int_Blue = (int_Red + int_Green > 400) ? 0 : 400 - int_Red - int_Green;
            int_Blue = (int_Blue > 255) ? 255 : int_Blue;
            return Color.FromArgb(int_Red, int_Green, int_Blue);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ListToString<T>(IList<T> lists)
        {
            if (lists == null)
            {
                return string.Empty;
            }

            // A null list gives an empty string; items are joined with '|' through their ToString.
            return String.Join("|", lists.ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<uint> ToUintList(this string str)
        {
            List<uint> idList = new List<uint>();
            try
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    // Every digit run is taken and signs or separators are ignored, so "12,-3;4x5"
                    // gives 12, 3, 4, 5; runs too large for uint fail TryParse and are skipped.
                    for (Match match = Regex.Match(str, @"\d+"); match.Success; match = match.NextMatch())
                    {
                        uint n;
                        if (uint.TryParse(match.Value, out n))
                            idList.Add(n);
                    }
                }
            }
            catch { }

            return idList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<long> ToLongList(string str)
        {
            List<long> idList = new List<long>();
            try
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    // Same digit-run scan as ToUintList, kept as long values.
                    for (Match match = Regex.Match(str, @"\d+"); match.Success; match = match.NextMatch())
                    {
                        long n;
                        if (long.TryParse(match.Value, out n))
                            idList.Add(n);
                    }
                }
            }
            catch { }

            return idList;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string[]> ToStringArrList(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return new List<string[]>();
            }
            var list = new List<string[]>();
            // Each non-empty line is split at its first tab into at most two parts, so "a\tb\tc"
            // gives ["a", "b\tc"] and a line with no tab gives one element.
            str.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(t => list.Add(t.Split(new char[] { '\t' }, 2, StringSplitOptions.RemoveEmptyEntries)));
            return list;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> ToStringList(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return new List<string>();
            }
            // Splitting on \r and \n with empty entries removed means "\r\n" endings leave no
            // blank items.
            return str.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> ToIntList(this string str)
        {
            List<int> idList = new List<int>();
            try
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    // Same digit-run scan, so "-5" yields 5 and values beyond int range are
                    // skipped.
                    for (Match match = Regex.Match(str, @"\d+"); match.Success; match = match.NextMatch())
                    {
                        int n;
                        if (int.TryParse(match.Value, out n))
                            idList.Add(n);
                    }
                }
            }
            catch { }

            return idList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<double> ToDoubleList(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return new List<double>();
            }
            var list = new List<double>();
            // Comma-separated entries are parsed with the current culture's number format; entries
            // that fail to parse are dropped.
            str.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(t =>
            {
                double d = 0;
                if (double.TryParse(t, out d))
                {
                    list.Add(d);
                }
            });

            return list;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HashSet<UInt32> StrToHashSet(string str)
        {
            // Duplicate numbers from the text collapse into a single entry.
            return new HashSet<uint>(ToUintList(str));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveImageFile(uint uin, byte[] data)
        {
            // The file is named after uin and sits in res\qrcode under the assembly folder, which
            // MapPath creates if missing.
            string filename = Path.Combine(MapPath(@"res\qrcode", true), uin + ".png");
            var mode = FileMode.Append;
            // Data of more than four bytes that starts with the PNG signature replaces the file;
            // any other data is appended, so later chunks extend the image begun by the first.
            if (data.Length > 4)
            {
                if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
                {
                    mode = FileMode.Create;
                }
            }
            using (var sw = new FileStream(filename, mode, FileAccess.Write, FileShare.ReadWrite))
            {

                sw.Write(data, 0, data.Length);
                sw.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceNick(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return str;
            }
            // Entities are decoded first so encoded color tags become real tags; each <color
            // ...>...</color> span is then removed together with its text, and the remaining
            // &#...; sequences of four or more characters are deleted.
            str = System.Web.HttpUtility.HtmlDecode(str);
            str = Regex.Replace(str, @"<color(\s+?)(?:(.*?))>((?:(?!</color>).)*?)</color>", "");
            str = Regex.Replace(str, @"&#[\w\d]{4,};", "");
            return str.Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encrypt(string str, string key)
        {

            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            // The MD5 of the UTF-8 key gives 16 bytes, used as the AES-128 key and also as the IV;
            // AesManaged defaults to CBC with PKCS7 padding, and Decrypt must get the same key
            // string.
            byte[] md5key = new MD5CryptoServiceProvider().TransformFinalBlock(keyArray, 0, keyArray.Length);

            byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);
            byte[] encryptArray = new AesManaged().CreateEncryptor(md5key, md5key.Take(16).ToArray()).TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(encryptArray);



        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Decrypt(string str, string key)
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            byte[] md5key = new MD5CryptoServiceProvider().TransformFinalBlock(keyArray, 0, keyArray.Length);

            // Text that is not valid Base64 throws FormatException; a different key normally fails
            // on padding with a CryptographicException.
            byte[] toDecryptArray = Convert.FromBase64String(str);
            byte[] decryptArray = new AesManaged().CreateDecryptor(md5key, md5key.Take(16).ToArray()).TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return Encoding.UTF8.GetString(decryptArray);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncodeUBB(this string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return str;
            }
            // Removes bracket tokens without whitespace, such as "[b]", and URL-like text that has
            // a slash after the host, so "see [b]site.com/a/page.html" becomes "see ".
            return Regex.Replace(str, @"\[\S+?\]|(https?://)?((_[a-zA-Z0-9]+|[a-zA-Z]+)\.)+[a-zA-Z]+/((([a-zA-Z0-9_-]|%)+/)*([a-zA-Z0-9_-]|%)+\.?[a-zA-Z0-9]+(\?[a-zA-Z0-9&=_-]+)?(#\w+)?)?", "", RegexOptions.IgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDWZ(this string url)
        {
            // Only URLs containing "qrcode" are sent to the shortening service; any other value,
            // including null or blank, comes back unchanged.
            if (string.IsNullOrWhiteSpace(url) || !url.Contains("qrcode"))
            {
                return url;
            }
            try
            {
                using (var wc = new WebClient())
                {
                    wc.Headers.Add("content-type", "application/x-www-form-urlencoded");
                    // Posts a form body with the source value and the UTF-8 URL-encoded long URL,
                    // then decodes the reply as UTF-8 and deserializes it into TinyUrlResponse.
                    var dwz = JSON.Deserialize<TinyUrlResponse>(Encoding.UTF8.GetString(wc.UploadData("http://api.t.sina.com.cn/short_url/shorten.json", "POST", Encoding.UTF8.GetBytes("source=YOUR_APP_KEY&url_long=" + HttpUtility.UrlEncode(url, System.Text.Encoding.UTF8)))));
                    if (dwz != null && dwz.status == 0)
                    {
                        return dwz.tinyurl;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the original URL is returned, as it also is when the
                // status is not 0.
                QQLog.Error("获取短网址出错", ex);
            }
            return url;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ProtoSerialize<T>(T o)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, o);
                var reader = new BinaryReader(stream);
                // Serialize leaves the position at the end, so the stream is rewound first;
                // without this ReadBytes would return nothing.
                stream.Position = 0;
                return reader.ReadBytes((int)stream.Length);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static T ProtoDeserialize<T>(byte[] data)
        {
            return Serializer.Deserialize<T>(new MemoryStream(data));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compress(byte[] inputBytes)
        {
            using (var outStream = new MemoryStream())
            {
                // leaveOpen keeps outStream usable after the GZip stream closes, and Close writes
                // the GZip trailer, so ToArray must come after it to get complete data.
                using (var zipStream = new GZipStream(outStream, CompressionMode.Compress, true))
                {
                    zipStream.Write(inputBytes, 0, inputBytes.Length);
                    zipStream.Close();
                    return outStream.ToArray();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decompress(byte[] inputBytes)
        {
            using (var inStream = new MemoryStream(inputBytes))
            {
                using (var zipStream = new MemoryStream())
                {
                    using (var gZipStream = new GZipStream(inStream, CompressionMode.Decompress))
                    {
                        // All decompressed bytes are copied into memory; input that is not GZip
                        // data throws InvalidDataException.
                        gZipStream.CopyTo(zipStream);
                        gZipStream.Close();
                        return zipStream.ToArray();
                    }
                }
            }
        }
    }
}
