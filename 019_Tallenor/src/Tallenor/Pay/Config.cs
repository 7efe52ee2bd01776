/*
 * Holds the plugin's settings and their defaults. The attributes decide how a property grid
 * groups, labels and edits each setting: Category, DisplayName and Description, plus a rich-text
 * editor for the command and URL fields. The constructor fills every setting, so a new config is
 * usable before anything is loaded.
 */
using System.Collections.Generic;

namespace Tallenor.Pay
{
    using System.ComponentModel;
    using Tallenor.Framework.SDK;
    using Tallenor.Framework.Utils;
    using System.Drawing.Design;

    public class Config : PluginConfig
    {
        public Config()
        {
            Time = 10;
            PushAdmin = true;
            // Starts empty rather than null, so callers can add users right away.
            Users = new List<User>();
            // Group 1 is the trade number; the reply gets {0} = amount, {1} = new balance.
            Renling = @"^认领\s*(\d+)$";
            RenlingReply = "认领成功，金额{0}，现有余额{1}";
            Url = "http://127.0.0.1/api/index.php?w=paysystem&t=alipay";
            Encode = "UTF-8";
        }

        [Category("设置")]
        [DisplayName("刷新订单时间")]
        [Description("不要设置太低，建议10秒以上，刷的太快说不定支付宝屏蔽")]
        public int Time { get; set; }

        [Category("设置")]
        [DisplayName("通知管理员")]
        [Description("发现新订单通知管理员")]
        public bool PushAdmin { get; set; }

        [Category("指令")]
        [Description("如果订单没有留言QQ，可以使用认领指令认领")]
        [DisplayName("认领指令")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public string Renling { get; set; }

        [Category("指令")]
        [DisplayName("认领指令回复")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Description("")]
        public string RenlingReply { get; set; }

        [Category("Web接口")]
        [DisplayName("收到转账通知Web接口")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Description("有了这个功能，机器人可以单纯作为一个收款工具，收到QQ转账就通知你网站，自行完成发货、充值等业务，填写http地址")]
        public string Url { get; set; }

        [Category("Web接口")]
        [DisplayName("Web接口编码")]
        [Description("UTF-8或GB2312")]
        public string Encode { get; set; }

        /// <summary>
        /// Hidden from the property grid, but it stays a public, settable property.
        /// </summary>
        [Browsable(false)]
        public List<User> Users { get; set; }
    }
}
