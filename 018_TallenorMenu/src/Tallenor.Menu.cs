/*
 * Loads a keyword-reply configuration when the plugin starts and answers incoming group, private,
 * temporary and discussion messages from it. Each handler maps its chat kind to a chat id (the
 * group's external id, or 1, 2 or 3) and passes it with sender and text to Reply. Reply handles
 * admin edit commands first, then filters by chat id, then tries exact keywords before regex
 * patterns. Admin edits change the shared config lists in place and save them, so later messages
 * see them at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;

namespace Tallenor.Menu
{
    /// <summary>
    /// Holds the chat ids to answer and two reply lists, where each entry is a keyword or pattern
    /// followed by its reply.
    /// </summary>
    public class Config : PluginConfig
    {
        public Config()
        {
            // Defaults answer every group, with one sample keyword reply and a pattern entry that
            // matches anything but has no reply.
            this.ExternalIds = Util.ToUintList("0");
            this.Text = Util.ToStringArrList("你好\t你也好");
            this.Regex = Util.ToStringArrList(".*");
        }

        [Category("设置"), DisplayName("群号")]
        [Description("一行一个群号\r\n0表示所有群\r\n1表示私聊\r\n2表示临时会话\r\n3表示讨论组\r\n其它群号"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public List<uint> ExternalIds { get; set; }

        [Description("一行一条，关键字和回复之间使用TAB分隔"),
        DisplayName("文本词库"),
        Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public List<String[]> Text { get; set; }

        [DisplayName("正则词库")]
        [Description("一行一条，关键字和回复之间使用TAB分隔")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public List<String[]> Regex { get; set; }
    }

    public class MenuPlugin : Plugin
    {
        /// <summary>
        /// Null until Start loads it; Reply and ShowForm both read this one instance.
        /// </summary>
        private Config config;

        public MenuPlugin()
        {
            this.PluginName = "菜单";
            this.Description = "这是默认插件菜单";
        }

        public override bool ShowForm()
        {
            using (var form = new FormConfig(config, "编辑配置文件")) form.ShowDialog();
            return base.ShowForm();
        }

        public override bool Start()
        {
            // Loaded before the handlers below are attached, so those handlers read a loaded
            // config.
            config = PluginConfig.Init<Config>("");
            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>((o, r) =>
            {
                var txt = Reply(r.Cluster.ExternalId, r.ClusterMember.QQ, r.Message);
                if (!String.IsNullOrWhiteSpace(txt))
                    this.Reply(r, txt);
            });
            this.ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>((o, r) =>
            {
                var txt = Reply(1, r.QQ, r.Message);
                if (!String.IsNullOrWhiteSpace(txt))
                    this.Reply(r, txt);
            });
            // Temporary and discussion replies are sent explicitly and the event is marked
            // cancelled, while group and private replies go through the Reply overload that takes
            // the event args.
            this.ReceiveTempIM += new EventHandler<ReceiveTempIMQQEventArgs>((o, r) =>
            {
                var txt = Reply(2, r.QQ, r.Message);
                if (!String.IsNullOrWhiteSpace(txt))
                {
                    this.SendTempMessage(r.ExternalId, r.QQ, txt);
                    r.Cancel = true;
                }
            });
            this.ReceiveSubjectIM += new EventHandler<ReceiveSubjectIMQQEventArgs>((o, r) =>
            {
                var txt = Reply(3, r.QQ, r.Message);
                if (!String.IsNullOrWhiteSpace(txt))
                {
                    this.SendSubjectMessage(r.ClusterId, txt);
                    r.Cancel = true;
                }
            });
            return base.Start();
        }

        /// <summary>
        /// 回复
        /// </summary>
        /// <param name="o">群号</param>
        /// <param name="r">QQ</param>
        /// <param name="t">消息</param>
        private String Reply(uint o, uint r, string t)
        {
            // QQ管理员操作处理
            if (this.Config.AdminQQs.Contains(r))
            {
                // Admin commands are checked before the chat filter, so they work in any chat. An
                // admin message without a command prefix falls through to the normal lookup.
                // Substring(4) drops the four-character prefix.
                if (t.StartsWith("菜单添加"))
                {
                    var ss = Util.ToStringArrList(t.Substring(4).Trim());
                    config.Text.AddRange(ss);
                    config.Save();
                    return String.Format("菜单添加{0}条\n总共{1}条", ss.Count, config.Text.Count);
                }
                if (t.StartsWith("菜单删除"))
                {
                    var list = t.Substring(4).Trim().Split(new char[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    // Removes every entry whose keyword equals a token exactly and
                    // case-sensitively, unlike the case-insensitive lookup below; the config is
                    // saved even when nothing was removed.
                    var c = config.Text.RemoveAll(s => list.Contains(s[0]));
                    config.Save();
                    return String.Format("菜单删除{0}条\n总共{1}条", c, config.Text.Count);
                }
                if (t.StartsWith("菜单正添加"))
                {
                    var ss = Util.ToStringArrList(t.Substring(5).Trim());
                    config.Regex.AddRange(ss);
                    config.Save();
                    return String.Format("菜单正则添加{0}条\n总共{1}条", ss.Count, config.Regex.Count);
                }
                if (t.StartsWith("菜单正删除"))
                {
                    var count = 0;
                    t.Substring(5).Trim().Split(new char[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(x =>
                    {
                        // Each token removes at most one entry: the first whose pattern matches
                        // the token used as input text. For example, with a ".*" entry listed
                        // first, the token "abc" removes that entry.
                        var r2 = config.Regex.FirstOrDefault(s => Regex.IsMatch(x, s[0]));
                        if (r2 != null)
                        {
                            config.Regex.Remove(r2);
                            count++;
                        }
                    });
                    if (count > 0)
                        config.Save();
                    return String.Format("菜单正则删除{0}条\n总共{1}条", count, config.Regex.Count);
                }
            }

            // 群不符合
            if (!config.ExternalIds.Contains(o))
            {
                // An unlisted chat passes only when 0 is listed and o exceeds 10000, so 0 covers
                // group ids but not the codes 1 to 3. With the list [0], o = 1 returns null, while
                // o = 123456 continues.
                if (!(o > 10000 && config.ExternalIds.Contains(0)))
                    return null;
            }

            for (int i = 0; i < config.Text.Count; i++)
            {
                // Needs the whole message to equal the keyword, ignoring case. Entries with fewer
                // than two fields are skipped, and the first match wins, so keywords take priority
                // over every regex entry.
                if (config.Text[i].Length >= 2 && config.Text[i][0].Equals(t, StringComparison.InvariantCultureIgnoreCase))
                    return config.Text[i][1];
            }

            for (int i = 0; i < config.Regex.Count; i++)
            {
                // IsMatch finds the pattern anywhere in the message unless it is anchored, so a
                // ".*" entry with a reply answers every message.
                if (config.Regex[i].Length >= 2 && Regex.IsMatch(t, config.Regex[i][0]))
                    return config.Regex[i][1];
            }

            // Null means no reply, and the callers send nothing for null or whitespace.
            return null;
        }
    }
}
