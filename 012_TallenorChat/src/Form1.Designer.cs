namespace Tallenor.Chat
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        private System.ComponentModel.IContainer components;
        private ListView listViewClusters;
        private ColumnHeader columnId;
        private ColumnHeader columnName;
        private ColumnHeader columnMembers;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listViewClusters = new ListView();
            this.columnId = new ColumnHeader();
            this.columnName = new ColumnHeader();
            this.columnMembers = new ColumnHeader();
            this.SuspendLayout();
            this.listViewClusters.Columns.AddRange(new ColumnHeader[] {this.columnId, this.columnName, this.columnMembers});
            this.listViewClusters.Dock = DockStyle.Fill;
            this.listViewClusters.FullRowSelect = true;
            this.listViewClusters.GridLines = true;
            this.listViewClusters.Location = new System.Drawing.Point(0, 0);
            this.listViewClusters.Name = ResourceStrings.StringTable.GetString(1748);
            this.listViewClusters.Size = new System.Drawing.Size(431, 327);
            this.listViewClusters.TabIndex = 0;
            this.listViewClusters.UseCompatibleStateImageBehavior = false;
            this.listViewClusters.View = View.Details;
            this.listViewClusters.DoubleClick += new EventHandler(this.listViewClusters_DoubleClick);
            this.columnId.Text = ResourceStrings.StringTable.GetString(1768);
            this.columnId.Width = 120;
            this.columnName.Text = ResourceStrings.StringTable.GetString(1776);
            this.columnName.Width = 200;
            this.columnMembers.Text = ResourceStrings.StringTable.GetString(1786);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x1af, 0x147);
            base.Controls.Add(this.listViewClusters);
            base.Name = ResourceStrings.StringTable.GetString(1794);
            this.Text = ResourceStrings.StringTable.GetString(1808);
            base.Load += new EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }

        private void AddClusterItem(Tallenor.Framework.Entities.Cluster cluster)
        {
            this.listViewClusters.Items.Add(new ListViewItem(new string[]
            {
                cluster.ExternalId.ToString(), 
                cluster.Name, 
                cluster.members.Count.ToString()
            }));
        }
    }
}
