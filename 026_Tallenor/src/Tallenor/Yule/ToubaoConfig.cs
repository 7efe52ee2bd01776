/*
 * Holds the payout odds, bet limit and reply templates for the game named 骰宝, shaped for editing
 * in a property grid. Each public property stores straight into one private field. The
 * System.ComponentModel attributes group the properties under categories (语言设置 for text, 设置 for
 * limits, 赔率设置 for odds) and supply the shown display names and descriptions. The Editor attribute
 * assigns PropertyGridRichText as the UITypeEditor for the four text properties. The constructor
 * fills the inherited BaseConfig members and every odds and template field with defaults, so a new
 * instance is ready to show or use.
 */
namespace Tallenor.Yule
{
    using Tallenor.Framework.Utils;
    using System.ComponentModel;
    using System.Drawing.Design;

    public class ToubaoConfig : BaseConfig
    {
        /// <summary>
        /// Backing fields for the reply templates and the end message; only the properties below
        /// read or write them.
        /// </summary>
        private string _zuozhuangReply;
        private string _kaizhuangReply;
        private string _yaReply;
        private string _EndMsg;
        /// <summary>
        /// Integer odds fields, one per bet kind, plus the per-user bet limit.
        /// </summary>
        private int _MaxYa;
        private int _BaoZi1;
        private int _BaoZi;
        private int _points4_17;
        private int _points5_16;
        private int _points6_15;
        private int _points7_14;
        private int _points8_13;
        private int _points9_10_11_12;
        private int _QUANSHAI;
        private int _SHUANGSHAI;
        private int _DANSHAI;
        private int _DAXIAO;
        private int _SHUANGSHUANG;
        private int _DUIZI;
        private int _PAIJIU;

        public ToubaoConfig()
        {
            this.Name = "骰宝";
            this.Status = true;
            this.Description = "";
            this.MinExtcredits = 100;
            this.MinExtcreditsType = 1;
            // The default templates carry %s placeholders: one here, one in kaizhuangReply and
            // four in yaReply.
            this.zuozhuangReply = "宝官【%s】通吃庄家";
            this.kaizhuangReply = "宝官【%s】开始坐庄";
            this.yaReply = "感谢【%s】为宝官【%s】投入%s%s元";
            this.EndMsg = "";
            this.MaxYa = 1;
            // Hex literals: 0x96 is 150 and 0x18 is 24, matching the 1赔150 and 1赔24 descriptions;
            // 0x12 below is 18, matching the 1赔18 description of the 5/16 total.
            this.豹子1 = 0x96;
            this.豹子 = 0x18;
            this._4_17 = 50;
            this._5_16 = 0x12;
            this._6_15 = 14;
            this._7_14 = 12;
            this._8_13 = 8;
            this._9_10_11_12 = 6;
            // These six assign the backing fields directly and skip the setters. With pass-through
            // setters the result is the same, but logic placed in one of those setters would not
            // run for these defaults.
            this._QUANSHAI = 3;
            this._SHUANGSHAI = 2;
            this._DANSHAI = 1;
            this._DAXIAO = 1;
            this._SHUANGSHUANG = 1;
            this._DUIZI = 8;
            this._PAIJIU = 5;
        }

        /// <summary>
        /// These attributes only affect how a property grid groups, labels and edits the value; the
        /// stored string is not changed by them.
        /// </summary>
        [Category("语言设置"), DisplayName("坐庄回复"), Editor(typeof(PropertyGridRichText), typeof(UITypeEditor)), Description("")]
        public string zuozhuangReply
        {
            get
            {
                return this._zuozhuangReply;
            }
            set
            {
                this._zuozhuangReply = value;
            }
        }

