/*
 * Holds the plugin's editable settings: the command patterns, reply templates, allowed group
 * numbers, purchase prices and fee rates. The constructor fills in defaults. The public get/set
 * properties carry ComponentModel attributes so a property grid can list them by Category and edit
 * text in a rich-text editor. Commands are regular expressions whose named or numbered groups
 * carry the parsed arguments.
 */
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Collections.Generic;
using System.ComponentModel;

namespace Tallenor.Point
{
    /// <summary>
    /// Extends PluginConfig. Every setting is a public auto-property, so the editor and any
    /// serializer can replace the defaults set below.
    /// </summary>
    public class PointConfig : PluginConfig
    {
        /// <summary>
        /// Gives every property a value, so no string or list starts out null.
        /// </summary>
        public PointConfig()
        {
            // GetMoneyReply and GetPointReply hold bracketed tokens such as [余额] as variables;
            // the other replies are string.Format texts filled in PointPlugin's argument order.
            QQPayReply = "已自动录入你的充值，链接后即可查询余额。";
            QQPayAdmin = true;
            // The default single entry 1 opens the plugin to all groups, going by the Description
            // on ExternalIds, where 0 stands for private chat.
            ExternalIds = new List<uint>()
            {
                1
            };
            
            GetMoneyCmd = "查余额";
            GetMoneyReply = "您的余额：[余额]";

            GetPointCmd = "查积分";
            GetPointReply = "[这是你的积分，买物资才用得着它]\r\n金钱：[积分1]\r\n物品：[积分2]\r\n经验：[积分0]\r\n威望：[积分3]";

            // Groups come out by position. "买10元金钱" gives 1 = "10", 2 = "元", 3 = "金钱". "买10000金钱"
            // leaves group 2 empty, and "买1.5元金钱" gives "1.5" as group 1.
            PayPointCmd = @"^买(\d+(?:\.\d+)?)(元?)(.+)$";
            // Uses placeholders {0} to {4}. Any literal brace added while editing would need
            // doubling to survive string.Format.
            PayPointReply = "1、已经用余额￥{0}购买{2} {1}点；\r\n2、现余额：{3} 现积分：{4}；\r\n3、如有问题，余额变化没记录，可到bbs.forum.example联系siteadmin或私信siteadmin";

            // Holds three rates in a fixed order. The Description's example lists 100,10,1 while
            // this default is 10,100,1, so the entry order decides which kind gets which rate.
            Money2Point = new List<int>() { 10, 100, 1 };

            // The first kind named is the one received (fromCetype), the second the one paid (toCetype).
            ConvertCmd = @"^兑换(?<fromCetype>\D+?)\s*(?<num>\d+)(?<toCetype>\D+)$";
            // Takes seven arguments, {0} to {6}, with the fee last.
            ConvertReply = "1、已经将{0}点{1}兑换成{2}点{3}，手续费{6}；\r\n2、现{1}：{4} 现{3}：{5}；\r\n3、如有问题，积分变化没记录，可以发帖联系 http://bbs.forum.example/thread-568340-1-1.html 里面的ADMIN进行补偿";
            // Holds one rate for all conversions, while the two transfer commands keep one rate
            // per kind in a list.
            ConvertFee = 0.1;

            // For "转账 123456 100金钱" the groups are qq = "123456", num = "100" and cee = "金钱". The
            // required \s+ is the only thing that separates the two runs of digits.
            TransferCmd = @"^转账\s*(?<qq>\d+)\s+(?<num>\d+)(?<cee>\D+)$";
            TransferReply = "1、已经转账{1} {0}点给{4}，手续费{2}；\r\n2、现积分：{3}；\r\n3、如有问题，积分变化没记录，可到http://bbs.forum.example/thread-568340-1-1.html 联系ADMIN进行补偿";
            // Holds three rates, one per line in the editor, as the Description asks.
            TransferFee = new List<double>() { 0.1, 0.1, 0.1 };

            // Because TransferCmd is anchored at ^转账, "跨群转账 11111 22222 100金钱" cannot match it.
            // Here it gives g = "11111", qq = "22222", num = "100" and cee = "金钱".
            QunTransferCmd = @"^跨群转账\s*(?<g>\d+)\s+(?<qq>\d+)\s+(?<num>\d+)(?<cee>\D+)$";
            // Uses placeholders {0} to {5}, two more than TransferReply needs.
            QunTransferReply = "1、已经漂洋过海{1} {0}点给群{4}的{5}，手续费{2}；\r\n2、现积分：{3}；\r\n3、如有问题，积分变化没记录，可到http://bbs.forum.example/thread-568340-1-1.html 联系ADMIN进行补偿";
            QunTransferFee = new List<double>() { 0.1, 0.1, 0.1 };
        }


        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("手机QQ转账回复")]
        [Description("手机QQ转账回复")]
        [Category("充值")]
        public string QQPayReply { get; set; }

