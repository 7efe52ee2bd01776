/*
 * Shows stored cluster warnings in a list and lets the user filter and delete them. On load, the
 * cluster id passed to the constructor fills the cluster filter and a search is triggered. The
 * search handler builds a query from StringTable fragments, adds one condition and one Dapper
 * parameter per non-blank filter box, and hands the rows to BindWarnList. The delete menu item
 * removes the selected rows from the list and deletes them by id. Both database calls open a fresh
 * ClusterRepository while holding ClusterRepository.StoreLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using ClusterData;
using Tallenor.Qqunguanjia;
using ResourceStrings;

namespace ClusterViews
{
    class ClusterWarnForm: Form
    {
        private IContainer components;
        private ListView warnListView;
        private ColumnHeader idColumn;
        private ColumnHeader clusterColumn;
        private ColumnHeader qqColumn;
        private ColumnHeader messageColumn;
        private ColumnHeader commentsColumn;
        private ColumnHeader timeColumn;
        /// <summary>
        /// Defaults to an empty string, so Load skips the prefill when the constructor got nothing.
        /// </summary>
        private string initialClusterId = "";
        private GroupBox filterGroupBox;
        private Button searchButton;
        private TextBox commentsTextBox;
        private Label commentsLabel;
        private TextBox messageTextBox;
        private Label messageLabel;
        private TextBox qqTextBox;
        private Label qqLabel;
        private TextBox clusterTextBox;
        private Label clusterLabel;
        private ContextMenuStrip warnContextMenu;
        private ToolStripMenuItem deleteMenuItem;

        public ClusterWarnForm(string clusterId)
        {
            initialClusterId = clusterId;
            InitializeComponent();
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // A base fragment comes first, each filled box appends its own, and a closing fragment
            // goes last, so the append order is the SQL order.
            StringBuilder sql = new StringBuilder(StringTable.GetString(9046));
            DynamicParameters parameters = new DynamicParameters();

            if (!string.IsNullOrWhiteSpace(clusterTextBox.Text))
            {
                sql.Append(StringTable.GetString(9120));
                // A non-numeric entry is reported and no query runs.
                long clusterValue;
                if (!long.TryParse(clusterTextBox.Text, out clusterValue))
                {
                    MessageBox.Show("请输入数字");
                    return;
                }
                parameters.Add(StringTable.GetString(9178), clusterValue);
            }
            if (!string.IsNullOrWhiteSpace(qqTextBox.Text))
            {
                sql.Append(StringTable.GetString(9202));
                // The list keeps its old rows when parsing fails, since the handler returns before
                // BindWarnList.
                long qqValue;
                if (!long.TryParse(qqTextBox.Text, out qqValue))
                {
                    MessageBox.Show("请输入数字");
                    return;
                }
                parameters.Add(StringTable.GetString(9228), qqValue);
            }
            if (!string.IsNullOrWhiteSpace(messageTextBox.Text))
            {
                sql.Append(StringTable.GetString(9236));
                // The box text is wrapped on both sides by the same table string and bound as a
                // parameter, not pasted into the SQL.
                parameters.Add(StringTable.GetString(9292), StringTable.GetString(9310) + messageTextBox.Text + StringTable.GetString(9310));
            }
            if (!string.IsNullOrWhiteSpace(commentsTextBox.Text))
            {
                sql.Append(StringTable.GetString(9316));
                parameters.Add(StringTable.GetString(9376), StringTable.GetString(9310) + commentsTextBox.Text + StringTable.GetString(9310));
            }
            sql.Append(StringTable.GetString(9396));
            List<ClusterWarn> warns = null;
            // The lock covers connect, query and dispose, so this read cannot overlap other code
            // using StoreLock.
            lock (ClusterRepository.StoreLock)
            {
                using (ClusterRepository repository = new ClusterRepository())
                {
                    warns = repository.Conn.Query<ClusterWarn>(sql.ToString(), parameters).ToList();
                }
            }
            BindWarnList(warns);
        }

        private void ClusterWarnForm_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(initialClusterId))
            {
                clusterTextBox.Text = initialClusterId.ToString();
            }
            searchButton.PerformClick();
        }

        private void BindWarnList(List<ClusterWarn> warns)
        {
            warnListView.Items.Clear();
            foreach (ClusterWarn warn in warns)
            {
                // Cell order matches the column order in InitializeComponent; the Id in the first
                // cell is what DeleteMenuItem_Click parses back.
                warnListView.Items.Add(new ListViewItem(new string[] { warn.Id.ToString(), warn.ExternalId.ToString(), warn.QQ.ToString(), warn.Message, warn.Comments, warn.AddTime.ToString() }));
            }
        }

        private void DeleteMenuItem_Click(object sender, EventArgs e)
        {
            List<long> ids = new List<long>();
            // Removing an item from Items also drops it from SelectedItems, so the loop ends once
            // every selected row is gone; ids are gathered from the last selected row upward.
            while (warnListView.SelectedItems.Count > 0)
            {
                ListViewItem item = warnListView.SelectedItems[warnListView.SelectedItems.Count - 1];
                ids.Add(long.Parse(item.SubItems[0].Text));
                warnListView.Items.Remove(item);
            }
            // With no selection nothing is sent to the database and no message appears.
            if (ids.Count > 0)
            {
                lock (ClusterRepository.StoreLock)
                {
                    using (ClusterRepository repository = new ClusterRepository())
                    {
                        repository.Conn.Execute(StringTable.GetString(9424), new ArrayParameter<long[]>(ids.ToArray()));
                    }
                }
                MessageBox.Show(StringTable.GetString(9508) + ids.Count + StringTable.GetString(9522));
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The list docks left at 540 pixels wide, the filter group sits to its right at x 547, the
        /// delete item lives in a context menu attached to the list, and control names and captions
        /// come from StringTable.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            warnListView = new System.Windows.Forms.ListView();
            idColumn = new System.Windows.Forms.ColumnHeader();
            clusterColumn = new System.Windows.Forms.ColumnHeader();
            qqColumn = new System.Windows.Forms.ColumnHeader();
            messageColumn = new System.Windows.Forms.ColumnHeader();
            commentsColumn = new System.Windows.Forms.ColumnHeader();
            timeColumn = new System.Windows.Forms.ColumnHeader();
            warnContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            filterGroupBox = new System.Windows.Forms.GroupBox();
            searchButton = new System.Windows.Forms.Button();
            commentsTextBox = new System.Windows.Forms.TextBox();
            commentsLabel = new System.Windows.Forms.Label();
            messageTextBox = new System.Windows.Forms.TextBox();
            messageLabel = new System.Windows.Forms.Label();
            qqTextBox = new System.Windows.Forms.TextBox();
            qqLabel = new System.Windows.Forms.Label();
            clusterTextBox = new System.Windows.Forms.TextBox();
            clusterLabel = new System.Windows.Forms.Label();
            warnContextMenu.SuspendLayout();
            filterGroupBox.SuspendLayout();
            SuspendLayout();

            warnListView.Columns.AddRange(
                new System.Windows.Forms.ColumnHeader[]
                {
                idColumn, clusterColumn, qqColumn, messageColumn, commentsColumn, timeColumn
                });
            warnListView.ContextMenuStrip = warnContextMenu;
            warnListView.Dock = System.Windows.Forms.DockStyle.Left;
            warnListView.FullRowSelect = true;
            warnListView.GridLines = true;
            warnListView.Location = new System.Drawing.Point(0, 0);
            warnListView.Name = StringTable.GetString(9532);
            warnListView.Size = new System.Drawing.Size(540, 405);
            warnListView.TabIndex = 0;
            warnListView.UseCompatibleStateImageBehavior = false;
            warnListView.View = System.Windows.Forms.View.Details;
            idColumn.Text = StringTable.GetString(9548);
            idColumn.Width = 46;
            clusterColumn.Text = StringTable.GetString(8528);
            clusterColumn.Width = 77;
            qqColumn.Text = StringTable.GetString(9228);
            qqColumn.Width = 72;
            messageColumn.Text = StringTable.GetString(9556);
            messageColumn.Width = 147;
            commentsColumn.Text = StringTable.GetString(9568);
            commentsColumn.Width = 94;
            timeColumn.Text = StringTable.GetString(9576);
            timeColumn.Width = 96;
            warnContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { deleteMenuItem });
            warnContextMenu.Name = StringTable.GetString(8552);
            warnContextMenu.Size = new System.Drawing.Size(101, 26);

            deleteMenuItem.Name = StringTable.GetString(8888);
            deleteMenuItem.Size = new System.Drawing.Size(100, 22);
            deleteMenuItem.Text = StringTable.GetString(8796);
            deleteMenuItem.Click += new System.EventHandler(DeleteMenuItem_Click);

            filterGroupBox.Controls.Add(searchButton);
            filterGroupBox.Controls.Add(commentsTextBox);
            filterGroupBox.Controls.Add(commentsLabel);
            filterGroupBox.Controls.Add(messageTextBox);
            filterGroupBox.Controls.Add(messageLabel);
            filterGroupBox.Controls.Add(qqTextBox);
            filterGroupBox.Controls.Add(qqLabel);
            filterGroupBox.Controls.Add(clusterTextBox);
            filterGroupBox.Controls.Add(clusterLabel);
            filterGroupBox.Location = new System.Drawing.Point(547, 13);
            filterGroupBox.Name = StringTable.GetString(9584);
            filterGroupBox.Size = new System.Drawing.Size(165, 380);
            filterGroupBox.TabIndex = 1;
            filterGroupBox.TabStop = false;
            filterGroupBox.Text = StringTable.GetString(9606);

            searchButton.Location = new System.Drawing.Point(84, 185);
            searchButton.Name = StringTable.GetString(9614);
            searchButton.Size = new System.Drawing.Size(75, 23);
            searchButton.TabIndex = 2;
            searchButton.Text = StringTable.GetString(9636);
            searchButton.UseVisualStyleBackColor = true;
            searchButton.Click += new System.EventHandler(SearchButton_Click);

            commentsTextBox.Location = new System.Drawing.Point(7, 160);
            commentsTextBox.Name = StringTable.GetString(9644);
            commentsTextBox.Size = new System.Drawing.Size(152, 21);
            commentsTextBox.TabIndex = 1;

            commentsLabel.AutoSize = true;
            commentsLabel.Location = new System.Drawing.Point(7, 144);
            commentsLabel.Name = StringTable.GetString(5112);
            commentsLabel.Size = new System.Drawing.Size(29, 12);
            commentsLabel.TabIndex = 0;
            commentsLabel.Text = StringTable.GetString(9568);

            messageTextBox.Location = new System.Drawing.Point(7, 119);
            messageTextBox.Name = StringTable.GetString(9668);
            messageTextBox.Size = new System.Drawing.Size(152, 21);
            messageTextBox.TabIndex = 1;

            messageLabel.AutoSize = true;
            messageLabel.Location = new System.Drawing.Point(7, 103);
            messageLabel.Name = StringTable.GetString(6914);
            messageLabel.Size = new System.Drawing.Size(53, 12);
            messageLabel.TabIndex = 0;
            messageLabel.Text = StringTable.GetString(9556);

            qqTextBox.Location = new System.Drawing.Point(7, 78);
            qqTextBox.Name = StringTable.GetString(9692);
            qqTextBox.Size = new System.Drawing.Size(152, 21);
            qqTextBox.TabIndex = 1;

            qqLabel.AutoSize = true;
            qqLabel.Location = new System.Drawing.Point(7, 62);
            qqLabel.Name = StringTable.GetString(4840);
            qqLabel.Size = new System.Drawing.Size(17, 12);
            qqLabel.TabIndex = 0;
            qqLabel.Text = StringTable.GetString(9228);

            clusterTextBox.Location = new System.Drawing.Point(7, 37);
            clusterTextBox.Name = StringTable.GetString(9706);
            clusterTextBox.Size = new System.Drawing.Size(152, 21);
            clusterTextBox.TabIndex = 1;

            clusterLabel.AutoSize = true;
            clusterLabel.Location = new System.Drawing.Point(7, 21);
            clusterLabel.Name = StringTable.GetString(4780);
            clusterLabel.Size = new System.Drawing.Size(29, 12);
            clusterLabel.TabIndex = 0;
            clusterLabel.Text = StringTable.GetString(8528);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(724, 405);
            Controls.Add(filterGroupBox);
            Controls.Add(warnListView);
            Name = StringTable.GetString(9736);
            Text = StringTable.GetString(8740);
            Load += new System.EventHandler(ClusterWarnForm_Load);
            warnContextMenu.ResumeLayout(false);
            filterGroupBox.ResumeLayout(false);
            filterGroupBox.PerformLayout();
            ResumeLayout(false);
        }
    }
}
