namespace ExtcreditsPlugin
{
	partial class SettingsForm
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        
		#region Windows 窗体设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.beginReplyTextBox = new System.Windows.Forms.TextBox();
			this.beginReplyLabel = new System.Windows.Forms.Label();
			this.beginExtcreditsTypeComboBox = new System.Windows.Forms.ComboBox();
			this.beginExtcreditsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.minExtcreditsTypeComboBox = new System.Windows.Forms.ComboBox();
			this.beginExtcreditsLabel = new System.Windows.Forms.Label();
			this.minExtcreditsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.minExtcreditsLabel = new System.Windows.Forms.Label();
			this.addExtcreditsLabel = new System.Windows.Forms.Label();
			this.addExtcreditsTypeComboBox = new System.Windows.Forms.ComboBox();
			this.subExtcreditsLabel = new System.Windows.Forms.Label();
			this.addExtcreditsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.subExtcreditsTypeComboBox = new System.Windows.Forms.ComboBox();
			this.subExtcreditsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.noteLabel = new System.Windows.Forms.Label();
			this.timeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.timeoutLabel = new System.Windows.Forms.Label();
			this.hintLabel = new System.Windows.Forms.Label();
			this.okReplyTextBox = new System.Windows.Forms.TextBox();
			this.repeatCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.beginExtcreditsNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minExtcreditsNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.addExtcreditsNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.subExtcreditsNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeoutNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// beginReplyTextBox
			// 
			this.beginReplyTextBox.Location = new System.Drawing.Point(12, 115);
			this.beginReplyTextBox.Multiline = true;
			this.beginReplyTextBox.Name = "beginReplyTextBox";
			this.beginReplyTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.beginReplyTextBox.Size = new System.Drawing.Size(358, 86);
			this.beginReplyTextBox.TabIndex = 69;
			// 
			// beginReplyLabel
			// 
			this.beginReplyLabel.AutoSize = true;
			this.beginReplyLabel.Location = new System.Drawing.Point(12, 93);
			this.beginReplyLabel.Name = "beginReplyLabel";
			this.beginReplyLabel.Size = new System.Drawing.Size(89, 12);
			this.beginReplyLabel.TabIndex = 67;
			this.beginReplyLabel.Text = "开头词提示回复";
			// 
			// beginExtcreditsTypeComboBox
			// 
			this.beginExtcreditsTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.beginExtcreditsTypeComboBox.FormattingEnabled = true;
			this.beginExtcreditsTypeComboBox.Location = new System.Drawing.Point(511, 5);
			this.beginExtcreditsTypeComboBox.Name = "beginExtcreditsTypeComboBox";
			this.beginExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
			this.beginExtcreditsTypeComboBox.TabIndex = 63;
			// 
			// beginExtcreditsNumericUpDown
			// 
			this.beginExtcreditsNumericUpDown.Location = new System.Drawing.Point(451, 5);
			this.beginExtcreditsNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.beginExtcreditsNumericUpDown.Name = "beginExtcreditsNumericUpDown";
			this.beginExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
			this.beginExtcreditsNumericUpDown.TabIndex = 62;
			// 
			// minExtcreditsTypeComboBox
			// 
			this.minExtcreditsTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.minExtcreditsTypeComboBox.FormattingEnabled = true;
			this.minExtcreditsTypeComboBox.Location = new System.Drawing.Point(205, 5);
			this.minExtcreditsTypeComboBox.Name = "minExtcreditsTypeComboBox";
			this.minExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
			this.minExtcreditsTypeComboBox.TabIndex = 64;
			// 
			// beginExtcreditsLabel
			// 
			this.beginExtcreditsLabel.AutoSize = true;
			this.beginExtcreditsLabel.Location = new System.Drawing.Point(315, 9);
			this.beginExtcreditsLabel.Name = "beginExtcreditsLabel";
			this.beginExtcreditsLabel.Size = new System.Drawing.Size(113, 12);
			this.beginExtcreditsLabel.TabIndex = 60;
			this.beginExtcreditsLabel.Text = "回复成语最小应答数";
			// 
			// minExtcreditsNumericUpDown
			// 
			this.minExtcreditsNumericUpDown.Location = new System.Drawing.Point(145, 5);
			this.minExtcreditsNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.minExtcreditsNumericUpDown.Name = "minExtcreditsNumericUpDown";
			this.minExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
			this.minExtcreditsNumericUpDown.TabIndex = 61;
			// 
			// minExtcreditsLabel
			// 
			this.minExtcreditsLabel.AutoSize = true;
			this.minExtcreditsLabel.Location = new System.Drawing.Point(9, 9);
			this.minExtcreditsLabel.Name = "minExtcreditsLabel";
			this.minExtcreditsLabel.Size = new System.Drawing.Size(113, 12);
			this.minExtcreditsLabel.TabIndex = 59;
			this.minExtcreditsLabel.Text = "开头词本次赠送积分";
			// 
			// addExtcreditsLabel
			// 
			this.addExtcreditsLabel.AutoSize = true;
			this.addExtcreditsLabel.Location = new System.Drawing.Point(8, 65);
			this.addExtcreditsLabel.Name = "addExtcreditsLabel";
			this.addExtcreditsLabel.Size = new System.Drawing.Size(77, 12);
			this.addExtcreditsLabel.TabIndex = 56;
			this.addExtcreditsLabel.Text = "回复每句赠送";
			// 
			// addExtcreditsTypeComboBox
			// 
			this.addExtcreditsTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.addExtcreditsTypeComboBox.FormattingEnabled = true;
			this.addExtcreditsTypeComboBox.Location = new System.Drawing.Point(151, 63);
			this.addExtcreditsTypeComboBox.Name = "addExtcreditsTypeComboBox";
			this.addExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
			this.addExtcreditsTypeComboBox.TabIndex = 54;
			// 
			// subExtcreditsLabel
			// 
			this.subExtcreditsLabel.AutoSize = true;
			this.subExtcreditsLabel.Location = new System.Drawing.Point(8, 36);
			this.subExtcreditsLabel.Name = "subExtcreditsLabel";
			this.subExtcreditsLabel.Size = new System.Drawing.Size(77, 12);
			this.subExtcreditsLabel.TabIndex = 57;
			this.subExtcreditsLabel.Text = "回复词本次赠送";
			// 
			// addExtcreditsNumericUpDown
			// 
			this.addExtcreditsNumericUpDown.Location = new System.Drawing.Point(93, 63);
			this.addExtcreditsNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.addExtcreditsNumericUpDown.Name = "addExtcreditsNumericUpDown";
			this.addExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
			this.addExtcreditsNumericUpDown.TabIndex = 52;
			// 
			// subExtcreditsTypeComboBox
			// 
			this.subExtcreditsTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.subExtcreditsTypeComboBox.FormattingEnabled = true;
			this.subExtcreditsTypeComboBox.Location = new System.Drawing.Point(151, 34);
			this.subExtcreditsTypeComboBox.Name = "subExtcreditsTypeComboBox";
			this.subExtcreditsTypeComboBox.Size = new System.Drawing.Size(95, 20);
			this.subExtcreditsTypeComboBox.TabIndex = 55;
			// 
			// subExtcreditsNumericUpDown
			// 
			this.subExtcreditsNumericUpDown.Location = new System.Drawing.Point(93, 34);
			this.subExtcreditsNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.subExtcreditsNumericUpDown.Name = "subExtcreditsNumericUpDown";
			this.subExtcreditsNumericUpDown.Size = new System.Drawing.Size(54, 21);
			this.subExtcreditsNumericUpDown.TabIndex = 53;
			// 
			// noteLabel
			// 
			this.noteLabel.AutoSize = true;
			this.noteLabel.Location = new System.Drawing.Point(218, 263);
			this.noteLabel.Name = "noteLabel";
			this.noteLabel.Size = new System.Drawing.Size(317, 12);
			this.noteLabel.TabIndex = 67;
			this.noteLabel.Text = "注：需要Yule_Daohang_Name模块，如果插件没有对应数据表，则自动创建";
			// 
			// timeoutNumericUpDown
			// 
			this.timeoutNumericUpDown.Location = new System.Drawing.Point(551, 33);
			this.timeoutNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.timeoutNumericUpDown.Name = "timeoutNumericUpDown";
			this.timeoutNumericUpDown.Size = new System.Drawing.Size(54, 21);
			this.timeoutNumericUpDown.TabIndex = 70;
			// 
			// timeoutLabel
			// 
			this.timeoutLabel.AutoSize = true;
			this.timeoutLabel.Location = new System.Drawing.Point(300, 37);
			this.timeoutLabel.Name = "timeoutLabel";
			this.timeoutLabel.Size = new System.Drawing.Size(245, 12);
			this.timeoutLabel.TabIndex = 71;
			this.timeoutLabel.Text = "超时自动终止游戏（多少秒后无人应答，自动终止）";
			// 
			// hintLabel
			// 
			this.hintLabel.AutoSize = true;
			this.hintLabel.Location = new System.Drawing.Point(374, 81);
			this.hintLabel.Name = "hintLabel";
			this.hintLabel.Size = new System.Drawing.Size(353, 24);
			this.hintLabel.TabIndex = 67;
			this.hintLabel.Text = "支持emoji表情（微信自带）等Unicode字符。emoji表情请你按win徽标键＋”.“\r\n符号="+
"成语# 回复=ok 或 词1，词2……词N";
			// 
			// okReplyTextBox
			// 
			this.okReplyTextBox.Location = new System.Drawing.Point(376, 115);
			this.okReplyTextBox.Multiline = true;
			this.okReplyTextBox.Name = "okReplyTextBox";
			this.okReplyTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.okReplyTextBox.Size = new System.Drawing.Size(358, 86);
			this.okReplyTextBox.TabIndex = 69;
			// 
			// repeatCheckBox
			// 
			this.repeatCheckBox.AutoSize = true;
			this.repeatCheckBox.Location = new System.Drawing.Point(612, 8);
			this.repeatCheckBox.Name = "repeatCheckBox";
			this.repeatCheckBox.Size = new System.Drawing.Size(132, 16);
			this.repeatCheckBox.TabIndex = 72;
			this.repeatCheckBox.Text = "允许重复的成语接龙";
			this.repeatCheckBox.UseVisualStyleBackColor = true;
			// 
			// SettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(745, 325);
			this.Controls.Add(this.repeatCheckBox);
			this.Controls.Add(this.timeoutNumericUpDown);
			this.Controls.Add(this.timeoutLabel);
			this.Controls.Add(this.okReplyTextBox);
			this.Controls.Add(this.beginReplyTextBox);
			this.Controls.Add(this.hintLabel);
			this.Controls.Add(this.noteLabel);
			this.Controls.Add(this.beginReplyLabel);
			this.Controls.Add(this.beginExtcreditsTypeComboBox);
			this.Controls.Add(this.beginExtcreditsNumericUpDown);
			this.Controls.Add(this.minExtcreditsTypeComboBox);
			this.Controls.Add(this.beginExtcreditsLabel);
			this.Controls.Add(this.minExtcreditsNumericUpDown);
			this.Controls.Add(this.minExtcreditsLabel);
			this.Controls.Add(this.addExtcreditsLabel);
			this.Controls.Add(this.addExtcreditsTypeComboBox);
			this.Controls.Add(this.subExtcreditsLabel);
			this.Controls.Add(this.addExtcreditsNumericUpDown);
			this.Controls.Add(this.subExtcreditsTypeComboBox);
			this.Controls.Add(this.subExtcreditsNumericUpDown);
			this.Name = "SettingsForm";
			this.Text = "成语接龙游戏配置项";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.beginExtcreditsNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minExtcreditsNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.addExtcreditsNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.subExtcreditsNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeoutNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox beginReplyTextBox;
		private System.Windows.Forms.Label beginReplyLabel;
		private System.Windows.Forms.ComboBox beginExtcreditsTypeComboBox;
		private System.Windows.Forms.NumericUpDown beginExtcreditsNumericUpDown;
		private System.Windows.Forms.ComboBox minExtcreditsTypeComboBox;
		private System.Windows.Forms.Label beginExtcreditsLabel;
		private System.Windows.Forms.NumericUpDown minExtcreditsNumericUpDown;
		private System.Windows.Forms.Label minExtcreditsLabel;
		private System.Windows.Forms.Label addExtcreditsLabel;
		private System.Windows.Forms.ComboBox addExtcreditsTypeComboBox;
		private System.Windows.Forms.Label subExtcreditsLabel;
		private System.Windows.Forms.NumericUpDown addExtcreditsNumericUpDown;
		private System.Windows.Forms.ComboBox subExtcreditsTypeComboBox;
		private System.Windows.Forms.NumericUpDown subExtcreditsNumericUpDown;
		private System.Windows.Forms.Label noteLabel;
		private System.Windows.Forms.NumericUpDown timeoutNumericUpDown;
		private System.Windows.Forms.Label timeoutLabel;
		private System.Windows.Forms.Label hintLabel;
		private System.Windows.Forms.TextBox okReplyTextBox;
		private System.Windows.Forms.CheckBox repeatCheckBox;
	}
}
