// The forwarding rules window that ShowForm opens: a list of the rules, each opened in FormAdd to add or edit; saved on closing.
using System;
using System.Windows.Forms;
using Tallenor.ClusterJoin;

namespace ClusterJoinUi
{
    /// <summary>
    /// 转发规则列表
    /// </summary>
    public class ClusterJoinListForm : Form
    {
        private ClusterJoinConfig config;
        private ListBox listBox;

        public ClusterJoinListForm(ClusterJoinConfig config)
        {
            this.config = config;
            this.Text = "加群转发规则";
            this.ClientSize = new System.Drawing.Size(417, 341);
            listBox = new ListBox { Dock = DockStyle.Fill };
            listBox.DoubleClick += (s, e) => Edit();
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            panel.Controls.Add(Button("添加", (s, e) => { var join = new ClusterJoin(); using (var form = new FormAdd(join)) form.ShowDialog(); config.ClusterJoins.Add(join); Fill(); }));
            panel.Controls.Add(Button("修改", (s, e) => Edit()));
            panel.Controls.Add(Button("删除", (s, e) => { if (listBox.SelectedIndex >= 0) { config.ClusterJoins.RemoveAt(listBox.SelectedIndex); Fill(); } }));
            this.Controls.Add(listBox);
            this.Controls.Add(panel);
            this.FormClosing += (s, e) => config.Save();
            Fill();
        }

        private static Button Button(string text, EventHandler click)
        {
            var button = new Button { Text = text };
            button.Click += click;
            return button;
        }

        private void Edit()
        {
            if (listBox.SelectedIndex >= 0)
            {
                using (var form = new FormAdd(config.ClusterJoins[listBox.SelectedIndex])) form.ShowDialog();
                Fill();
            }
        }

        private void Fill()
        {
            listBox.Items.Clear();
            config.ClusterJoins.ForEach(j => listBox.Items.Add(string.Join(",", j.ExternalId1) + " → " + string.Join(",", j.ExternalId2) + " / " + string.Join(",", j.QQ2)));
        }
    }
}
