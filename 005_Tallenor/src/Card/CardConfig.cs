/*
 * Holds the card-sale plugin's settings, which are edited in a property grid with rich-text
 * editors. The constructor fills in defaults for every setting. CardPlugin reads Card to find and
 * remove sold entries, formats 余额不足 with the price, returns OK after a private delivery, and
 * checks Mail before emailing the card.
 */
using Tallenor.Framework.SDK;
using Tallenor.Framework;
using System.ComponentModel;
using System.Drawing.Design;
using Tallenor.Framework.Utils;

namespace Tallenor.Card
{
    public class CardConfig : PluginConfig
    {
        /// <summary>
        /// Holds one entry per line as name----price----content. GetCard splits an entry on "----"
        /// and parses the second field as a decimal. It then deletes the entry's line, so each line
        /// sells only once.
        /// </summary>
        string _Card;
        [Category("设置")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DisplayName("卡密")]
        [Description("一行一条，格式是：名称----价格----卡密内容，换行可使用[换行]\r\n用户发送名称购买卡密，例如：邀请码")]
        public string Card
        {
            get
            {
                return _Card;
            }
            set
            {
                _Card = value;
            }
        }

        /// <summary>
        /// Returned to the group in place of the card when the card went out as a temporary
        /// message, which happens when extId &gt; 0.
        /// </summary>
        string _OK;
        [Category("设置")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DisplayName("提取成功")]
        [Description("")]
        public string OK
        {
            get
            {
                return _OK;
            }
            set
            {
                _OK = value;
            }
        }

        /// <summary>
        /// Passed to string.Format with the price as {0}, so any other literal brace in this text
        /// makes Format throw.
        /// </summary>
        string _LessMoney;
        [Category("设置")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DisplayName("余额不足")]
        [Description("")]
        public string 余额不足
        {
            get
            {
                return _LessMoney;
            }
            set
            {
                _LessMoney = value;
            }
        }

        /// <summary>
        /// When true, a purchase mails the card content as both subject and body to the buyer's
        /// number at qq.com.
        /// </summary>
        bool _Mail;
        [Category("设置")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DisplayName("发送邮件")]
        [Description("用户提取卡密成功时，发送邮件给用户")]
        public bool Mail
        {
            get
            {
                return _Mail;
            }
            set
            {
                _Mail = value;
            }
        }


        /// <summary>
        /// 初始化插件配置
        /// </summary>
        public CardConfig()
        {
            OK = "你提取的卡密已发送至你的本插件QQ上";
            Mail = true;
            余额不足 = "提取卡密失败，你的余额不足{0}";
            // Sells 邀请码 at price 1.0. Each [换行] in the content becomes \r\n when the card is
            // delivered.
            Card = "邀请码----1.0----邀请码为：[换行] 您好";
        }
    }
}
