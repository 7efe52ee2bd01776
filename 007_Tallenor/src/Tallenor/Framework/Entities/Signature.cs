/*
 * Parses a user's personal signature from a protocol packet into its text and its modification
 * time, in either a full form or a short form. Both readers log and swallow any exception, so on a
 * malformed packet Sig and ModifiedTime keep whatever was read before the failure.
 */
using Tallenor.Framework.Utils;
using Buffers;
using System;
using System.Text;
namespace Tallenor.Framework.Entities
{
    public class Signature
    {
        public string Sig
        {
            get;
            set;
        }
        public DateTime ModifiedTime
        {
            get;
            set;
        }
        /// <summary>
        /// Reads the time, then, if at least two bytes remain, a nested buffer of entries appended
        /// in order. With fewer than two bytes left, Sig becomes empty.
        /// </summary>
        internal void ReadFullSignature(PacketBuffer byteArray)
        {
            try
            {
                ModifiedTime = byteArray.ReadTime();
                var b = new StringBuilder();
                if (byteArray.ReadableBytes >= 2U)
                {
                    var entries = new PacketBuffer(byteArray.ReadBlock());
                    while (entries.ReadableBytes != 0U)
                    {
                        // The first byte of each entry is skipped unread, and the second gives the
                        // chunk length, so one chunk holds at most 255 bytes.
                        entries.ReadByte();
                        var count = (int)entries.ReadByte();
                        b.Append(Encoding.UTF8.GetString(entries.ReadBytes(count)));
                    }
                }
                Sig = b.ToString();
            }
            catch (Exception arg)
            {
                QQLog.Error(arg, "解析签名出错，SIGN={0}", new object[]
                {
                    byteArray
                });
            }
        }
        internal void ReadShortSignature(PacketBuffer byteArray)
        {
            try
            {
                ModifiedTime = byteArray.ReadTime();
                if (byteArray.ReadableBytes >= 2U)
                {
                    // A single length byte precedes the text here, and unlike the full form, Sig
                    // is left unchanged when fewer than two bytes remain.
                    var count = (int)byteArray.ReadByte();
                    Sig = Encoding.UTF8.GetString(byteArray.ReadBytes(count));
                }
            }
            catch (Exception arg)
            {
                QQLog.Error(arg, "解析签名出错，SIGN={0}", new object[]
                {
                    byteArray
                });
            }
        }
        public override string ToString()
        {
            // MinValue marks a signature whose time was never read, and such a signature prints as
            // an empty string.
            if (ModifiedTime != DateTime.MinValue)
            {
                return string.Format("签名({0}) {1}", ModifiedTime, Sig);
            }
            return "";
        }
    }
}
