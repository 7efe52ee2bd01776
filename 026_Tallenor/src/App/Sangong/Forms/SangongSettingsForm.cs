/*
 * Shows a settings window that copies a SangongConfig's values into its controls when the form
 * loads and writes the edited values back into the same object when the form closes. The lists of
 * credit types come from the plugin's own config, and each stored type is kept as an index into
 * that list. The minimum card is kept 1-based while its combo box is 0-based, so the load and
 * close handlers shift by one in opposite directions.
 */
using System;
using System.Windows.Forms;
using Tallenor.Yule;
namespace App.Sangong.Forms {

    class SangongSettingsForm : Form {
        /// <summary>
        /// Supplies the list of credit types shown in the three type combo boxes.
        /// </summary>
        private YulePlugin plugin;
        /// <summary>
        /// Edited in place; the caller's instance receives the changes when the form closes.
        /// </summary>
        private SangongConfig config;
        private System.ComponentModel.IContainer components;
        private ComboBox minExtcreditsTypeComboBox;
        private NumericUpDown minExtcreditsNumericUpDown;
        private Label minExtcreditsLabel;
        private Label playNumLabel;
        private NumericUpDown playNum1NumericUpDown;
        private NumericUpDown playNum2NumericUpDown;
        private Label playNumSeparatorLabel;
        private Label timeoutLabel;
        private NumericUpDown timeoutNumericUpDown;
        private Label beginExtcreditsLabel;
        private ComboBox beginExtcreditsTypeComboBox;
        private NumericUpDown beginExtcreditsNumericUpDown;
        private TextBox beginMsgTextBox;
        private Label beginMsgLabel;
        private Label feeExtcreditsLabel;
        private NumericUpDown feeExtcreditsNumericUpDown;
        private ComboBox feeExtcreditsTypeComboBox;
        private Label joinMsgLabel;
        private TextBox joinMsgTextBox;
        private Label endMsgLabel;
        private TextBox endMsgTextBox;
        private Label ruleLabel;
        private TextBox ruleTextBox;
        private Label minCardLabel;
        private ComboBox minCardComboBox;
        private CheckBox repeatCheckBox;
        private NumericUpDown minRateNumericUpDown;
        private Label minRateLabel;
        private Label hintLabel;
        /// <summary>
        /// Builds only the controls and leaves plugin and config null, so the Load handler needs
        /// the two-argument constructor to have run first.
        /// </summary>
        public SangongSettingsForm() {
            InitializeComponent();
        }

        public SangongSettingsForm(YulePlugin plugin, SangongConfig config): this() {
            this.plugin = plugin;
            this.config = config;
        }

        /// <summary>
        /// Each NumericUpDown throws if given a value outside the Minimum and Maximum set in
        /// InitializeComponent, so stored values must lie in those ranges.
        /// </summary>
        private void SangongSettingsForm_Load(object sender, EventArgs e) {
            minExtcreditsNumericUpDown.Value = config.MinExtcredits;
            minExtcreditsTypeComboBox.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
            // Selects the stored index only when the list is long enough; with 3 types and a
            // stored index of 5, the box is left with no selection.
            if (minExtcreditsTypeComboBox.Items.Count > config.MinExtcreditsType) {
                minExtcreditsTypeComboBox.SelectedIndex = config.MinExtcreditsType;
            }
            minRateNumericUpDown.Value = config.MinRate;
            beginExtcreditsNumericUpDown.Value = config.BeginExtcredits;
            beginExtcreditsTypeComboBox.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
            if (beginExtcreditsTypeComboBox.Items.Count > config.BeginExtcreditsType) {
                beginExtcreditsTypeComboBox.SelectedIndex = config.BeginExtcreditsType;
            }
            feeExtcreditsNumericUpDown.Value = config.FeeExtcredits;
            feeExtcreditsTypeComboBox.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
            if (feeExtcreditsTypeComboBox.Items.Count > config.FeeExtcreditsType) {
                feeExtcreditsTypeComboBox.SelectedIndex = config.FeeExtcreditsType;
            }
            playNum1NumericUpDown.Value = config.PlayNum1;
            playNum2NumericUpDown.Value = config.PlayNum2;
            timeoutNumericUpDown.Value = config.Timeout;
            beginMsgTextBox.Text = config.BeginMsg;
            joinMsgTextBox.Text = config.JoinMsg;
            endMsgTextBox.Text = config.EndMsg;
            ruleTextBox.Text = config.Rule;
            minCardComboBox.Items.AddRange(Card.Number);
            // MinCard is 1-based: a MinCard of 1 selects index 0.
            if (minCardComboBox.Items.Count > config.MinCard - 1) {
                minCardComboBox.SelectedIndex = config.MinCard - 1;
            }
            repeatCheckBox.Checked = config.Repeat;
        }

