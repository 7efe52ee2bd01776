/*
 * Lets the user edit the plugin's shared config object. On load, it fills a checkable list with a
 * fixed row for id 1 plus one row per cluster of plugin.User, a 24-item hour list and two numeric
 * boxes. OK writes the checked ids and hours and both numbers back into the same config object,
 * saves it, calls plugin.StartThread and closes. Clicking a column header re-sorts the list,
 * alternating direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using Tallenor.Qiushibaike;

namespace QiushibaikeConfigUi
{
	class ConfigForm : Form
	{
        /// <summary>
        /// Source of both the config being edited and the user whose clusters are listed.
        /// </summary>
        QiushibaikePlugin plugin;

        private IContainer components;
        private NumericUpDown nudSleep1;
        private Label label3;
        private Label label2;
        private Label label1;
        private NumericUpDown nudSleep;
        private Label label4;
        private Button btnOK;
        private CheckedListBox checkedListBox1;
        private ListView lv;
        private ColumnHeader colId;
        private ColumnHeader colName;
        private Label label5;
        private ColumnHeader colCount;
        private ColumnHeader colCreator;

		public ConfigForm(QiushibaikePlugin plugin)
		{
			InitializeComponent();
            this.plugin = plugin;
		}

        private void Config_Load(object sender, EventArgs e)
        {
            var config = plugin.config;

            // The id-1 row is added ahead of the clusters with blank count and creator cells, so
            // it is checked only if ExternalIds contains 1.
            var t = new ListViewItem(new[] { "1", "订阅号", "", "" });
            t.Checked = config.ExternalIds.Contains(1);
            this.lv.Items.Add(t);
            plugin.User.Clusters.ForEach(o =>
                                             {
                                                 var item =
                                                     new ListViewItem(new[]
                                                                          {
                                                                              o.ExternalId.ToString(), o.Name,
                                                                              o.members.Count.ToString(),
                                                                              o.Creator.ToString()
                                                                          });
                                                 item.Checked = config.ExternalIds.Contains(o.ExternalId);
                                                 this.lv.Items.Add(item);
                                             });

            for (int i = 0; i < 24; i++)
            {
                // Item i is the integer i, so checked index equals hour, which lets btnOK_Click
                // read hours back by index alone.
                this.checkedListBox1.Items.Add(i, config.Times.Contains((uint)i));
            }

            // Setting Value outside Minimum/Maximum throws ArgumentOutOfRangeException, so
            // DownSleep must be within 1–60 and SendSleep within 1–1000.
            nudSleep.Value = config.DownSleep;
            nudSleep1.Value = config.SendSleep;
        } 

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<UInt32> externalIds = new List<uint>();
            foreach (ListViewItem item in this.lv.CheckedItems)
            {
                // Column 0 holds the id text written at load time, so parsing it recovers the
                // ExternalId.
                externalIds.Add(UInt32.Parse(item.SubItems[0].Text));
            }
            var times = new List<uint>();
            for (int i = 0; i < 24; i++)
            {
                if (this.checkedListBox1.GetItemChecked(i))
                {
                    times.Add((uint)i);
                }
            }

            var config = plugin.config;
            // The lists are replaced, not merged, so unchecked ids and hours are dropped.
            config.ExternalIds = externalIds;
            config.Times = times;
            config.SendSleep = nudSleep1.Value;
            config.DownSleep = nudSleep.Value;

            // Persisted before StartThread, which runs with this same updated config object.
            config.Save();

            plugin.StartThread();

            this.Close();
        }

        private void lv_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The first click turns null into true and then flips it to false below, so each
            // column's first sort uses false and later clicks alternate.
            if (this.lv.Columns[e.Column].Tag == null)
            {
                this.lv.Columns[e.Column].Tag = true;
            }

            if ((bool)this.lv.Columns[e.Column].Tag)
            {
                this.lv.Columns[e.Column].Tag = false;
            }
            else
            {
                this.lv.Columns[e.Column].Tag = true;
            }

            // Id, count and creator columns sort by value. The name column sorts as text.
            switch (e.Column)
            {
                case 0:
                case 2:
                case 3:
                    this.lv.ListViewItemSorter = new ListViewSort(e.Column, this.lv.Columns[e.Column].Tag, SortType.Value);
                    break;
                default:
                    this.lv.ListViewItemSorter = new ListViewSort(e.Column, this.lv.Columns[e.Column].Tag, SortType.String);
                    break;
            }

            this.lv.Sort();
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
        /// Builds the controls and wires Load, OK Click and ColumnClick to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigForm));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.nudSleep1 = new NumericUpDown();
            this.nudSleep = new NumericUpDown();
            this.label4 = new Label();
            this.btnOK = new Button();
            this.checkedListBox1 = new CheckedListBox();
            this.lv = new ListView();
            this.colId = new ColumnHeader();
            this.colName = new ColumnHeader();
            this.colCount = new ColumnHeader();
            this.colCreator = new ColumnHeader();
            this.label5 = new Label();
            ((ISupportInitialize)(this.nudSleep1)).BeginInit();
            ((ISupportInitialize)(this.nudSleep)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = Strings.StringTable.GetString(1162);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(392, 10);
            this.label2.Name = "label2";
            this.label2.Size = new Size(125, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = Strings.StringTable.GetString(1192);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(393, 188);
            this.label3.Name = "label3";
            this.label3.Size = new Size(101, 12);
            this.label3.TabIndex = 1;
            this.label3.Text = Strings.StringTable.GetString(1232);
            // 
            // nudSleep1
            // 
            this.nudSleep1.Location = new Point(395, 214);
            this.nudSleep1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudSleep1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSleep1.Name = "nudSleep1";
            this.nudSleep1.Size = new Size(100, 21);
            this.nudSleep1.TabIndex = 3;
            this.nudSleep1.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // nudSleep
            // 
            this.nudSleep.Location = new Point(395, 279);
            this.nudSleep.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this.nudSleep.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSleep.Name = "nudSleep";
            this.nudSleep.Size = new Size(100, 21);
            this.nudSleep.TabIndex = 5;
            this.nudSleep.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(393, 253);
            this.label4.Name = "label4";
            this.label4.Size = new Size(173, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = Strings.StringTable.GetString(1326);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(462, 357);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = Strings.StringTable.GetString(1378);
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new Point(395, 37);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new Size(170, 132);
            this.checkedListBox1.TabIndex = 7;
            // 
            // lv
            // 
            this.lv.CheckBoxes = true;
            this.lv.Columns.AddRange(new ColumnHeader[] { this.colId, this.colName, this.colCount, this.colCreator });
            this.lv.FullRowSelect = true;
            this.lv.GridLines = true;
            this.lv.HideSelection = false;
            this.lv.Location = new Point(15, 37);
            this.lv.Name = "lv";
            this.lv.Size = new Size(353, 343);
            this.lv.TabIndex = 11;
            this.lv.UseCompatibleStateImageBehavior = false;
            this.lv.View = View.Details;
            this.lv.ColumnClick += new ColumnClickEventHandler(this.lv_ColumnClick);
            // 
            // colId
            // 
            this.colId.Text = Strings.StringTable.GetString(1428);
            this.colId.Width = 96;
            // 
            // colName
            // 
            this.colName.Text = Strings.StringTable.GetString(1436);
            this.colName.Width = 123;
            // 
            // colCount
            // 
            this.colCount.Text = Strings.StringTable.GetString(1446);
            this.colCount.Width = 40;
            // 
            // colCreator
            // 
            this.colCreator.Text = Strings.StringTable.GetString(1454);
            this.colCreator.Width = 87;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(392, 313);
            this.label5.Name = "label5";
            this.label5.Size = new Size(185, 24);
            this.label5.TabIndex = 4;
            this.label5.Text = Strings.StringTable.GetString(1478);
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(619, 393);
            this.Controls.Add(this.lv);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.nudSleep1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudSleep);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConfigForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Strings.StringTable.GetString(1582);
            this.Load += new EventHandler(this.Config_Load);
            ((ISupportInitialize)(this.nudSleep1)).EndInit();
            ((ISupportInitialize)(this.nudSleep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
