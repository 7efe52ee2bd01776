/*
 * Shows the configured groups in a grid. On `Load`, each `ClusterTime` in `Config.Clusters`
 * becomes one row. Its status is set by whether the plugin's user has a cluster with the same
 * `ExternalId`. The rows are filled once, at load. The menu item opens `FormConfig` on the same
 * `Config` instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tallenor.Framework;
using System.ComponentModel;
using System.Windows.Forms.Design;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;
using System.Linq;
using System.Drawing;

namespace Tallenor.QunTime
{
    public class FormMain : Form
    {
        QunTimePlugin _qtPlugin;
        private Config _config;
        private IContainer components;
        private MenuStrip menuStrip;
        private ToolStripMenuItem configMenuItem;
        private ListView listViewClusters;
        private ColumnHeader columnExternalId;
        private ColumnHeader columnClusterName;
        private ColumnHeader columnAdminQQ;
        private ColumnHeader columnComments;
        private ColumnHeader columnEndTime;
        private ColumnHeader columnStatus;
        private ColumnHeader columnMaxMem;
        
        public FormMain(QunTimePlugin plugin, Config config)
        {
            _qtPlugin = plugin;
            _config = config;
            InitializeComponent();
        }
        private void configMenuItem_Click(object c, EventArgs e)
        {
            // `ShowDialog` blocks until the settings window closes, and `using` disposes it
            // afterwards.
            using (FormConfig fConfig = new FormConfig(_config, "开通指令"))
            {
                fConfig.ShowDialog();
            }
        }

        private void FormMain_Load(object c, EventArgs e)
        {
            _config.Clusters.ForEach(ct =>
            {
                // A null result means the logged-in user has no group with this id, which shows as
                // "未登录".
                var cluster = _qtPlugin.User.Clusters.FirstOrDefault(t => t.ExternalId == ct.ExternalId); 
                // The sub-item order must follow the `AddRange` column order: id, name, members,
                // end time, admin, comments, status. It is not the order the fields are declared
                // in.
                ListViewItem li = new ListViewItem(new string[] {ct.ExternalId.ToString(),ct.ClusterName,ct.gMaxMem.ToString(),ct.EndTime.ToString() ,
                ct.AdminQQ.ToString(),ct.Comments,cluster==null?"未登录":"已登录" });
                // `Tag` keeps the record reachable from its row.
                li.Tag = ct;
                listViewClusters.Items.Add(li);
            });

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            menuStrip = new MenuStrip();
            configMenuItem = new ToolStripMenuItem();
            listViewClusters = new ListView();
            columnExternalId = new ColumnHeader();
            columnClusterName = new ColumnHeader();
            columnAdminQQ = new ColumnHeader();
            columnMaxMem = new ColumnHeader();
            columnComments = new ColumnHeader();
            columnEndTime = new ColumnHeader();
            columnStatus = new ColumnHeader();
            menuStrip.SuspendLayout();
            this.SuspendLayout();

            menuStrip.Items.AddRange(new ToolStripItem[] { configMenuItem });
            menuStrip.Location = new Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new Size(647, 25);
            menuStrip.TabIndex = 0;
            menuStrip.Text = "menuStrip";

            configMenuItem.Name = "configMenuItem";
            configMenuItem.Size = new Size(44, 21);
            configMenuItem.Text = "设置";
            configMenuItem.Click += new EventHandler(configMenuItem_Click);

            listViewClusters.Columns.AddRange(new ColumnHeader[] { columnExternalId, columnClusterName, columnMaxMem, columnEndTime, columnAdminQQ, columnComments, columnStatus });
            listViewClusters.Dock = DockStyle.Fill;
            listViewClusters.FullRowSelect = true;
            listViewClusters.GridLines = true;
            listViewClusters.Location = new Point(0, 25);
            listViewClusters.Name = "listViewClusters";
            listViewClusters.Size = new Size(647, 437);
            listViewClusters.TabIndex = 1;
            listViewClusters.UseCompatibleStateImageBehavior = false;
            listViewClusters.View = View.Details;

            columnExternalId.Text = "群号";
            columnExternalId.Width = 80;
            columnClusterName.Text = "群名";
            columnClusterName.Width = 100;
            columnAdminQQ.Text = "管理员";
            columnAdminQQ.Width = 96;
            columnMaxMem.Text = "人数";
            columnComments.Text = "备注";
            columnComments.Width = 66;
            columnEndTime.Text = "到期时间";
            columnEndTime.Width = 140;
            columnStatus.Text = "状态";
            columnStatus.Width = 90;

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(647, 462);
            this.Controls.Add(listViewClusters);
            this.Controls.Add(menuStrip);
            this.MainMenuStrip = menuStrip;
            this.Name = "FormMain";
            this.Text = "QQ群库时间插件";
            this.Load += new EventHandler(FormMain_Load);
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