        [DisplayName("手机QQ转账通知管理员")]
        [Description("手机QQ转账通知管理员")]
        [Category("充值")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public bool QQPayAdmin { get; set; }

        /// <summary>
        /// Being uint values, group numbers cannot be negative.
        /// </summary>
        [DisplayName("允许使用插件的群号")]
        [Description("一行一个群号，填写1允许所有群，填写0表示允许私聊机器人使用积分指令，否则填写允许的群号\r\n机主指令：\r\n查余额+QQ，例如：查余额 11111\r\n支付宝+QQ+金额，例如：支付宝 11111 10\r\n积分 增加+群号\r\n积分 删除+群号")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public List<uint> ExternalIds { get; set; }

        [DisplayName("查余额指令")]
        [Category("余额")]
        [Description("查询余额指令，余额是用户通过QQ转账或者支付宝充值的现金余额，可用来购买积分，默认指令：查余额")]
        public string GetMoneyCmd { get; set; }

        [DisplayName("查余额回复")]
        [Description("查询余额指令回复")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("余额")]
        public string GetMoneyReply { get; set; }

        [DisplayName("查积分指令")]
        [Description("查询积分指令，如果机器人设置没有开启“通用积分”群里和私聊查询的积分结果是不同的，默认指令：查积分")]
        [Category("积分")]
        public string GetPointCmd { get; set; }

        [DisplayName("查积分回复")]
        [Description("查询积分指令回复，支持变量[积分0][积分1]....")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("积分")]
        public string GetPointReply { get; set; }


        [DisplayName("买积分指令")]
        [Description("用余额购买积分，例如：买10元金钱、买10000金钱")]
        [Category("买积分")]
        public string PayPointCmd { get; set; }


        [DisplayName("买积分回复")]
        [Description("买积分指令回复")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("买积分")]
        public string PayPointReply { get; set; }

        [DisplayName("买积分价格")]
        [Description("1元钱可以购买多少积分，例如：100,10,1，表示1元钱可以购买100经验、10金钱、1威望")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("买积分")]
        public List<int> Money2Point { get; set; }


        [DisplayName("兑换积分指令")]
        [Description("可以把不同积分种类互相兑换，默认指令：兑换+目的单位+数量+原单位，例如：兑换金钱 10经验，表示把10经验换成金钱")]
        [Category("兑换积分")]
        public string ConvertCmd { get; set; }

        [DisplayName("兑换积分回复")]
        [Description("兑换积分指令回复")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("兑换积分")]
        public string ConvertReply { get; set; }

        [DisplayName("兑换积分手续费")]
        [Description("系统自动扣除")]
        [Category("兑换积分")]
        public double ConvertFee { get; set; }


        [DisplayName("转账积分指令")]
        [Description("可以把积分转账给别人，默认指令：转账+QQ+数量+单位，例如：转账 123456 100金钱，表示转给123456一百金钱")]
        [Category("转账积分")]
        public string TransferCmd { get; set; }

        [DisplayName("转账积分回复")]
        [Description("转账积分指令回复")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("转账积分")]
        public string TransferReply { get; set; }

        [DisplayName("转账积分手续费")]
        [Description("每种积分一个手续费，一行一条，例如：0.1\r\n0.1\r\n0.1")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("转账积分")]
        public List<double> TransferFee { get; set; }

        [DisplayName("跨群转账积分指令")]
        [Description("跨群转账指令，默认指令：跨群转账+群号+QQ号+数量+积分单位，例如：跨群转账 11111 22222 100金钱")]
        [Category("跨群转账积分")]
        public string QunTransferCmd { get; set; }

        [DisplayName("跨群转账积分回复")]
        [Description("跨群转账积分指令回复")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("跨群转账积分")]
        public string QunTransferReply { get; set; }

        [DisplayName("跨群转账积分手续费")]
        [Description("每种积分一个手续费，一行一条，例如：0.1\r\n0.1\r\n0.1")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("跨群转账积分")]
        public List<double> QunTransferFee { get; set; }
    }
}