        [DisplayName("开庄回复"), Category("语言设置"), Description(""), Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public string kaizhuangReply
        {
            get
            {
                return this._kaizhuangReply;
            }
            set
            {
                this._kaizhuangReply = value;
            }
        }

        /// <summary>
        /// The default text has four %s slots, more than any other template here.
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor)), Category("语言设置"), DisplayName("押注回复"), Description("")]
        public string yaReply
        {
            get
            {
                return this._yaReply;
            }
            set
            {
                this._yaReply = value;
            }
        }

        /// <summary>
        /// EndMsg defaults to an empty string, not null.
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor)), DisplayName("揭晓骰宝"), Description(""), Category("语言设置")]
        public string EndMsg
        {
            get
            {
                return this._EndMsg;
            }
            set
            {
                this._EndMsg = value;
            }
        }

        /// <summary>
        /// MaxYa defaults to 1. Its description advises keeping it at 3 or less to prevent
        /// flooding, but the setter does not enforce that.
        /// </summary>
        [Description("为了防止刷屏，建议不大于3"), Category("设置"), DisplayName("同一用户下注次数限制")]
        public int MaxYa
        {
            get
            {
                return this._MaxYa;
            }
            set
            {
                this._MaxYa = value;
            }
        }

        /// <summary>
        /// The odds are plain ints. The description restates the default 150 as literal text, so
        /// editing the value in the grid leaves that text unchanged.
        /// </summary>
        [Description("三个骰子全一样，并且点数一样，1赔150"), Category("赔率设置"), DisplayName("豹子一")]
        public int 豹子1
        {
            get
            {
                return this._BaoZi1;
            }
            set
            {
                this._BaoZi1 = value;
            }
        }

        [Category("赔率设置"), Description("三个骰子全一样，1赔24"), DisplayName("豹子")]
        public int 豹子
        {
            get
            {
                return this._BaoZi;
            }
            set
            {
                this._BaoZi = value;
            }
        }

        /// <summary>
        /// A name made of an underscore and digits is a valid C# identifier; the grid shows the
        /// DisplayName 4、17点 instead.
        /// </summary>
        [Description("1赔50"), Category("赔率设置"), DisplayName("4、17点")]
        public int _4_17
        {
            get
            {
                return this._points4_17;
            }
            set
            {
                this._points4_17 = value;
            }
        }

        [Description("1赔18"), Category("赔率设置"), DisplayName("5、16点")]
        public int _5_16
        {
            get
            {
                return this._points5_16;
            }
            set
            {
                this._points5_16 = value;
            }
        }

        [DisplayName("6、15点"), Category("赔率设置"), Description("1赔14")]
        public int _6_15
        {
            get
            {
                return this._points6_15;
            }
            set
            {
                this._points6_15 = value;
            }
        }

        [DisplayName("7、14点"), Description("1赔12"), Category("赔率设置")]
        public int _7_14
        {
            get
            {
                return this._points7_14;
            }
            set
            {
                this._points7_14 = value;
            }
        }

        [Category("赔率设置"), Description("1赔8"), DisplayName("8、13点")]
        public int _8_13
        {
            get
            {
                return this._points8_13;
            }
            set
            {
                this._points8_13 = value;
            }
        }

        /// <summary>
        /// One value covers all four middle totals, 9 through 12, with a default of 6.
        /// </summary>
        [Category("赔率设置"), Description("1赔6"), DisplayName("9、10、11、12点")]
        public int _9_10_11_12
        {
            get
            {
                return this._points9_10_11_12;
            }
            set
            {
                this._points9_10_11_12 = value;
            }
        }

        /// <summary>
        /// 全骰, 双骰 and 单骰 default to 3, 2 and 1, following how many dice their descriptions count.
        /// </summary>
        [Category("赔率设置"), Description("3个骰子中，1赔3"), DisplayName("全骰")]
        public int 全骰
        {
            get
            {
                return this._QUANSHAI;
            }
            set
            {
                this._QUANSHAI = value;
            }
        }

        [Category("赔率设置"), DisplayName("双骰"), Description("2个骰子中，1赔2")]
        public int 双骰
        {
            get
            {
                return this._SHUANGSHAI;
            }
            set
            {
                this._SHUANGSHAI = value;
            }
        }

        [DisplayName("单骰"), Description("1个骰子中，1赔1"), Category("赔率设置")]
        public int 单骰
        {
            get
            {
                return this._DANSHAI;
            }
            set
            {
                this._DANSHAI = value;
            }
        }

        /// <summary>
        /// One value covers both total ranges, 4–10 and 11–17, with a default of 1.
        /// </summary>
        [Description("总点数4-10、11-17，1赔1"), Category("赔率设置"), DisplayName("大小")]
        public int 大小
        {
            get
            {
                return this._DAXIAO;
            }
            set
            {
                this._DAXIAO = value;
            }
        }

        /// <summary>
        /// 单双 is stored in the field _SHUANGSHUANG, with a default of 1.
        /// </summary>
        [Category("赔率设置"), DisplayName("单双"), Description("总点数，1赔1")]
        public int 单双
        {
            get
            {
                return this._SHUANGSHUANG;
            }
            set
            {
                this._SHUANGSHUANG = value;
            }
        }

        /// <summary>
        /// 对子 defaults to 8, which the constructor writes to _DUIZI directly.
        /// </summary>
        [Category("赔率设置"), Description("有两个骰子一样点数，1赔8"), DisplayName("对子")]
        public int 对子
        {
            get
            {
                return this._DUIZI;
            }
            set
            {
                this._DUIZI = value;
            }
        }

        /// <summary>
        /// 牌九 defaults to 5; its description refers to the 15 possible pairs of two different dice
        /// faces.
        /// </summary>
        [Description("投注 15 种 2 颗骰子可能出现的组合，1赔5，没看懂这个规则，有懂得请指教，我好加上该指令"), DisplayName("牌九"), Category("赔率设置")]
        public int 牌九
        {
            get
            {
                return this._PAIJIU;
            }
            set
            {
                this._PAIJIU = value;
            }
        }
    }
}
