/*
 * Holds the agent's settings; the attributes give each property its label, group and help text in
 * the settings form that ShowForm opens.
 */
using System;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Windows.Forms;
using Dapper;
using System.ComponentModel;
using System.Drawing.Design;

namespace Tallenor.Agent {
    public class Config:PluginConfig {
        [Description("也就是代理商密码，查看官方教程领取")]
        [DisplayName("秘钥")]
        [Category("设置")]
        public string Password { get; set; }
        [Description("客户开通机器人时月租，例如30\r\n机器人功能非常多，有用的30元也不贵，没用的白送人家也不会用")]
        [DisplayName("单价")]
        [Category("设置")]
        public Decimal Money { get; set; }
        /// <summary>
        /// Admin is also the account sent together with Password in every recharge request.
        /// </summary>
        [Description("管理员QQ，也就是代理商账号\r\n管理员可用指令：查余额，例：查余额 123456\r\n改余额+QQ+金额，例：改余额 123456 100\r\n开通+QQ，例如：开通 123456")]
        [DisplayName("管理员QQ")]
        [Category("设置")]
        public uint Admin { get; set; }
        [Description("用户发送开通指令，余额不足回复")]
        [DisplayName("余额不足回复")]
        [Category("设置")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public string NoMoneyReply { get; set; }

        /// <summary>
        /// Defaults for a new config: a unit price of 30 and the reply used when the balance is too
        /// low.
        /// </summary>
        public Config() {
            Money = 30;
            NoMoneyReply = "余额不足";
        }
    }
}
