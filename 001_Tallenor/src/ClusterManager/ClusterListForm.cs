/*
 * 群配置列表, opened by QqunguanjiaPlugin.ShowForm: the plainest list of the groups' settings. Double-click
 * a row or 设置 opens GroupSettingsForm on that group's ClusterConfig; 警告 opens ClusterWarnForm on it.
 */
using System.Linq;
using System.Windows.Forms;
using ClusterData;
using ClusterEditing;
using ClusterViews;
using Tallenor.Qqunguanjia;

namespace ClusterManager
{
    internal class ClusterListForm : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };

        public ClusterListForm(QqunguanjiaPlugin plugin)
        {
            Text = plugin.PluginName;
            list.Columns.Add("群号", 120);
            list.Columns.Add("开关", 60);
            Button settings = new Button { Text = "设置", Dock = DockStyle.Bottom };
            Button warns = new Button { Text = "警告", Dock = DockStyle.Bottom };
            settings.Click += (s, e) => OpenSettings();
            list.DoubleClick += (s, e) => OpenSettings();
            warns.Click += (s, e) => new ClusterWarnForm(Selected() == null ? "" : Selected().ExternalId.ToString()).ShowDialog(this);
            Controls.Add(list);
            Controls.Add(settings);
            Controls.Add(warns);
            Load += (s, e) => Fill();
        }

        private ClusterConfig Selected()
        {
            return list.SelectedItems.Count == 0 ? null : (ClusterConfig)list.SelectedItems[0].Tag;
        }

        private void OpenSettings()
        {
            if (Selected() == null) return;
            new GroupSettingsForm(Selected()).ShowDialog(this);
            Fill();
        }

        private void Fill()
        {
            list.Items.Clear();
            foreach (ClusterConfig cc in ClusterRepository.ClusterConfigs.ToList())
                list.Items.Add(new ListViewItem(new[] { cc.ExternalId.ToString(), cc.Status ? "开" : "关" }) { Tag = cc });
        }
    }
}
