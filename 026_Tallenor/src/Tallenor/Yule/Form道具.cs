/*
 * Edits the shared PlayConfig's PlayItems in a grid, with one row per item. On load each item
 * becomes a row: its Type index is shown as the matching name from plugin.Config.ExtcreditsType,
 * and the item is stored in the row's Tag. When an edit ends, the row's cells are parsed back into
 * its tagged item. A row without a Tag gets a new PlayItem, which is added to the list, and its
 * empty cells get defaults first. Deleting a row removes its tagged item, so every change goes
 * straight into the config object with no separate save step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tallenor.Yule
{
    public class Form道具 : Form
    {
        YulePlugin plugin;
        PlayConfig config;

        IContainer components;
        DataGridView dataGridView;
        DataGridViewTextBoxColumn colCmd;
        DataGridViewTextBoxColumn colType;
        DataGridViewTextBoxColumn colValue;
        DataGridViewTextBoxColumn colReply;
        DataGridViewTextBoxColumn colExecute;
        DataGridViewTextBoxColumn colAdmin;

        public Form道具()
        {
            InitializeComponent();
        }

        public Form道具(YulePlugin plugin, PlayConfig config) : this()
        {
            this.plugin = plugin;
            this.config = config;
        }

        void Form道具_Load(object sender, EventArgs e)
        {
            config.PlayItems.ForEach(delegate(PlayItem item)
            {
                // The cell order here must match the column order in InitializeComponent and the
                // indexes 0 to 5 read in dataGridView_CellEndEdit.
                int index = dataGridView.Rows.Add(item.Cmd, plugin.Config.ExtcreditsType[item.Type], item.Value, item.Reply, item.Execute, item.Admin);
                // Tag is the only link between a row and its PlayItem, so edits and deletes act on
                // the same object that config.PlayItems holds.
                dataGridView.Rows[index].Tag = item;
            });
        }

        void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = dataGridView.Rows[e.RowIndex];
            PlayItem item = row.Tag as PlayItem;
            // A null Tag means this is a freshly added row, so its item is created and registered
            // on the first finished edit.
            if (item == null)
            {
                item = new PlayItem();
                row.Tag = item;
                config.PlayItems.Add(item);

                // Each cell still null gets a default so the ToString calls below have a value;
                // for example, typing only a command leaves value "0" and admin "False".
                if (row.Cells[0].Value == null)
                {
                    row.Cells[0].Value = "";
                }

                if (row.Cells[1].Value == null)
                {
                    row.Cells[1].Value = plugin.Config.ExtcreditsType[0];
                }

                if (row.Cells[2].Value == null)
                {
                    row.Cells[2].Value = "0";
                }

                if (row.Cells[3].Value == null)
                {
                    row.Cells[3].Value = "";
                }

                if (row.Cells[4].Value == null)
                {
                    row.Cells[4].Value = "";
                }

                if (row.Cells[5].Value == null)
                {
                    row.Cells[5].Value = "False";
                }
            }

            item.Cmd = row.Cells[0].Value.ToString();

            if (row.Cells[1].Value != null)
            {
                // IndexOf gives -1 for a name not in the list, and the check below turns that into
                // 0, the first type.
                item.Type = plugin.Config.ExtcreditsType.IndexOf(row.Cells[1].Value.ToString());
            }

            if (item.Type < 0)
            {
                item.Type = 0;
            }

            long value = 0;

            // Text that doesn't parse as a long leaves item.Value unchanged, even though the cell
            // keeps showing what was typed.
            if (long.TryParse(row.Cells[2].Value.ToString(), out value))
            {
                item.Value = value;
            }

            item.Reply = row.Cells[3].Value.ToString();
            item.Execute = row.Cells[4].Value.ToString();

            bool admin = false;

            // bool.TryParse accepts "True" or "False" in any case; any other text keeps the
            // previous item.Admin.
            if (bool.TryParse(row.Cells[5].Value.ToString(), out admin))
            {
                item.Admin = admin;
            }
        }

        void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            PlayItem item = e.Row.Tag as PlayItem;
            // Rows and items are linked only through Tag, so this keeps config.PlayItems in step
            // with the rows left in the grid.
            config.PlayItems.Remove(item);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            dataGridView = new DataGridView();
            colCmd = new DataGridViewTextBoxColumn();
            colType = new DataGridViewTextBoxColumn();
            colValue = new DataGridViewTextBoxColumn();
            colReply = new DataGridViewTextBoxColumn();
            colExecute = new DataGridViewTextBoxColumn();
            colAdmin = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { colCmd, colType, colValue, colReply, colExecute, colAdmin });
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.Location = new Point(0, 0);
            dataGridView.Name = StringResources.StringTable.DecodeString(14326);
            dataGridView.RowTemplate.Height = 23;
            dataGridView.Size = new Size(861, 510);
            dataGridView.TabIndex = 0;
            dataGridView.CellEndEdit += new DataGridViewCellEventHandler(dataGridView_CellEndEdit);
            dataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(dataGridView_UserDeletingRow);

            colCmd.HeaderText = StringResources.StringTable.DecodeString(14356);
            colCmd.Name = StringResources.StringTable.DecodeString(14364);
            colCmd.Width = 150;

            colType.HeaderText = StringResources.StringTable.DecodeString(14382);
            colType.Name = StringResources.StringTable.DecodeString(14398);
            colType.Width = 120;

            colValue.HeaderText = StringResources.StringTable.DecodeString(14416);
            colValue.Name = StringResources.StringTable.DecodeString(14432);
            colValue.Width = 120;

            colReply.HeaderText = StringResources.StringTable.DecodeString(14450);
            colReply.Name = StringResources.StringTable.DecodeString(14462);
            colReply.Width = 150;

            colExecute.HeaderText = StringResources.StringTable.DecodeString(14480);
            colExecute.Name = StringResources.StringTable.DecodeString(14492);
            colExecute.Width = 160;

            colAdmin.HeaderText = StringResources.StringTable.DecodeString(14510);
            colAdmin.Name = StringResources.StringTable.DecodeString(14524);

            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(861, 510);
            Controls.Add(dataGridView);
            Name = StringResources.StringTable.DecodeString(14542);
            StartPosition = FormStartPosition.CenterParent;
            Text = StringResources.StringTable.DecodeString(8730);
            Load += new EventHandler(Form道具_Load);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
