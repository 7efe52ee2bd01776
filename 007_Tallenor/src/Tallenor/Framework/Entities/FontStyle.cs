/*
 * Holds a chat font style and moves it between three forms: a semicolon-separated string through
 * the string constructor and ToString, a fixed binary layout through Write and Read, and a packed
 * layout through ReadCompact. The parameterless constructor supplies the defaults. When Read or
 * ReadCompact catch an exception, fields not yet reached keep their earlier values. Both return
 * the same instance, so the calls can be chained.
 */
using System;
using System.Drawing;
using Tallenor.Framework.Utils;

namespace Tallenor.Framework.Entities
{
    /// <summary>
    /// QQ字体风格
    /// </summary>
    public class FontStyle
    {
        /// <summary>
        /// 随机颜色(群中最多255种不同颜色,默认GRB)
        /// </summary>
        public bool RandColor
        {
            get;
            set;
        }

        /// <summary>
        /// 字体名称
        /// </summary>
        public string FontName
        {
            get;
            set;
        }

        /// <summary>
        /// 字体大小(包括flag和size,范围0-15,默认9)
        /// </summary>
        public byte FontSize
        {
            get;
            set;
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// 字体附加flag
        /// </summary>
        public FontFlag FontFlag
        {
            get;
            set;
        }

        public FontStyle()
        {
            this.FontName = "宋体";
            this.FontSize = 9;
            this.Color = Color.Black;
            this.FontFlag = FontFlag.NONE;
            this.RandColor = false;
        }

        /// <summary>
        /// Parses the five fields in the order ToString writes them, adding a leading # to the
        /// color when it has none and is not a known color name. Blank input keeps every default. Fewer than five entries, or a
        /// field that fails to parse, throws here uncaught. Empty fields are dropped by
        /// RemoveEmptyEntries, which shifts the later fields left.
        /// </summary>
        public FontStyle(string value)
            : this()
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                var list = value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                this.FontName = list[0];
                this.FontSize = byte.Parse(list[1]);
                this.Color = ColorTranslator.FromHtml(list[2].StartsWith("#") || Color.FromName(list[2]).IsKnownColor ? list[2] : "#" + list[2]);
                this.FontFlag = (FontFlag)Enum.Parse(typeof(FontFlag), list[3]);
                this.RandColor = bool.Parse(list[4]);
            }
        }

        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3};{4}",
                this.FontName,this.FontSize,ColorTranslator.ToHtml(this.Color),this.FontFlag,this.RandColor);
        }

        #region 内部使用
        internal void Write(Buffers.PacketBuffer buffer)
        {
            try
            {
                // Layout: a zero byte, then color as B, G, R, then size, the flag byte, three
                // fixed bytes, a one-byte name length, the UTF-8 font name and two zero bytes.
                // Read consumes the same order.
                buffer.WriteByte(0);//无效属性
                if (this.RandColor)
                {
                    // With RandColor set, each Write replaces the stored Color with a new random
                    // one.
                    this.Color = Util.GetRandomColor();
                }
                buffer.WriteByte(this.Color.B);
                buffer.WriteByte(this.Color.G);
                buffer.WriteByte(this.Color.R);
                buffer.WriteByte(this.FontSize);
                buffer.WriteByte((byte)this.FontFlag);
                buffer.WriteBytes(new byte[] { 0x86, 0x02, 0x00 });
                var nameBytes = System.Text.Encoding.UTF8.GetBytes(this.FontName);
                buffer.WriteByte((byte)nameBytes.Length);
                buffer.WriteBytes(nameBytes);
                buffer.WriteBytes(new byte[2]);
            }
            catch (Exception exp)
            {
                // The exception is logged and swallowed, so the buffer may hold a partly written
                // style.
                QQLog.Error("Font_New_Build.Build", exp);
            }
        }

        internal FontStyle Read(Buffers.PacketBuffer buffer)
        {
            try
            {
                buffer.ReadByte();//0               
                var b = buffer.ReadByte();
                var r = buffer.ReadByte();
                var g = buffer.ReadByte();
                // The local names are crossed: b, r and g receive the wire's B, G and R bytes, and
                // FromArgb(g, r, b) passes them on as red, green and blue. For example, wire bytes
                // 10 20 30 give R=30, G=20, B=10.
                this.Color = Color.FromArgb(g, r, b);
                this.FontSize = buffer.ReadByte();
                this.FontFlag = (FontFlag)buffer.ReadByte();
                buffer.ReadBytes(3);//86 02 00
                var length = buffer.ReadByte();
                this.FontName = buffer.ReadString(length);
                buffer.ReadBlock();//2个00
            }
            catch (Exception exp)
            {
                QQLog.Error(string.Format("Font.Decode->Invaild font encoding {0}", buffer.ToArray().ToHex()), exp);
            }

            return this;
        }

        /// <summary>
        /// 版本2660007
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        internal FontStyle ReadCompact(Buffers.PacketBuffer buffer)
        {
            try
            {
                buffer.ReadBytes(2);
                var bt = buffer.ReadByte();
                // One byte packs flag and size: the top three bits are the flag and the low four
                // are the size. For example, 0x29 gives flag 1 and size 9. Bit 4 is ignored.
                this.FontFlag = (FontFlag)(bt >> 5);
                this.FontSize = (byte)(bt & 0x0F);//其他的字体大小
                var b = buffer.ReadByte();
                var r = buffer.ReadByte();
                var g = buffer.ReadByte();
                // Same B, G, R wire order as in Read.
                this.Color = Color.FromArgb(g, r, b);
                buffer.ReadByte();
                buffer.ReadBytes(2);
                // The font name takes everything left except one final byte, measured as Length
                // minus Position minus one. That last byte is then read and dropped.
                this.FontName = buffer.ReadString(buffer.Length - buffer.Position() - 1);
                buffer.ReadByte();
            }
            catch (Exception exp)
            {
                QQLog.Error("Font_New.FontDecode", exp);
            }

            return this;
        }

        #endregion
    }
}
