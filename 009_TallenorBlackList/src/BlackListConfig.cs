/*
 * Holds the anti-flood settings that the plugin reads each time it checks a sender: per-minute and
 * per-five-minute warning counts, blacklist counts, warning texts, and the blacklist and whitelist
 * of uint ids. The constructor sets the default numbers and texts and starts both lists empty. The
 * attributes place every property under one category, with display names and help text, for the
 * property grid the plugin's settings form shows.
 */
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace Tallenor.BlackList
{
    public class BlackListConfig : PluginConfig
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlackListConfig()
        {
            // Each count pairs with a higher blacklist count. With these defaults, the 15th
            // through 19th counted sends in one minute are replaced by the warning, and the 20th
            // blacklists the sender.
            Count1 = 15;
            Black1 = 20;
            // The warning text replaces the outgoing message when the warn count is hit.
            Warn1 = "你1分钟内发送消息过多，请稍后再试";

            // The same pattern over five minutes: the 40th through 44th counted sends are replaced
            // by Warn5, and the 45th blacklists the sender.
            Count5 = 40;
            Black5 = 45;
            Warn5 = "你5分钟内发送消息过多，请稍后再试";
            // Both lists start non-null because the plugin calls Contains, Add and RemoveAll on
            // them without null checks.
            this.BlackList = new List<uint>();
            WhiteList = new List<uint>();
        }

        /// <summary>
        /// A value of zero or less turns this warning off, because the plugin only compares counts
        /// when the threshold is positive.
        /// </summary>
        [Category("设置")]
        [DisplayName("1分钟超过n次警告")]
        [Description("1分钟内用户发送超过次数，发送警告内容")]
        public int Count1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("设置")]
        [DisplayName("1分钟超过n次警告内容")]
        [Description("1分钟内用户发送超过次数，发送警告内容")]
        public string Warn1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 1分钟超过20次加黑
        /// </summary>
        [Description("建议比警告次数多2、3次即可（也就是提醒用户2、3次）")]
        [Category("设置")]
        [DisplayName("1分钟超过n次直接加黑")]
        public int Black1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Counted over all of a sender's history entries, which the plugin trims to the last five
        /// minutes.
        /// </summary>
        [Category("设置")]
        [DisplayName("5分钟超过n次警告")]
        [Description("5分钟内用户发送超过次数，发送警告内容")]
        public int Count5 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("设置")]
        [DisplayName("5分钟超过n次警告内容")]
        [Description("5分钟内用户发送超过次数，发送警告内容")]
        public string Warn5 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("设置")]
        [DisplayName("5分钟超过n次直接加黑")]
        [Description("建议比警告次数多2、3次即可（也就是提醒用户2、3次）")]
        public int Black5 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The plugin changes this list through admin commands or when a sender passes a blacklist
        /// count, then calls Save to persist it.
        /// </summary>
        [Category("设置")]
        [DisplayName("黑名单")]
        [Description("管理指令：查黑名单，例如：查黑名单\r\n查白名单，例如：查白名单\r\n加黑名单，例如：加黑名单 11111\r\n删黑名单，例如：删黑名单 11111\r\n加白名单，例如：加白名单 11111\r\n删白名单，例如：删白名单 11111"), Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public List<uint> BlackList { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("设置")]
        [DisplayName("白名单")]
        [Description("管理指令：查黑名单，例如：查黑名单\r\n查白名单，例如：查白名单\r\n加黑名单，例如：加黑名单 11111\r\n删黑名单，例如：删黑名单 11111\r\n加白名单，例如：加白名单 11111\r\n删白名单，例如：删白名单 11111"), Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public List<uint> WhiteList { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
