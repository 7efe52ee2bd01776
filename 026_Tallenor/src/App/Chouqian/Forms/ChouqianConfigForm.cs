/*
 * Edits a ChouqianConfig in a dialog with three amount and credit-type pairs (Chouqian, Jieqian
 * and minimum) and three reply texts. The Load handler fills each type combo box from the plugin's
 * Config.ExtcreditsType and selects the stored index when it lies inside that list. FormClosing
 * reads every control back into the same config object, so closing the form is the only save step.
 * Each stored type is therefore a position in ExtcreditsType, and reordering that list changes
 * which type the saved indices mean.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Yule;

namespace App.Chouqian.Forms {
    internal class ChouqianConfigForm : Form {
        YulePlugin _plugin;
        ChouqianConfig _config;

        private IContainer components;
        private ComboBox comboBox1;
        private NumericUpDown numericUpDown4;
        private Label label1;
        private TextBox textBox4;
        private TextBox textBox3;
        private Label label2;
        private TextBox textBox2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private ComboBox comboBox3;
        private Label label7;
        private NumericUpDown numericUpDown3;
        private ComboBox comboBox2;
        private NumericUpDown numericUpDown2;

        public ChouqianConfigForm() { InitializeComponent(); }

        /// <summary>
        /// Both arguments must be set before the form is shown, because the Load handler reads from
        /// them.
        /// </summary>
        public ChouqianConfigForm(YulePlugin plugin, ChouqianConfig config)
            : this() { _plugin = plugin; _config = config; }

        /// <summary>
        /// Writes all eight settings back. A combo box with no selection gives -1 as its type
        /// index.
        /// </summary>
        void ChouqianConfigForm_FormClosing(object sender, FormClosingEventArgs e) {
            _config.ChouqianExtcredits = (int)numericUpDown2.Value;
            _config.ChouqianExtcreditsType = comboBox2.SelectedIndex;
            _config.JieqianExtcredits = (int)numericUpDown3.Value;
            _config.JieqianExtcreditsType = comboBox3.SelectedIndex;
            _config.ReplyChouqian = textBox3.Text;
            _config.ReplyCmd = textBox2.Text;
            _config.ReplyJieqian = textBox4.Text;
            _config.MinExtcredits = (int)numericUpDown4.Value;
            comboBox1.Items.AddRange(_plugin.Config.ExtcreditsType.ToArray());
            _config.MinExtcreditsType = comboBox1.SelectedIndex;
        }

        /// <summary>
        /// All three type combo boxes are filled from the same ExtcreditsType list, so their
        /// indices share one numbering.
        /// </summary>
        void ChouqianConfigForm_Load(object sender, EventArgs e) {
            // Each amount control accepts 0 to 100000. A stored value outside that range makes the
            // assignment throw ArgumentOutOfRangeException.
            numericUpDown2.Value = _config.ChouqianExtcredits;
            comboBox2.Items.AddRange(_plugin.Config.ExtcreditsType.ToArray());
            // With two credit types, an index of 2 fails this check, leaves the box unselected and
            // is saved back as -1 on close.
            if (comboBox2.Items.Count > _config.ChouqianExtcreditsType)
            {
                comboBox2.SelectedIndex = _config.ChouqianExtcreditsType;
            }
            numericUpDown3.Value = _config.JieqianExtcredits;
            comboBox3.Items.AddRange(_plugin.Config.ExtcreditsType.ToArray());
            if (comboBox3.Items.Count > _config.JieqianExtcreditsType)
            {
                comboBox3.SelectedIndex = _config.JieqianExtcreditsType;
            }
            textBox3.Text = _config.ReplyChouqian;
            textBox2.Text = _config.ReplyCmd;
            textBox4.Text = _config.ReplyJieqian;
            numericUpDown4.Value = _config.MinExtcredits;
            comboBox1.Items.AddRange(_plugin.Config.ExtcreditsType.ToArray());
            if (comboBox1.Items.Count > _config.MinExtcreditsType)
            {
                comboBox1.SelectedIndex = _config.MinExtcreditsType;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control names and captions are set from StringResources.StringTable.DecodeString instead
        /// of literals.
        /// </summary>
        private void InitializeComponent() {
            this.comboBox1 = new ComboBox();
            this.numericUpDown4 = new NumericUpDown();
            this.label1 = new Label();
            this.textBox4 = new TextBox();
            this.textBox3 = new TextBox();
            this.label2 = new Label();
            this.textBox2 = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.comboBox3 = new ComboBox();
            this.label7 = new Label();
            this.numericUpDown3 = new NumericUpDown();
            this.comboBox2 = new ComboBox();
            this.numericUpDown2 = new NumericUpDown();
            ((ISupportInitialize)this.numericUpDown4).BeginInit();
            ((ISupportInitialize)this.numericUpDown3).BeginInit();
            ((ISupportInitialize)this.numericUpDown2).BeginInit();
            this.SuspendLayout();
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(208, 8);
            this.comboBox1.Name = StringResources.StringTable.DecodeString(9988);
            this.comboBox1.Size = new Size(95, 20);
            this.comboBox1.TabIndex = 34;
            this.numericUpDown4.Location = new Point(148, 8);
            this.numericUpDown4.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown4.Name = StringResources.StringTable.DecodeString(10032);
            this.numericUpDown4.Size = new Size(54, 21);
            this.numericUpDown4.TabIndex = 33;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 14);
            this.label1.Name = StringResources.StringTable.DecodeString(9944);
            this.label1.Size = new Size(137, 12);
            this.label1.TabIndex = 32;
            this.label1.Text = StringResources.StringTable.DecodeString(9962);
            this.textBox4.Location = new Point(12, 250);
            this.textBox4.Multiline = true;
            this.textBox4.Name = StringResources.StringTable.DecodeString(12862);
            this.textBox4.ScrollBars = ScrollBars.Vertical;
            this.textBox4.Size = new Size(358, 86);
            this.textBox4.TabIndex = 29;
            this.textBox3.Location = new Point(387, 129);
            this.textBox3.Multiline = true;
            this.textBox3.Name = StringResources.StringTable.DecodeString(12896);
            this.textBox3.ScrollBars = ScrollBars.Vertical;
            this.textBox3.Size = new Size(358, 86);
            this.textBox3.TabIndex = 30;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 225);
            this.label2.Name = StringResources.StringTable.DecodeString(9294);
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 25;
            this.label2.Text = StringResources.StringTable.DecodeString(12932);
            this.textBox2.Location = new Point(12, 129);
            this.textBox2.Multiline = true;
            this.textBox2.Name = StringResources.StringTable.DecodeString(12946);
            this.textBox2.ScrollBars = ScrollBars.Vertical;
            this.textBox2.Size = new Size(358, 86);
            this.textBox2.TabIndex = 31;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(387, 104);
            this.label3.Name = StringResources.StringTable.DecodeString(9222);
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 26;
            this.label3.Text = StringResources.StringTable.DecodeString(12972);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(408, 280);
            this.label4.Name = StringResources.StringTable.DecodeString(9168);
            this.label4.Size = new Size(125, 12);
            this.label4.TabIndex = 27;
            this.label4.Text = StringResources.StringTable.DecodeString(12986);
            this.label5.AutoSize = true;
            this.label5.Location = new Point(12, 104);
            this.label5.Name = StringResources.StringTable.DecodeString(9098);
            this.label5.Size = new Size(65, 12);
            this.label5.TabIndex = 28;
            this.label5.Text = StringResources.StringTable.DecodeString(13010);
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 70);
            this.label6.Name = StringResources.StringTable.DecodeString(9128);
            this.label6.Size = new Size(53, 12);
            this.label6.TabIndex = 23;
            this.label6.Text = StringResources.StringTable.DecodeString(13024);
            this.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Location = new Point(128, 65);
            this.comboBox3.Name = StringResources.StringTable.DecodeString(13036);
            this.comboBox3.Size = new Size(95, 20);
            this.comboBox3.TabIndex = 21;
            this.label7.AutoSize = true;
            this.label7.Location = new Point(10, 41);
            this.label7.Name = StringResources.StringTable.DecodeString(8462);
            this.label7.Size = new Size(53, 12);
            this.label7.TabIndex = 24;
            this.label7.Text = StringResources.StringTable.DecodeString(13088);
            this.numericUpDown3.Location = new Point(70, 65);
            this.numericUpDown3.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown3.Name = StringResources.StringTable.DecodeString(13100);
            this.numericUpDown3.Size = new Size(54, 21);
            this.numericUpDown3.TabIndex = 19;
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new Point(128, 36);
            this.comboBox2.Name = StringResources.StringTable.DecodeString(13144);
            this.comboBox2.Size = new Size(95, 20);
            this.comboBox2.TabIndex = 22;
            this.numericUpDown2.Location = new Point(70, 36);
            this.numericUpDown2.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown2.Name = StringResources.StringTable.DecodeString(13198);
            this.numericUpDown2.Size = new Size(54, 21);
            this.numericUpDown2.TabIndex = 20;
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(755, 349);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.numericUpDown4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboBox3);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.numericUpDown3);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.numericUpDown2);
            this.Name = StringResources.StringTable.DecodeString(13244);
            this.Text = StringResources.StringTable.DecodeString(8676);
            this.FormClosing += new FormClosingEventHandler(this.ChouqianConfigForm_FormClosing);
            this.Load += new EventHandler(this.ChouqianConfigForm_Load);
            ((ISupportInitialize)this.numericUpDown4).EndInit();
            ((ISupportInitialize)this.numericUpDown3).EndInit();
            ((ISupportInitialize)this.numericUpDown2).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