        /// <summary>
        /// Runs on every close, whatever closes the form, and never cancels it; the decimal values
        /// are truncated to int.
        /// </summary>
        private void SangongSettingsForm_FormClosing(object sender, FormClosingEventArgs e) {
            config.MinExtcredits = (int) minExtcreditsNumericUpDown.Value;
            // With no selection, SelectedIndex is -1 and that value is stored.
            config.MinExtcreditsType = minExtcreditsTypeComboBox.SelectedIndex;
            config.MinRate = (int) minRateNumericUpDown.Value;
            config.BeginExtcredits = (int) beginExtcreditsNumericUpDown.Value;
            config.BeginExtcreditsType = beginExtcreditsTypeComboBox.SelectedIndex;
            config.FeeExtcredits = (int) feeExtcreditsNumericUpDown.Value;
            config.FeeExtcreditsType = feeExtcreditsTypeComboBox.SelectedIndex;
            config.PlayNum1 = (int) playNum1NumericUpDown.Value;
            config.PlayNum2 = (int) playNum2NumericUpDown.Value;
            config.Timeout = (int) timeoutNumericUpDown.Value;
            config.BeginMsg = beginMsgTextBox.Text;
            config.JoinMsg = joinMsgTextBox.Text;
            config.EndMsg = endMsgTextBox.Text;
            config.Rule = ruleTextBox.Text;
            // Reverses the -1 applied in Load; an unselected box gives 0.
            config.MinCard = minCardComboBox.SelectedIndex + 1;
            config.Repeat = repeatCheckBox.Checked;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit and EndInit bracket the NumericUpDown setup so that Minimum, Maximum and Value
        /// are applied together. Both player-count boxes start at 2; the first allows up to 100000
        /// and the second up to 17. The Load and FormClosing handlers are attached only here.
        /// </summary>
        private void InitializeComponent() {
            minExtcreditsTypeComboBox = new ComboBox();
            minExtcreditsNumericUpDown = new NumericUpDown();
            minExtcreditsLabel = new Label();
            playNumLabel = new Label();
            playNum1NumericUpDown = new NumericUpDown();
            playNum2NumericUpDown = new NumericUpDown();
            playNumSeparatorLabel = new Label();
            timeoutLabel = new Label();
            timeoutNumericUpDown = new NumericUpDown();
            beginExtcreditsLabel = new Label();
            beginExtcreditsTypeComboBox = new ComboBox();
            beginExtcreditsNumericUpDown = new NumericUpDown();
            beginMsgTextBox = new TextBox();
            beginMsgLabel = new Label();
            feeExtcreditsLabel = new Label();
            feeExtcreditsNumericUpDown = new NumericUpDown();
            feeExtcreditsTypeComboBox = new ComboBox();
            joinMsgLabel = new Label();
            joinMsgTextBox = new TextBox();
            endMsgLabel = new Label();
            endMsgTextBox = new TextBox();
            ruleLabel = new Label();
            ruleTextBox = new TextBox();
            minCardLabel = new Label();
            minCardComboBox = new ComboBox();
            repeatCheckBox = new CheckBox();
            minRateNumericUpDown = new NumericUpDown();
            minRateLabel = new Label();
            hintLabel = new Label();
            ((System.ComponentModel.ISupportInitialize) minExtcreditsNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize) playNum1NumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize) playNum2NumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize) timeoutNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize) beginExtcreditsNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize) feeExtcreditsNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize) minRateNumericUpDown).BeginInit();
            SuspendLayout();
            minExtcreditsTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            minExtcreditsTypeComboBox.FormattingEnabled = true;
            minExtcreditsTypeComboBox.Location = new System.Drawing.Point(208, 15);
            minExtcreditsTypeComboBox.Name = "IFEQZEcrT90KD2uYYV";
            minExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
            minExtcreditsTypeComboBox.TabIndex = 37;
            minExtcreditsNumericUpDown.Location = new System.Drawing.Point(148, 15);
            minExtcreditsNumericUpDown.Maximum = new decimal(new int[4]{10000000, 0, 0, 0});
            minExtcreditsNumericUpDown.Name = "aRtOrE9Lu2WexnKDEY";
            minExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
            minExtcreditsNumericUpDown.TabIndex = 36;
            minExtcreditsLabel.AutoSize = true;
            minExtcreditsLabel.Location = new System.Drawing.Point(7, 19);
            minExtcreditsLabel.Name = "OHnCnG4Y3xPCpKxSmL";
            minExtcreditsLabel.Size = new System.Drawing.Size(137, 12);
            minExtcreditsLabel.TabIndex = 35;
            minExtcreditsLabel.Text = "kNdie3yIbOh9vJucXv";
            playNumLabel.AutoSize = true;
            playNumLabel.Location = new System.Drawing.Point(14, 124);
            playNumLabel.Name = "A5vnBH6nABimkAVqxo";
            playNumLabel.Size = new System.Drawing.Size(53, 12);
            playNumLabel.TabIndex = 35;
            playNumLabel.Text = "V3EbLHLttM";
            playNum1NumericUpDown.Location = new System.Drawing.Point(75, 115);
            playNum1NumericUpDown.Maximum = new decimal(new int[4]{100000, 0, 0, 0});
            playNum1NumericUpDown.Minimum = new decimal(new int[4]{2, 0, 0, 0});
            playNum1NumericUpDown.Name = "G3l3QAH632LVPpmCBP";
            playNum1NumericUpDown.Size = new System.Drawing.Size(54, 21);
            playNum1NumericUpDown.TabIndex = 36;
            playNum1NumericUpDown.Value = new decimal(new int[4]{2, 0, 0, 0});
            playNum2NumericUpDown.Location = new System.Drawing.Point(150, 115);
            playNum2NumericUpDown.Maximum = new decimal(new int[4]{17, 0, 0, 0});
            playNum2NumericUpDown.Minimum = new decimal(new int[4]{2, 0, 0, 0});
            playNum2NumericUpDown.Name = "HppgKuHUk2mOdaNvKP";
            playNum2NumericUpDown.Size = new System.Drawing.Size(54, 21);
            playNum2NumericUpDown.TabIndex = 36;
            playNum2NumericUpDown.Value = new decimal(new int[4]{2, 0, 0, 0});
            playNumSeparatorLabel.AutoSize = true;
            playNumSeparatorLabel.Location = new System.Drawing.Point(133, 124);
            playNumSeparatorLabel.Name = "rUOrSXJLF4oUmjmwxT";
            playNumSeparatorLabel.Size = new System.Drawing.Size(11, 12);
            playNumSeparatorLabel.TabIndex = 35;
            playNumSeparatorLabel.Text = "5";
            timeoutLabel.AutoSize = true;
            timeoutLabel.Location = new System.Drawing.Point(14, 166);
            timeoutLabel.Name = "GVhUFpXYtpeTIRuLM4";
            timeoutLabel.Size = new System.Drawing.Size(113, 12);
            timeoutLabel.TabIndex = 35;
            timeoutLabel.Text = "Swhmy8oTZoIImUhzTY";
            timeoutNumericUpDown.Location = new System.Drawing.Point(133, 157);
            timeoutNumericUpDown.Maximum = new decimal(new int[4]{100000, 0, 0, 0});
            timeoutNumericUpDown.Name = "WIPhwbIXomMd2EH7iY";
            timeoutNumericUpDown.Size = new System.Drawing.Size(54, 21);
            timeoutNumericUpDown.TabIndex = 36;
            beginExtcreditsLabel.AutoSize = true;
            beginExtcreditsLabel.Location = new System.Drawing.Point(55, 48);
            beginExtcreditsLabel.Name = "kssUVmKstDTklGNrDb";
            beginExtcreditsLabel.Size = new System.Drawing.Size(89, 12);
            beginExtcreditsLabel.TabIndex = 35;
            beginExtcreditsLabel.Text = "zNMqGQ8qRE2jIKS36Z";
            beginExtcreditsTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            beginExtcreditsTypeComboBox.FormattingEnabled = true;
            beginExtcreditsTypeComboBox.Location = new System.Drawing.Point(208, 42);
            beginExtcreditsTypeComboBox.Name = "RdKpEcql7pEgHlHA1t";
            beginExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
            beginExtcreditsTypeComboBox.TabIndex = 37;
            beginExtcreditsNumericUpDown.Location = new System.Drawing.Point(148, 42);
            beginExtcreditsNumericUpDown.Maximum = new decimal(new int[4]{100000000, 0, 0, 0});
            beginExtcreditsNumericUpDown.Name = "D9OfaO3FWUlpux75ay";
            beginExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
            beginExtcreditsNumericUpDown.TabIndex = 36;
            beginMsgTextBox.Location = new System.Drawing.Point(14, 232);
            beginMsgTextBox.Multiline = true;
            beginMsgTextBox.Name = "uo60gE8EXg9RQ9jOEd";
            beginMsgTextBox.ScrollBars = ScrollBars.Vertical;
            beginMsgTextBox.Size = new System.Drawing.Size(358, 86);
            beginMsgTextBox.TabIndex = 41;
            beginMsgLabel.AutoSize = true;
            beginMsgLabel.Location = new System.Drawing.Point(14, 207);
            beginMsgLabel.Name = "A2BZotpiLaazpBrrPJ";
            beginMsgLabel.Size = new System.Drawing.Size(65, 12);
            beginMsgLabel.TabIndex = 40;
            beginMsgLabel.Text = "ZycVyZRKXn";
            feeExtcreditsLabel.AutoSize = true;
            feeExtcreditsLabel.Location = new System.Drawing.Point(19, 74);
            feeExtcreditsLabel.Name = "BAtU6VLgUTAc2kaP8l";
            feeExtcreditsLabel.Size = new System.Drawing.Size(125, 12);
            feeExtcreditsLabel.TabIndex = 35;
            feeExtcreditsLabel.Text = "bLxflBdAdPpYPCqlZh";
            feeExtcreditsNumericUpDown.Location = new System.Drawing.Point(148, 68);
            feeExtcreditsNumericUpDown.Maximum = new decimal(new int[4]{10000000, 0, 0, 0});
            feeExtcreditsNumericUpDown.Name = "ywNOLP1Vfm8gc0Ia4d";
            feeExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
            feeExtcreditsNumericUpDown.TabIndex = 36;
            feeExtcreditsTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            feeExtcreditsTypeComboBox.FormattingEnabled = true;
            feeExtcreditsTypeComboBox.Location = new System.Drawing.Point(208, 68);
            feeExtcreditsTypeComboBox.Name = "UNrgjZ1FvDUGFvjM2G";
            feeExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
            feeExtcreditsTypeComboBox.TabIndex = 37;
            joinMsgLabel.AutoSize = true;
            joinMsgLabel.Location = new System.Drawing.Point(389, 207);
            joinMsgLabel.Name = "vDaGOjCBnNm4qvXUPD";
            joinMsgLabel.Size = new System.Drawing.Size(65, 12);
            joinMsgLabel.TabIndex = 40;
            joinMsgLabel.Text = "lUl3fkxihI";
            joinMsgTextBox.Location = new System.Drawing.Point(389, 232);
            joinMsgTextBox.Multiline = true;
            joinMsgTextBox.Name = "cGEoGK6jFctnoaN5Hd";
            joinMsgTextBox.ScrollBars = ScrollBars.Vertical;
            joinMsgTextBox.Size = new System.Drawing.Size(358, 86);
            joinMsgTextBox.TabIndex = 41;
            endMsgLabel.AutoSize = true;
            endMsgLabel.Location = new System.Drawing.Point(14, 334);
            endMsgLabel.Name = "GiSLIyG44R0KPkOpRi";
            endMsgLabel.Size = new System.Drawing.Size(65, 12);
            endMsgLabel.TabIndex = 40;
            endMsgLabel.Text = "llOiAgupzQ";
            endMsgTextBox.Location = new System.Drawing.Point(14, 359);
            endMsgTextBox.Multiline = true;
            endMsgTextBox.Name = "zgvwKwUZZ4TbLvF6Na";
            endMsgTextBox.ScrollBars = ScrollBars.Vertical;
            endMsgTextBox.Size = new System.Drawing.Size(358, 86);
            endMsgTextBox.TabIndex = 41;
            ruleLabel.AutoSize = true;
            ruleLabel.Location = new System.Drawing.Point(389, 334);
            ruleLabel.Name = "pO5NFLoN4phXIvJPmX";
            ruleLabel.Size = new System.Drawing.Size(65, 12);
            ruleLabel.TabIndex = 40;
            ruleLabel.Text = "QD5LPl0uJs";
            ruleTextBox.Location = new System.Drawing.Point(389, 359);
            ruleTextBox.Multiline = true;
            ruleTextBox.Name = "IOFC0MIZ8qItVTwIhf";
            ruleTextBox.ScrollBars = ScrollBars.Vertical;
            ruleTextBox.Size = new System.Drawing.Size(358, 86);
            ruleTextBox.TabIndex = 41;
            minCardLabel.AutoSize = true;
            minCardLabel.Location = new System.Drawing.Point(200, 164);
            minCardLabel.Name = "Prx8GZSZHU0krshO9h";
            minCardLabel.Size = new System.Drawing.Size(89, 12);
            minCardLabel.TabIndex = 35;
            minCardLabel.Text = "n18l6lZG754FRMSsIC";
            minCardComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            minCardComboBox.FormattingEnabled = true;
            minCardComboBox.Location = new System.Drawing.Point(295, 158);
            minCardComboBox.Name = "O07u4kVOD00k62mxaW";
            minCardComboBox.Size = new System.Drawing.Size(59, 20);
            minCardComboBox.TabIndex = 37;
            repeatCheckBox.AutoSize = true;
            repeatCheckBox.Location = new System.Drawing.Point(225, 120);
            repeatCheckBox.Name = "rrgWUFDoSfWXGTgPAW";
            repeatCheckBox.Size = new System.Drawing.Size(192, 16);
            repeatCheckBox.TabIndex = 42;
            repeatCheckBox.Text = "AvzSJHGZMPsD7eDBurF4lDp3";
            repeatCheckBox.UseVisualStyleBackColor = true;
            minRateNumericUpDown.Location = new System.Drawing.Point(508, 14);
            minRateNumericUpDown.Maximum = new decimal(new int[4]{100000, 0, 0, 0});
            minRateNumericUpDown.Name = "pPxQ9FD9AnP9mhGU69";
            minRateNumericUpDown.Size = new System.Drawing.Size(54, 21);
            minRateNumericUpDown.TabIndex = 36;
            minRateLabel.AutoSize = true;
            minRateLabel.Location = new System.Drawing.Point(317, 19);
            minRateLabel.Name = "XECJFIIttJrtxet3ei";
            minRateLabel.Size = new System.Drawing.Size(185, 12);
            minRateLabel.TabIndex = 35;
            minRateLabel.Text = "OfaA5cEKJy3YO36oLg3xDlj5";
            hintLabel.AutoSize = true;
            hintLabel.Location = new System.Drawing.Point(430, 48);
            hintLabel.Name = "cYC6zgLCd8RJOF0ZXm";
            hintLabel.Size = new System.Drawing.Size(317, 48);
            hintLabel.TabIndex = 35;
            hintLabel.Text = "b9NWZNTEJTUyAnIDguL7vlpEXNCWK0xkhIaCeBbNO7cOnoMK0qZhrG38fE0tqOHcKy7RbO4ycu" +
                              "YI1aGGNrRw0Uk7ETBl7elyx8mpv";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(759, 464);
            Controls.Add(repeatCheckBox);
            Controls.Add(ruleTextBox);
            Controls.Add(ruleLabel);
            Controls.Add(endMsgTextBox);
            Controls.Add(endMsgLabel);
            Controls.Add(joinMsgTextBox);
            Controls.Add(joinMsgLabel);
            Controls.Add(beginMsgTextBox);
            Controls.Add(beginMsgLabel);
            Controls.Add(minCardComboBox);
            Controls.Add(feeExtcreditsTypeComboBox);
            Controls.Add(beginExtcreditsTypeComboBox);
            Controls.Add(minExtcreditsTypeComboBox);
            Controls.Add(playNum2NumericUpDown);
            Controls.Add(feeExtcreditsNumericUpDown);
            Controls.Add(timeoutNumericUpDown);
            Controls.Add(beginExtcreditsNumericUpDown);
            Controls.Add(playNum1NumericUpDown);
            Controls.Add(timeoutLabel);
            Controls.Add(playNumSeparatorLabel);
            Controls.Add(hintLabel);
            Controls.Add(minCardLabel);
            Controls.Add(playNumLabel);
            Controls.Add(feeExtcreditsLabel);
            Controls.Add(minRateNumericUpDown);
            Controls.Add(minExtcreditsNumericUpDown);
            Controls.Add(beginExtcreditsLabel);
            Controls.Add(minRateLabel);
            Controls.Add(minExtcreditsLabel);
            Name = "BHF4mCYH5GHrjLMB4N";
            Text = "dMUAvxgZ7OLtziLOX71";
            FormClosing += SangongSettingsForm_FormClosing;
            Load += SangongSettingsForm_Load;
            ((System.ComponentModel.ISupportInitialize) minExtcreditsNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize) playNum1NumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize) playNum2NumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize) timeoutNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize) beginExtcreditsNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize) feeExtcreditsNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize) minRateNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
