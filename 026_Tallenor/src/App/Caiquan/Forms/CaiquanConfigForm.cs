/*
 * Edits a CaiquanConfig in a dialog. The Load handler copies the three reply texts, the minimum
 * credit amount and the credit type index into the controls. The FormClosing handler writes the
 * control values back into the same object, so closing the form in any way commits the edits. The
 * credit type list comes from the plugin's Config.ExtcreditsType, so the stored type is a position
 * in that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Yule;

namespace App.Caiquan.Forms {
    internal class CaiquanConfigForm : Form {
        YulePlugin _plugin;
        CaiquanConfig _config;

        private IContainer components;
        private ComboBox comboBox1;
        private NumericUpDown numericUpDown1;
        private Label label1;
        private TextBox textBox4;
        private Label label2;
        private Label label3;
        private TextBox textBox2;
        private Label label4;
        private TextBox textBox1;
        private Label label5;

        public CaiquanConfigForm() { InitializeComponent(); }

        /// <summary>
        /// Both arguments must be set before the form is shown, because the Load handler reads from
        /// them.
        /// </summary>
        public CaiquanConfigForm(YulePlugin plugin, CaiquanConfig config)
            : this() { _plugin = plugin; _config = config; }

        void CaiquanConfigForm_Load(object sender, EventArgs e) {
            textBox1.Text = _config.Reply;
            textBox2.Text = _config.Reply1;
            textBox4.Text = _config.Reply2;
            // The control accepts 0 to 100000, so a stored amount outside that range makes this
            // assignment throw.
            numericUpDown1.Value = _config.MinExtcredits;
            comboBox1.Items.AddRange(this._plugin.Config.ExtcreditsType.ToArray());
            // An index past the end of the list leaves nothing selected, and closing then stores
            // -1.
            if (comboBox1.Items.Count > _config.MinExtcreditsType)
            {
                comboBox1.SelectedIndex = _config.MinExtcreditsType;
            }
        }

        void CaiquanConfigForm_FormClosing(object sender, FormClosingEventArgs e) {
            _config.Reply = textBox1.Text;
            _config.Reply1 = textBox2.Text;
            _config.Reply2 = textBox4.Text;
            _config.MinExtcredits = (int)numericUpDown1.Value;
            _config.MinExtcreditsType = comboBox1.SelectedIndex;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.comboBox1 = new ComboBox();
            this.numericUpDown1 = new NumericUpDown();
            this.label1 = new Label();
            this.textBox4 = new TextBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.textBox2 = new TextBox();
            this.label4 = new Label();
            this.textBox1 = new TextBox();
            this.label5 = new Label();
            ((ISupportInitialize)this.numericUpDown1).BeginInit();
            this.SuspendLayout();
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(208, 12);
            this.comboBox1.Name = StringResources.StringTable.DecodeString(9988);
            this.comboBox1.Size = new Size(95, 20);
            this.comboBox1.TabIndex = 70;
            this.numericUpDown1.Location = new Point(148, 12);
            this.numericUpDown1.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown1.Name = StringResources.StringTable.DecodeString(10032);
            this.numericUpDown1.Size = new Size(54, 21);
            this.numericUpDown1.TabIndex = 67;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 16);
            this.label1.Name = StringResources.StringTable.DecodeString(9944);
            this.label1.Size = new Size(113, 12);
            this.label1.TabIndex = 65;
            this.label1.Text = StringResources.StringTable.DecodeString(10912);
            this.textBox4.Location = new Point(12, 62);
            this.textBox4.Multiline = true;
            this.textBox4.Name = StringResources.StringTable.DecodeString(13260);
            this.textBox4.ScrollBars = ScrollBars.Vertical;
            this.textBox4.Size = new Size(628, 86);
            this.textBox4.TabIndex = 72;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 40);
            this.label2.Name = StringResources.StringTable.DecodeString(9222);
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 71;
            this.label2.Text = StringResources.StringTable.DecodeString(13282);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(14, 155);
            this.label3.Name = StringResources.StringTable.DecodeString(8462);
            this.label3.Size = new Size(77, 12);
            this.label3.TabIndex = 71;
            this.label3.Text = StringResources.StringTable.DecodeString(13296);
            this.textBox2.Location = new Point(14, 177);
            this.textBox2.Multiline = true;
            this.textBox2.Name = StringResources.StringTable.DecodeString(13312);
            this.textBox2.ScrollBars = ScrollBars.Vertical;
            this.textBox2.Size = new Size(628, 86);
            this.textBox2.TabIndex = 72;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(14, 277);
            this.label4.Name = StringResources.StringTable.DecodeString(9128);
            this.label4.Size = new Size(41, 12);
            this.label4.TabIndex = 71;
            this.label4.Text = StringResources.StringTable.DecodeString(13334);
            this.textBox1.Location = new Point(14, 299);
            this.textBox1.Multiline = true;
            this.textBox1.Name = StringResources.StringTable.DecodeString(9812);
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Size = new Size(628, 86);
            this.textBox1.TabIndex = 72;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(135, 401);
            this.label5.Name = StringResources.StringTable.DecodeString(9098);
            this.label5.Size = new Size(317, 12);
            this.label5.TabIndex = 71;
            this.label5.Text = StringResources.StringTable.DecodeString(13344);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(652, 431);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label1);
            this.Name = StringResources.StringTable.DecodeString(13400);
            this.Text = StringResources.StringTable.DecodeString(8706);
            this.FormClosing += new FormClosingEventHandler(this.CaiquanConfigForm_FormClosing);
            this.Load += new EventHandler(this.CaiquanConfigForm_Load);
            ((ISupportInitialize)this.numericUpDown1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
