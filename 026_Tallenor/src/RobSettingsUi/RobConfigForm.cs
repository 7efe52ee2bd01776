/*
 * Edits a RobConfig through a tabbed form. The Load handler copies config values into the
 * controls, and the FormClosing handler writes them back into the same config object, so edits are
 * applied however the form is closed. The reset button reloads the controls from a new RobConfig
 * after a yes/no prompt, and config changes only when the form closes. InitializeComponent builds
 * six tabs: the first holds the numeric conditions and the main reply text, and each of the others
 * holds one multiline reply box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Yule;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tallenor.Framework.Utils;

namespace RobSettingsUi
{
    partial class RobConfigForm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RobConfigForm()
        {
            Bootstrap.BootstrapHelper.Initialize();
            InitializeComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RobConfigForm(YulePlugin plugin, RobConfig config) : this()
        {
            Bootstrap.BootstrapHelper.Initialize();
            this.plugin = plugin;
            this.config = config;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RobConfigForm_Load(object sender, EventArgs e)
        {
            LoadConfig(config);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadConfig(RobConfig source)
        {
            // NumericUpDown rejects values outside Minimum..Maximum; numMinTili keeps the default
            // 0 to 100, so a stored MinTili of 150 would throw at the later assignment.
            numMinExtcredits.Value = source.MinExtcredits;
            // Clearing first keeps a reset-triggered reload from appending a second copy of the
            // list.
            comboExtcreditsType.Items.Clear();
            comboExtcreditsType.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
            // An index past the end is ignored rather than assigned; with 3 types, a stored 3
            // leaves the current selection unchanged.
            if (comboExtcreditsType.Items.Count > source.MinExtcreditsType)
            {
                comboExtcreditsType.SelectedIndex = source.MinExtcreditsType;
            }
            textReplyRob.Text = source.ReplyRob;
            textReplyYueyu.Text = source.ReplyYueyu;
            textReplyJuankuan.Text = source.ReplyJuankuan;
            textReplyBaoshi.Text = source.ReplyBaoshi;
            textReplyJieyu.Text = source.ReplyJieyu;
            numMinTili.Value = source.MinTili;
            textLockExpireReply.Text = source.LockExpireReply;
            textWorkTime.Text = string.Join(StringResources.StringTable.DecodeString(11426), source.WorkTime);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RobConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The controls use the default of zero decimal places, so casting to int drops
            // nothing.
            config.MinExtcredits = (int)numMinExtcredits.Value;
            config.MinTili = (int)numMinTili.Value;
            // SelectedIndex is -1 when nothing is selected, and that -1 is stored as is.
            config.MinExtcreditsType = comboExtcreditsType.SelectedIndex;
            // Only this reply is trimmed; the other reply texts are stored exactly as typed.
            config.ReplyRob = textReplyRob.Text.Trim();
            config.ReplyYueyu = textReplyYueyu.Text;
            config.ReplyJuankuan = textReplyJuankuan.Text;
            config.ReplyBaoshi = textReplyBaoshi.Text;
            config.ReplyJieyu = textReplyJieyu.Text;
            config.LockExpireReply = textLockExpireReply.Text;
            config.WorkTime = Util.ToIntList(textWorkTime.Text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void buttonReset_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(StringResources.StringTable.DecodeString(11432), StringResources.StringTable.DecodeString(11474), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The defaults come from RobConfig's own constructor and affect only the controls
                // until closing.
                RobConfig defaults = new RobConfig();
                LoadConfig(defaults);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            tabControl = new System.Windows.Forms.TabControl();
            tabPageRob = new System.Windows.Forms.TabPage();
            buttonReset = new System.Windows.Forms.Button();
            groupReplyRob = new System.Windows.Forms.GroupBox();
            textReplyRob = new System.Windows.Forms.TextBox();
            groupConditions = new System.Windows.Forms.GroupBox();
            textWorkTime = new System.Windows.Forms.TextBox();
            labelWorkTime = new System.Windows.Forms.Label();
            numMinTili = new System.Windows.Forms.NumericUpDown();
            numMinExtcredits = new System.Windows.Forms.NumericUpDown();
            comboExtcreditsType = new System.Windows.Forms.ComboBox();
            labelMinTili = new System.Windows.Forms.Label();
            labelMinExtcredits = new System.Windows.Forms.Label();
            labelHint = new System.Windows.Forms.Label();
            tabPageYueyu = new System.Windows.Forms.TabPage();
            groupReplyYueyu = new System.Windows.Forms.GroupBox();
            textReplyYueyu = new System.Windows.Forms.TextBox();
            tabPageJuankuan = new System.Windows.Forms.TabPage();
            groupReplyJuankuan = new System.Windows.Forms.GroupBox();
            textReplyJuankuan = new System.Windows.Forms.TextBox();
            tabPageBaoshi = new System.Windows.Forms.TabPage();
            groupReplyBaoshi = new System.Windows.Forms.GroupBox();
            textReplyBaoshi = new System.Windows.Forms.TextBox();
            tabPageJieyu = new System.Windows.Forms.TabPage();
            groupReplyJieyu = new System.Windows.Forms.GroupBox();
            textReplyJieyu = new System.Windows.Forms.TextBox();
            tabPageLockExpire = new System.Windows.Forms.TabPage();
            groupLockExpireReply = new System.Windows.Forms.GroupBox();
            textLockExpireReply = new System.Windows.Forms.TextBox();
            tabControl.SuspendLayout();
            tabPageRob.SuspendLayout();
            groupReplyRob.SuspendLayout();
            groupConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numMinTili)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numMinExtcredits)).BeginInit();
            tabPageYueyu.SuspendLayout();
            groupReplyYueyu.SuspendLayout();
            tabPageJuankuan.SuspendLayout();
            groupReplyJuankuan.SuspendLayout();
            tabPageBaoshi.SuspendLayout();
            groupReplyBaoshi.SuspendLayout();
            tabPageJieyu.SuspendLayout();
            groupReplyJieyu.SuspendLayout();
            tabPageLockExpire.SuspendLayout();
            groupLockExpireReply.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tabPageRob);
            tabControl.Controls.Add(tabPageYueyu);
            tabControl.Controls.Add(tabPageJuankuan);
            tabControl.Controls.Add(tabPageBaoshi);
            tabControl.Controls.Add(tabPageJieyu);
            tabControl.Controls.Add(tabPageLockExpire);
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Name = StringResources.StringTable.DecodeString(11482);
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(863, 529);
            tabControl.TabIndex = 0;
            // 
            // tabPageRob
            // 
            tabPageRob.Controls.Add(buttonReset);
            tabPageRob.Controls.Add(groupReplyRob);
            tabPageRob.Controls.Add(groupConditions);
            tabPageRob.Controls.Add(labelHint);
            tabPageRob.Location = new System.Drawing.Point(4, 22);
            tabPageRob.Name = StringResources.StringTable.DecodeString(11508);
            tabPageRob.Padding = new System.Windows.Forms.Padding(3);
            tabPageRob.Size = new System.Drawing.Size(855, 503);
            tabPageRob.TabIndex = 0;
            tabPageRob.Text = StringResources.StringTable.DecodeString(8722);
            tabPageRob.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            buttonReset.Location = new System.Drawing.Point(641, 41);
            buttonReset.Name = StringResources.StringTable.DecodeString(11528);
            buttonReset.Size = new System.Drawing.Size(112, 36);
            buttonReset.TabIndex = 9;
            buttonReset.Text = StringResources.StringTable.DecodeString(11546);
            buttonReset.UseVisualStyleBackColor = true;
            buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // groupReplyRob
            // 
            groupReplyRob.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            groupReplyRob.Controls.Add(textReplyRob);
            groupReplyRob.Location = new System.Drawing.Point(8, 139);
            groupReplyRob.Name = StringResources.StringTable.DecodeString(11562);
            groupReplyRob.Size = new System.Drawing.Size(839, 356);
            groupReplyRob.TabIndex = 8;
            groupReplyRob.TabStop = false;
            groupReplyRob.Text = StringResources.StringTable.DecodeString(11584);
            // 
            // textReplyRob
            // 
            textReplyRob.Dock = System.Windows.Forms.DockStyle.Fill;
            textReplyRob.Location = new System.Drawing.Point(3, 17);
            textReplyRob.Multiline = true;
            textReplyRob.Name = StringResources.StringTable.DecodeString(11742);
            textReplyRob.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textReplyRob.Size = new System.Drawing.Size(833, 336);
            textReplyRob.TabIndex = 0;
            textReplyRob.WordWrap = false;
            // 
            // groupConditions
            // 
            groupConditions.Controls.Add(textWorkTime);
            groupConditions.Controls.Add(labelWorkTime);
            groupConditions.Controls.Add(numMinTili);
            groupConditions.Controls.Add(numMinExtcredits);
            groupConditions.Controls.Add(comboExtcreditsType);
            groupConditions.Controls.Add(labelMinTili);
            groupConditions.Controls.Add(labelMinExtcredits);
            groupConditions.Location = new System.Drawing.Point(8, 6);
            groupConditions.Name = StringResources.StringTable.DecodeString(11768);
            groupConditions.Size = new System.Drawing.Size(509, 85);
            groupConditions.TabIndex = 2;
            groupConditions.TabStop = false;
            groupConditions.Text = StringResources.StringTable.DecodeString(11790);
            // 
            // textWorkTime
            // 
            textWorkTime.Location = new System.Drawing.Point(119, 55);
            textWorkTime.Name = StringResources.StringTable.DecodeString(11806);
            textWorkTime.Size = new System.Drawing.Size(363, 21);
            textWorkTime.TabIndex = 8;
            // 
            // labelWorkTime
            // 
            labelWorkTime.AutoSize = true;
            labelWorkTime.Location = new System.Drawing.Point(24, 59);
            labelWorkTime.Name = StringResources.StringTable.DecodeString(9098);
            labelWorkTime.Size = new System.Drawing.Size(89, 12);
            labelWorkTime.TabIndex = 7;
            labelWorkTime.Text = StringResources.StringTable.DecodeString(11832);
            // 
            // numMinTili
            // 
            numMinTili.Location = new System.Drawing.Point(414, 19);
            numMinTili.Name = StringResources.StringTable.DecodeString(11850);
            numMinTili.Size = new System.Drawing.Size(68, 21);
            numMinTili.TabIndex = 3;
            // 
            // numMinExtcredits
            // 
            numMinExtcredits.Location = new System.Drawing.Point(119, 19);
            numMinExtcredits.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            numMinExtcredits.Name = StringResources.StringTable.DecodeString(10032);
            numMinExtcredits.Size = new System.Drawing.Size(100, 21);
            numMinExtcredits.TabIndex = 3;
            // 
            // comboExtcreditsType
            // 
            comboExtcreditsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboExtcreditsType.FormattingEnabled = true;
            comboExtcreditsType.Location = new System.Drawing.Point(225, 20);
            comboExtcreditsType.Name = StringResources.StringTable.DecodeString(9988);
            comboExtcreditsType.Size = new System.Drawing.Size(88, 20);
            comboExtcreditsType.TabIndex = 2;
            // 
            // labelMinTili
            // 
            labelMinTili.AutoSize = true;
            labelMinTili.Location = new System.Drawing.Point(331, 23);
            labelMinTili.Name = StringResources.StringTable.DecodeString(9128);
            labelMinTili.Size = new System.Drawing.Size(77, 12);
            labelMinTili.TabIndex = 0;
            labelMinTili.Text = StringResources.StringTable.DecodeString(11874);
            // 
            // labelMinExtcredits
            // 
            labelMinExtcredits.AutoSize = true;
            labelMinExtcredits.Location = new System.Drawing.Point(12, 23);
            labelMinExtcredits.Name = StringResources.StringTable.DecodeString(9944);
            labelMinExtcredits.Size = new System.Drawing.Size(101, 12);
            labelMinExtcredits.TabIndex = 0;
            labelMinExtcredits.Text = StringResources.StringTable.DecodeString(11890);
            // 
            // labelHint
            // 
            labelHint.AutoSize = true;
            labelHint.Location = new System.Drawing.Point(10, 113);
            labelHint.Name = StringResources.StringTable.DecodeString(8462);
            labelHint.Size = new System.Drawing.Size(575, 12);
            labelHint.TabIndex = 0;
            labelHint.Text = StringResources.StringTable.DecodeString(11910);
            // 
            // tabPageYueyu
            // 
            tabPageYueyu.Controls.Add(groupReplyYueyu);
            tabPageYueyu.Location = new System.Drawing.Point(4, 22);
            tabPageYueyu.Name = StringResources.StringTable.DecodeString(12024);
            tabPageYueyu.Padding = new System.Windows.Forms.Padding(3);
            tabPageYueyu.Size = new System.Drawing.Size(855, 503);
            tabPageYueyu.TabIndex = 1;
            tabPageYueyu.Text = StringResources.StringTable.DecodeString(12044);
            tabPageYueyu.UseVisualStyleBackColor = true;
            // 
            // groupReplyYueyu
            // 
            groupReplyYueyu.Controls.Add(textReplyYueyu);
            groupReplyYueyu.Dock = System.Windows.Forms.DockStyle.Fill;
            groupReplyYueyu.Location = new System.Drawing.Point(3, 3);
            groupReplyYueyu.Name = StringResources.StringTable.DecodeString(12052);
            groupReplyYueyu.Size = new System.Drawing.Size(849, 497);
            groupReplyYueyu.TabIndex = 14;
            groupReplyYueyu.TabStop = false;
            groupReplyYueyu.Text = StringResources.StringTable.DecodeString(12074);
            // 
            // textReplyYueyu
            // 
            textReplyYueyu.Dock = System.Windows.Forms.DockStyle.Fill;
            textReplyYueyu.Location = new System.Drawing.Point(3, 17);
            textReplyYueyu.Multiline = true;
            textReplyYueyu.Name = StringResources.StringTable.DecodeString(12174);
            textReplyYueyu.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textReplyYueyu.Size = new System.Drawing.Size(843, 477);
            textReplyYueyu.TabIndex = 0;
            textReplyYueyu.WordWrap = false;
            // 
            // tabPageJuankuan
            // 
            tabPageJuankuan.Controls.Add(groupReplyJuankuan);
            tabPageJuankuan.Location = new System.Drawing.Point(4, 22);
            tabPageJuankuan.Name = StringResources.StringTable.DecodeString(12204);
            tabPageJuankuan.Size = new System.Drawing.Size(855, 503);
            tabPageJuankuan.TabIndex = 2;
            tabPageJuankuan.Text = StringResources.StringTable.DecodeString(12224);
            tabPageJuankuan.UseVisualStyleBackColor = true;
            // 
            // groupReplyJuankuan
            // 
            groupReplyJuankuan.Controls.Add(textReplyJuankuan);
            groupReplyJuankuan.Dock = System.Windows.Forms.DockStyle.Fill;
            groupReplyJuankuan.Location = new System.Drawing.Point(0, 0);
            groupReplyJuankuan.Name = StringResources.StringTable.DecodeString(12232);
            groupReplyJuankuan.Size = new System.Drawing.Size(855, 503);
            groupReplyJuankuan.TabIndex = 15;
            groupReplyJuankuan.TabStop = false;
            groupReplyJuankuan.Text = StringResources.StringTable.DecodeString(12254);
            // 
            // textReplyJuankuan
            // 
            textReplyJuankuan.Dock = System.Windows.Forms.DockStyle.Fill;
            textReplyJuankuan.Location = new System.Drawing.Point(3, 17);
            textReplyJuankuan.Multiline = true;
            textReplyJuankuan.Name = StringResources.StringTable.DecodeString(12338);
            textReplyJuankuan.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textReplyJuankuan.Size = new System.Drawing.Size(849, 483);
            textReplyJuankuan.TabIndex = 0;
            textReplyJuankuan.WordWrap = false;
            // 
            // tabPageBaoshi
            // 
            tabPageBaoshi.Controls.Add(groupReplyBaoshi);
            tabPageBaoshi.Location = new System.Drawing.Point(4, 22);
            tabPageBaoshi.Name = StringResources.StringTable.DecodeString(12374);
            tabPageBaoshi.Size = new System.Drawing.Size(855, 503);
            tabPageBaoshi.TabIndex = 3;
            tabPageBaoshi.Text = StringResources.StringTable.DecodeString(12394);
            tabPageBaoshi.UseVisualStyleBackColor = true;
            // 
            // groupReplyBaoshi
            // 
            groupReplyBaoshi.Controls.Add(textReplyBaoshi);
            groupReplyBaoshi.Dock = System.Windows.Forms.DockStyle.Fill;
            groupReplyBaoshi.Location = new System.Drawing.Point(0, 0);
            groupReplyBaoshi.Name = StringResources.StringTable.DecodeString(12402);
            groupReplyBaoshi.Size = new System.Drawing.Size(855, 503);
            groupReplyBaoshi.TabIndex = 14;
            groupReplyBaoshi.TabStop = false;
            groupReplyBaoshi.Text = StringResources.StringTable.DecodeString(12424);
            // 
            // textReplyBaoshi
            // 
            textReplyBaoshi.Dock = System.Windows.Forms.DockStyle.Fill;
            textReplyBaoshi.Location = new System.Drawing.Point(3, 17);
            textReplyBaoshi.Multiline = true;
            textReplyBaoshi.Name = StringResources.StringTable.DecodeString(12506);
            textReplyBaoshi.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textReplyBaoshi.Size = new System.Drawing.Size(849, 483);
            textReplyBaoshi.TabIndex = 0;
            textReplyBaoshi.WordWrap = false;
            // 
            // tabPageJieyu
            // 
            tabPageJieyu.Controls.Add(groupReplyJieyu);
            tabPageJieyu.Location = new System.Drawing.Point(4, 22);
            tabPageJieyu.Name = StringResources.StringTable.DecodeString(12538);
            tabPageJieyu.Size = new System.Drawing.Size(855, 503);
            tabPageJieyu.TabIndex = 4;
            tabPageJieyu.Text = StringResources.StringTable.DecodeString(12558);
            tabPageJieyu.UseVisualStyleBackColor = true;
            // 
            // groupReplyJieyu
            // 
            groupReplyJieyu.Controls.Add(textReplyJieyu);
            groupReplyJieyu.Dock = System.Windows.Forms.DockStyle.Fill;
            groupReplyJieyu.Location = new System.Drawing.Point(0, 0);
            groupReplyJieyu.Name = StringResources.StringTable.DecodeString(12566);
            groupReplyJieyu.Size = new System.Drawing.Size(855, 503);
            groupReplyJieyu.TabIndex = 16;
            groupReplyJieyu.TabStop = false;
            groupReplyJieyu.Text = StringResources.StringTable.DecodeString(12590);
            // 
            // textReplyJieyu
            // 
            textReplyJieyu.Dock = System.Windows.Forms.DockStyle.Fill;
            textReplyJieyu.Location = new System.Drawing.Point(3, 17);
            textReplyJieyu.Multiline = true;
            textReplyJieyu.Name = StringResources.StringTable.DecodeString(12698);
            textReplyJieyu.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textReplyJieyu.Size = new System.Drawing.Size(849, 483);
            textReplyJieyu.TabIndex = 0;
            textReplyJieyu.WordWrap = false;
            // 
            // tabPageLockExpire
            // 
            tabPageLockExpire.Controls.Add(groupLockExpireReply);
            tabPageLockExpire.Location = new System.Drawing.Point(4, 22);
            tabPageLockExpire.Name = StringResources.StringTable.DecodeString(12728);
            tabPageLockExpire.Size = new System.Drawing.Size(855, 503);
            tabPageLockExpire.TabIndex = 5;
            tabPageLockExpire.Text = StringResources.StringTable.DecodeString(12748);
            tabPageLockExpire.UseVisualStyleBackColor = true;
            // 
            // groupLockExpireReply
            // 
            groupLockExpireReply.Controls.Add(textLockExpireReply);
            groupLockExpireReply.Dock = System.Windows.Forms.DockStyle.Fill;
            groupLockExpireReply.Location = new System.Drawing.Point(0, 0);
            groupLockExpireReply.Name = StringResources.StringTable.DecodeString(12760);
            groupLockExpireReply.Size = new System.Drawing.Size(855, 503);
            groupLockExpireReply.TabIndex = 17;
            groupLockExpireReply.TabStop = false;
            groupLockExpireReply.Text = StringResources.StringTable.DecodeString(12782);
            // 
            // textLockExpireReply
            // 
            textLockExpireReply.Dock = System.Windows.Forms.DockStyle.Fill;
            textLockExpireReply.Location = new System.Drawing.Point(3, 17);
            textLockExpireReply.Multiline = true;
            textLockExpireReply.Name = StringResources.StringTable.DecodeString(12806);
            textLockExpireReply.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textLockExpireReply.Size = new System.Drawing.Size(849, 483);
            textLockExpireReply.TabIndex = 0;
            textLockExpireReply.WordWrap = false;
            // 
            // RobConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(863, 529);
            this.Controls.Add(tabControl);
            this.Name = StringResources.StringTable.DecodeString(12846);
            this.Text = StringResources.StringTable.DecodeString(8722);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RobConfigForm_FormClosing);
            this.Load += new System.EventHandler(this.RobConfigForm_Load);
            tabControl.ResumeLayout(false);
            tabPageRob.ResumeLayout(false);
            tabPageRob.PerformLayout();
            groupReplyRob.ResumeLayout(false);
            groupReplyRob.PerformLayout();
            groupConditions.ResumeLayout(false);
            groupConditions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numMinTili)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numMinExtcredits)).EndInit();
            tabPageYueyu.ResumeLayout(false);
            groupReplyYueyu.ResumeLayout(false);
            groupReplyYueyu.PerformLayout();
            tabPageJuankuan.ResumeLayout(false);
            groupReplyJuankuan.ResumeLayout(false);
            groupReplyJuankuan.PerformLayout();
            tabPageBaoshi.ResumeLayout(false);
            groupReplyBaoshi.ResumeLayout(false);
            groupReplyBaoshi.PerformLayout();
            tabPageJieyu.ResumeLayout(false);
            groupReplyJieyu.ResumeLayout(false);
            groupReplyJieyu.PerformLayout();
            tabPageLockExpire.ResumeLayout(false);
            groupLockExpireReply.ResumeLayout(false);
            groupLockExpireReply.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
