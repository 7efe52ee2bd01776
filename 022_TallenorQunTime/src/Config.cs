/*
 * Plugin settings derived from `PluginConfig`. The constructor fills in defaults for the
 * open-command pattern, the reply texts, the tier prices and the expiry reminder, and starts an
 * empty cluster list. The attributes on each property set how it shows in a property grid:
 * category, display name, description and, for long texts, a rich-text editor. `Clusters` is
 * hidden from the grid and holds the `ClusterTime` records that `FormMain` lists.
 */
using System.Collections.Generic;
using Tallenor.Framework.SDK;
using Tallenor.Framework;
using System.ComponentModel;
using Tallenor.Framework.Utils;
using System.Drawing.Design;
using Tallenor.Framework.Entities;

namespace Tallenor.QunTime
{
    /// <summary>
    /// 插件配置
    /// </summary>
    public class Config : PluginConfig
    {
        public Config()
        {

            // Starting with an empty list lets `FormMain_Load` call `ForEach` without a null
            // check, unless the setter later assigns null.
            Clusters = new List<ClusterTime>();
            // The pattern is anchored at both ends, and group 1 captures the digits. "开通12345"
            // gives "12345", while "开通 12345" fails because of the space.
            开通指令 = @"^开通(\d+)$";
            开通成功回复 = "授权成功";
            开通失败回复 = "请充值后再使用本功能充值的QQ要跟机器人在一个群内才可以开通哦！如果需要开发票请加QQ10001 联系 zenronix，信息网络传播视听节目许可证（许可证号：1909505）Copyright 2008-2016 放心开发票满意再付款本公司所有服务均备案无票不发货，不仅能养鱼还能外包APP，微商城，APP定制开发，具体流程：shop.example ";
            RejectMsg = "请联系超维序列，客服QQ：10002申请QQ控制 续费RALNELIN";
            // These are per-month prices by member tier: 10, 15 and 20 for 500, 1000 and 2000
            // members.
            Price500 = 10;
            Price1000 = 15;
            Price2000 = 20;
            // The reminder repeats every 120 minutes and starts 1 day before expiry, per the
            // descriptions on `TimerSleep` and `EndTime`.
            TimerSleep = 120;
            EndTime = 1;
            EndTimeMsg = "RALNELIN（已解除排队限制） 专业 快速 稳定 安全 防止刷屏 防止拉踩 防止污染环境 群时间2.8.3官网 群时间查询  QQ群时间到期网址 一键开通和续费  群时间扫码续费微商城和微信外包APP定制开发 zenronix，客服QQ：10002申请QQ控制 续费 续费未到期的直接扫码续费续费价格：500人群10元/月1000人群15元/月 2000人20元/月 具体看你们的群。";
        }
        [Category("设置")]
        [DisplayName("开通指令")]
        [Description("用户发送“开通+群号”开通授权，费用从“余额”中扣除，余额通过手机QQ转账或者支付宝转账备注QQ")]
        public string 开通指令 { get; set; }
        [Category("设置")]
        [DisplayName("开通成功回复")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Description( "")]
        public string 开通成功回复 { get; set; }
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置")]
        [DisplayName("开通失败回复")]
        [Description( "")]
        public string 开通失败回复 { get; set; }
        [Category("设置")]
        [DisplayName("未授权的群拒绝加入的理由")]
        [Description("未授权的群拒绝加入的理由，可在机器人签名中写明操作步骤，提示用户自助续费")]
        public string RejectMsg { get; set; }
        [DisplayName("500人群单价")]
        [Category("设置")]
        [Description("少于500人按500算，元/月")]
        public decimal Price500 { get; set; }
        [Category("设置")]
        [DisplayName("1000人群单价")]
        [Description("1000人群单价，元/月")] 
        public decimal Price1000 { get; set; }
        [Category("设置")]
        [DisplayName("2000人群单价")]
        [Description("多于2000按2000人算，元/月")] 
        public decimal Price2000 { get; set; }
        /// <summary>
        /// This `EndTime` is an int count of days, not the `DateTime` of the same name on
        /// `ClusterTime`.
        /// </summary>
        [DisplayName("到期前几天")]
        [Category("设置")]
        [Description("到期前N天开始提示")]
        public int EndTime { get; set; }
        [Category("设置")]
        [DisplayName("到期提示间隔")]
        [Description("到期提示间隔多久发送一次，单位：分钟")] 
        public int TimerSleep { get; set; }
        [Description("到期前群内提醒续费的内容")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置")]
        [DisplayName("到期提示")]
        public string EndTimeMsg { get; set; }

        /// <summary>
        /// The getter and setter pass this reference straight through, so every holder of
        /// `Clusters` shares one list.
        /// </summary>
        private List<ClusterTime> _lsCT;



        [Browsable(false)]
        public List<ClusterTime> Clusters
        {
            get { return _lsCT; }
            set { _lsCT = value; }
        }
        /// <summary>
        /// 退会群
        /// </summary>
        [DisplayName("到期退群")]
        [Description("到期退群")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置")]
        public bool Exit { get; set; }
        // The settings below are read by QunTimePlugin.OnMessage and were defined nowhere; their
        // defaults follow the command help there. DaySplit goes through Regex.Split, so it is a
        // character with no regex meaning.
        [Category("指令")] [DisplayName("设置期限分隔符")] [Description("例：/群号,群号/天数 或 /群号/截至时间；/,/天数 改全部群")]
        public string DaySplit { get; set; } = "/";
        /// <summary>
        /// The `[\d,]+` groups in the patterns below only accept commas between group numbers. With
        /// another separator here, those groups would not match a multi-group list.
        /// </summary>
        [Category("指令")] [DisplayName("多个群号分隔符")]
        public string MultiSplit { get; set; } = ",";
        /// <summary>
        /// This only anchors the start. "群删除 123 456" matches, and each number in it is taken as a
        /// group id.
        /// </summary>
        [Category("指令")] [DisplayName("删除群指令")] [Description("正则，消息中的数字都作群号")]
        public string DelFormat { get; set; } = "^群删除";
        /// <summary>
        /// "群备注123,456 vip" gives group 1 "123,456" and group 2 "vip". `\s*` allows no space after
        /// the command, and `\s+` needs at least one space before the note.
        /// </summary>
        [Category("指令")] [DisplayName("群备注指令")] [Description("正则，第1组群号，第2组备注")]
        public string CommentsFormat { get; set; } = @"^群备注\s*([\d,]+)\s+(.+)$";
        /// <summary>
        /// "群人数123 500" gives group 1 "123" and group 2 "500". The count must be all digits.
        /// </summary>
        [Category("指令")] [DisplayName("群人数指令")] [Description("正则，第1组群号，第2组人数")]
        public string groupnumFormat { get; set; } = @"^群人数\s*([\d,]+)\s+(\d+)$";
        /// <summary>
        /// "群管理员123 98765" gives group 1 "123" and the admin QQ "98765" as group 2.
        /// </summary>
        [Category("指令")] [DisplayName("群管理员指令")] [Description("正则，第1组群号，第2组管理员QQ")]
        public string adminFormat { get; set; } = @"^群管理员\s*([\d,]+)\s+(\d+)$";
    }
}
