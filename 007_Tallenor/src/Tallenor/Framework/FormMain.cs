/*
 * The main window: the plugins with name, description and state, and per plugin its settings and
 * start/stop; the groups and friends of the signed-in account; the host settings; and the log that
 * plugins write while ShowLog is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Framework.SDK;

namespace Tallenor.Framework
{
    public class FormMain : FormBase
    {
        private readonly List<Plugin> plugins;
        private readonly ISet<Plugin> stopped;
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly ListBox contacts = new ListBox { Dock = DockStyle.Right, Width = 200 };
        private readonly TextBox log = new TextBox { Dock = DockStyle.Bottom, Height = 150, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public FormMain(QQClient client, List<Plugin> plugins, ISet<Plugin> stopped, IEnumerable<string> startLog)
        {
            this.plugins = plugins;
            this.stopped = stopped;
            Text = SoftOEM.Instance.SoftName + " " + client.User.QQ;
            Width = 920;
            Height = 480;
            list.Columns.Add("插件", 160);
            list.Columns.Add("说明", 380);
            list.Columns.Add("状态", 80);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.Add(Button("插件设置", () => Selected()?.ShowForm()));
            buttons.Controls.Add(Button("启动/停止", Toggle));
            buttons.Controls.Add(Button("主机设置", () => new FormConfig(TallenorConfig.Me).ShowDialog(this)));
            client.User.Clusters.ForEach(c => contacts.Items.Add("群 " + c.ExternalId + " " + c.Name));
            client.User.Friends.ForEach(f => contacts.Items.Add("好友 " + f.QQ + " " + f.NickName));
            Controls.Add(list);
            Controls.Add(contacts);
            Controls.Add(log);
            Controls.Add(buttons);
            log.Text = string.Concat(startLog.Select(text => text + Environment.NewLine));
            Plugin.Log += (s, text) => BeginInvoke(new Action(() => log.AppendText(text + Environment.NewLine)));
            Fill();
        }

        private Button Button(string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            return button;
        }

        private Plugin Selected() => list.SelectedItems.Count == 0 ? null : (Plugin)list.SelectedItems[0].Tag;

        private void Toggle()
        {
            var plugin = Selected();
            if (plugin == null)
            {
                return;
            }
            if (stopped.Contains(plugin))
            {
                if (Program.Start(plugin))
                {
                    stopped.Remove(plugin);
                }
            }
            else if (plugin.Stop())
            {
                stopped.Add(plugin);
            }
            Fill();
        }

        private void Fill()
        {
            list.Items.Clear();
            foreach (var plugin in plugins)
            {
                list.Items.Add(new ListViewItem(new[] { plugin.PluginName, plugin.Description, stopped.Contains(plugin) ? "已停止" : "运行中" }) { Tag = plugin });
            }
        }
    }
}
