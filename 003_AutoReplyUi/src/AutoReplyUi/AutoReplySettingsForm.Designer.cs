namespace AutoReplyUi
{
    partial class AutoReplySettingsForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (AutoReplySettingsForm));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxAddFriend = new System.Windows.Forms.ComboBox();
            this.comboBoxClusterNeed = new System.Windows.Forms.ComboBox();
            this.labelAddFriend = new System.Windows.Forms.Label();
            this.labelClusterInvite = new System.Windows.Forms.Label();
            this.labelClusterNeed = new System.Windows.Forms.Label();
            this.labelFriendReply = new System.Windows.Forms.Label();
            this.labelSigChangeReply = new System.Windows.Forms.Label();
            this.labelAddCluster = new System.Windows.Forms.Label();
            this.labelVibrationReply = new System.Windows.Forms.Label();
            this.labelTempChatReply = new System.Windows.Forms.Label();
            this.labelLeastMsg = new System.Windows.Forms.Label();
            this.textBoxFriendReply = new System.Windows.Forms.TextBox();
            this.labelFirstMsg = new System.Windows.Forms.Label();
            this.textBoxClusterReply = new System.Windows.Forms.TextBox();
            this.textBoxTempChatReply = new System.Windows.Forms.TextBox();
            this.textBoxFriendMsgReply = new System.Windows.Forms.TextBox();
            this.textBoxSigChangeReply = new System.Windows.Forms.TextBox();
            this.textBoxVibrationReply = new System.Windows.Forms.TextBox();
            this.textBoxLeastMsg = new System.Windows.Forms.TextBox();
            this.textBoxAddFriend = new System.Windows.Forms.TextBox();
            this.textBoxClusterInvite = new System.Windows.Forms.TextBox();
            this.textBoxClusterNeed = new System.Windows.Forms.TextBox();
            this.comboBoxClusterInvite = new System.Windows.Forms.ComboBox();
            this.labelAddFriendNote = new System.Windows.Forms.Label();
            this.labelClusterInviteNote = new System.Windows.Forms.Label();
            this.labelClusterNeedNote = new System.Windows.Forms.Label();
            this.labelTemplateHelp = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.comboBoxAddFriend.FormattingEnabled = true;
            this.comboBoxAddFriend.Items.AddRange(new object[] {
            "直接允许",
            "不能加我",
            "不允许",
            "需要验证信息"});
            this.comboBoxAddFriend.Location = new System.Drawing.Point(133, 16);
            this.comboBoxAddFriend.Name = "comboBoxAddFriend";
            this.comboBoxAddFriend.Size = new System.Drawing.Size(121, 20);
            this.comboBoxAddFriend.TabIndex = 2;
            this.toolTip.SetToolTip(this.comboBoxAddFriend, "加好友");
            this.comboBoxAddFriend.SelectedIndexChanged
                += new System.EventHandler(this.comboBoxAddFriend_SelectedIndexChanged);
            this.comboBoxAddFriend.TextUpdate += new System.EventHandler(this.comboBoxAddFriend_TextUpdate);
            this.comboBoxClusterNeed.FormattingEnabled = true;
            this.comboBoxClusterNeed.Items.AddRange(new object[] {
            "直接允许",
            "不允许",
            "需要验证信息"});
            this.comboBoxClusterNeed.Location = new System.Drawing.Point(133, 71);
            this.comboBoxClusterNeed.Name = "comboBoxNedd";
            this.comboBoxClusterNeed.Size = new System.Drawing.Size(121, 20);
            this.comboBoxClusterNeed.TabIndex = 2;
            this.toolTip.SetToolTip(this.comboBoxClusterNeed, "加好友");
            this.comboBoxClusterNeed.SelectedIndexChanged
                += new System.EventHandler(this.comboBoxClusterNeed_SelectedIndexChanged);
            this.comboBoxClusterNeed.TextUpdate += new System.EventHandler(this.comboBoxClusterNeed_TextUpdate);
            this.labelAddFriend.AutoSize = true;
            this.labelAddFriend.Location = new System.Drawing.Point(41, 19);
            this.labelAddFriend.Name = "labelAddFriend";
            this.labelAddFriend.Size = new System.Drawing.Size(89, 12);
            this.labelAddFriend.TabIndex = 0;
            this.labelAddFriend.Text = "接收好友请求：";
            this.labelClusterInvite.AutoSize = true;
            this.labelClusterInvite.Location = new System.Drawing.Point(41, 47);
            this.labelClusterInvite.Name = "labelClusterInvite";
            this.labelClusterInvite.Size = new System.Drawing.Size(89, 12);
            this.labelClusterInvite.TabIndex = 0;
            this.labelClusterInvite.Text = "接收群组邀请：";
            this.labelClusterNeed.AutoSize = true;
            this.labelClusterNeed.Location = new System.Drawing.Point(29, 79);
            this.labelClusterNeed.Name = "labelClusterNeed";
            this.labelClusterNeed.Size = new System.Drawing.Size(101, 12);
            this.labelClusterNeed.TabIndex = 0;
            this.labelClusterNeed.Text = "申请加入群组：";
            this.labelFriendReply.AutoSize = true;
            this.labelFriendReply.Location = new System.Drawing.Point(41, 103);
            this.labelFriendReply.Name = "labelFriendRaply";
            this.labelFriendReply.Size = new System.Drawing.Size(89, 12);
            this.labelFriendReply.TabIndex = 0;
            this.labelFriendReply.Text = "添加好友回复：";
            this.labelSigChangeReply.AutoSize = true;
            this.labelSigChangeReply.Location = new System.Drawing.Point(17, 160);
            this.labelSigChangeReply.Name = "labelSigChangeRaply";
            this.labelSigChangeReply.Size = new System.Drawing.Size(113, 12);
            this.labelSigChangeReply.TabIndex = 0;
            this.labelSigChangeReply.Text = "群组改签名回复：";
            this.labelAddCluster.AutoSize = true;
            this.labelAddCluster.Location = new System.Drawing.Point(390, 103);
            this.labelAddCluster.Name = "labelAddCluster";
            this.labelAddCluster.Size = new System.Drawing.Size(77, 12);
            this.labelAddCluster.TabIndex = 0;
            this.labelAddCluster.Text = "加群请求回复：";
            this.labelVibrationReply.AutoSize = true;
            this.labelVibrationReply.Location = new System.Drawing.Point(21, 214);
            this.labelVibrationReply.Name = "labelVibrationRaply";
            this.labelVibrationReply.Size = new System.Drawing.Size(113, 12);
            this.labelVibrationReply.TabIndex = 0;
            this.labelVibrationReply.Text = "群组改震动回复：";
            this.labelTempChatReply.AutoSize = true;
            this.labelTempChatReply.Location = new System.Drawing.Point(378, 163);
            this.labelTempChatReply.Name = "labelTempChatRaply";
            this.labelTempChatReply.Size = new System.Drawing.Size(89, 12);
            this.labelTempChatReply.TabIndex = 0;
            this.labelTempChatReply.Text = "临时会话回复：";
            this.labelLeastMsg.AutoSize = true;
            this.labelLeastMsg.Location = new System.Drawing.Point(21, 268);
            this.labelLeastMsg.Name = "labelLeastMsg";
            this.labelLeastMsg.Size = new System.Drawing.Size(113, 12);
            this.labelLeastMsg.TabIndex = 0;
            this.labelLeastMsg.Text = "首次对话回复：";
            this.textBoxFriendReply.Location = new System.Drawing.Point(133, 100);
            this.textBoxFriendReply.Multiline = true;
            this.textBoxFriendReply.Name = "textBoxfriendRaply";
            this.textBoxFriendReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxFriendReply.Size = new System.Drawing.Size(210, 48);
            this.textBoxFriendReply.TabIndex = 1;
            this.labelFirstMsg.AutoSize = true;
            this.labelFirstMsg.Location = new System.Drawing.Point(353, 215);
            this.labelFirstMsg.Name = "labelFirstMsg";
            this.labelFirstMsg.Size = new System.Drawing.Size(113, 12);
            this.labelFirstMsg.TabIndex = 0;
            this.labelFirstMsg.Text = "最近消息回复：";
            this.textBoxClusterReply.Location = new System.Drawing.Point(468, 100);
            this.textBoxClusterReply.Multiline = true;
            this.textBoxClusterReply.Name = "textBoxClusterRaply";
            this.textBoxClusterReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxClusterReply.Size = new System.Drawing.Size(210, 48);
            this.textBoxClusterReply.TabIndex = 1;
            this.textBoxTempChatReply.Location = new System.Drawing.Point(468, 160);
            this.textBoxTempChatReply.Multiline = true;
            this.textBoxTempChatReply.Name = "textBoxTempChatRaply";
            this.textBoxTempChatReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxTempChatReply.Size = new System.Drawing.Size(210, 48);
            this.textBoxTempChatReply.TabIndex = 1;
            this.textBoxFriendMsgReply.Location = new System.Drawing.Point(468, 212);
            this.textBoxFriendMsgReply.Multiline = true;
            this.textBoxFriendMsgReply.Name = "textBoxFriendMsgReply";
            this.textBoxFriendMsgReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxFriendMsgReply.Size = new System.Drawing.Size(210, 48);
            this.textBoxFriendMsgReply.TabIndex = 1;
            this.textBoxSigChangeReply.Location = new System.Drawing.Point(133, 157);
            this.textBoxSigChangeReply.Multiline = true;
            this.textBoxSigChangeReply.Name = "textBoxSigChangeRaply";
            this.textBoxSigChangeReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxSigChangeReply.Size = new System.Drawing.Size(210, 48);
            this.textBoxSigChangeReply.TabIndex = 1;
            this.textBoxVibrationReply.Location = new System.Drawing.Point(133, 211);
            this.textBoxVibrationReply.Multiline = true;
            this.textBoxVibrationReply.Name = "textBoxVibrationRaply";
            this.textBoxVibrationReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxVibrationReply.Size = new System.Drawing.Size(210, 48);
            this.textBoxVibrationReply.TabIndex = 1;
            this.textBoxLeastMsg.Location = new System.Drawing.Point(133, 265);
            this.textBoxLeastMsg.Multiline = true;
            this.textBoxLeastMsg.Name = "textBoxLeastMsg";
            this.textBoxLeastMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLeastMsg.Size = new System.Drawing.Size(210, 48);
            this.textBoxLeastMsg.TabIndex = 1;
            this.textBoxAddFriend.Location = new System.Drawing.Point(343, 15);
            this.textBoxAddFriend.Name = "textBoxAddFriend";
            this.textBoxAddFriend.Size = new System.Drawing.Size(132, 21);
            this.textBoxAddFriend.TabIndex = 1;
            this.textBoxClusterInvite.Location = new System.Drawing.Point(343, 42);
            this.textBoxClusterInvite.Name = "textBoxClusterInvite";
            this.textBoxClusterInvite.Size = new System.Drawing.Size(132, 21);
            this.textBoxClusterInvite.TabIndex = 1;
            this.textBoxClusterNeed.Location = new System.Drawing.Point(343, 69);
            this.textBoxClusterNeed.Name = "textBoxClusterNeed";
            this.textBoxClusterNeed.Size = new System.Drawing.Size(132, 21);
            this.textBoxClusterNeed.TabIndex = 1;
            this.comboBoxClusterInvite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClusterInvite.FormattingEnabled = true;
            this.comboBoxClusterInvite.Items.AddRange(new object[] {
            "不允许",
            "需要验证信息",
            "直接允许"});
            this.comboBoxClusterInvite.Location = new System.Drawing.Point(133, 42);
            this.comboBoxClusterInvite.Name = "comboBoxClusterInvite";
            this.comboBoxClusterInvite.Size = new System.Drawing.Size(121, 20);
            this.comboBoxClusterInvite.TabIndex = 2;
            this.comboBoxClusterInvite.SelectedIndexChanged
                += new System.EventHandler(this.comboBoxClusterInvite_SelectedIndexChanged);
            this.labelAddFriendNote.AutoSize = true;
            this.labelAddFriendNote.Location = new System.Drawing.Point(272, 18);
            this.labelAddFriendNote.Name = "labelAddFriendNote";
            this.labelAddFriendNote.Size = new System.Drawing.Size(65, 12);
            this.labelAddFriendNote.TabIndex = 3;
            this.labelAddFriendNote.Text = "验证信息：";
            this.labelClusterInviteNote.AutoSize = true;
            this.labelClusterInviteNote.Location = new System.Drawing.Point(272, 47);
            this.labelClusterInviteNote.Name = "labelClusterInviteNote";
            this.labelClusterInviteNote.Size = new System.Drawing.Size(65, 12);
            this.labelClusterInviteNote.TabIndex = 3;
            this.labelClusterInviteNote.Text = "验证信息：";
            this.labelClusterNeedNote.AutoSize = true;
            this.labelClusterNeedNote.Location = new System.Drawing.Point(272, 74);
            this.labelClusterNeedNote.Name = "labelClusterNeedNote";
            this.labelClusterNeedNote.Size = new System.Drawing.Size(65, 12);
            this.labelClusterNeedNote.TabIndex = 3;
            this.labelClusterNeedNote.Text = "验证信息：";
            this.labelTemplateHelp.AutoSize = true;
            this.labelTemplateHelp.ForeColor = System.Drawing.Color.Red;
            this.labelTemplateHelp.Location = new System.Drawing.Point(12, 338);
            this.labelTemplateHelp.Name = "labelTemplateHelp";
            this.labelTemplateHelp.Size = new System.Drawing.Size(629, 24);
            this.labelTemplateHelp.TabIndex = 0;
            this.labelTemplateHelp.Text =
                "模板说明：可用参数 {Time} = 信息发送时间，{Nickname} = 发送者昵称，{ID} = 发送者的QQ，";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(699, 390);
            this.Controls.Add(this.labelClusterNeedNote);
            this.Controls.Add(this.labelAddFriend);
            this.Controls.Add(this.labelClusterInviteNote);
            this.Controls.Add(this.labelClusterInvite);
            this.Controls.Add(this.labelAddFriendNote);
            this.Controls.Add(this.labelClusterNeed);
            this.Controls.Add(this.comboBoxClusterNeed);
            this.Controls.Add(this.labelFriendReply);
            this.Controls.Add(this.comboBoxClusterInvite);
            this.Controls.Add(this.labelSigChangeReply);
            this.Controls.Add(this.comboBoxAddFriend);
            this.Controls.Add(this.labelAddCluster);
            this.Controls.Add(this.textBoxClusterNeed);
            this.Controls.Add(this.labelVibrationReply);
            this.Controls.Add(this.textBoxClusterInvite);
            this.Controls.Add(this.labelTempChatReply);
            this.Controls.Add(this.textBoxAddFriend);
            this.Controls.Add(this.labelTemplateHelp);
            this.Controls.Add(this.labelLeastMsg);
            this.Controls.Add(this.textBoxLeastMsg);
            this.Controls.Add(this.textBoxFriendReply);
            this.Controls.Add(this.textBoxVibrationReply);
            this.Controls.Add(this.labelFirstMsg);
            this.Controls.Add(this.textBoxSigChangeReply);
            this.Controls.Add(this.textBoxClusterReply);
            this.Controls.Add(this.textBoxFriendMsgReply);
            this.Controls.Add(this.textBoxTempChatReply);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formListenConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "账号设置";
            this.FormClosing
                += new System.Windows.Forms.FormClosingEventHandler(this.FormListenConfig_FormClosing);
            this.Load += new System.EventHandler(this.AutoReplySettingsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label labelAddFriend;
        private System.Windows.Forms.Label labelClusterInvite;
        private System.Windows.Forms.Label labelClusterNeed;
        private System.Windows.Forms.Label labelFriendReply;
        private System.Windows.Forms.Label labelSigChangeReply;
        private System.Windows.Forms.Label labelAddCluster;
        private System.Windows.Forms.Label labelVibrationReply;
        private System.Windows.Forms.Label labelTempChatReply;
        private System.Windows.Forms.Label labelLeastMsg;
        private System.Windows.Forms.TextBox textBoxFriendReply;
        private System.Windows.Forms.Label labelFirstMsg;
        private System.Windows.Forms.TextBox textBoxClusterReply;
        private System.Windows.Forms.TextBox textBoxTempChatReply;
        private System.Windows.Forms.TextBox textBoxFriendMsgReply;
        private System.Windows.Forms.TextBox textBoxSigChangeReply;
        private System.Windows.Forms.TextBox textBoxVibrationReply;
        private System.Windows.Forms.TextBox textBoxLeastMsg;
        private System.Windows.Forms.TextBox textBoxAddFriend;
        private System.Windows.Forms.TextBox textBoxClusterInvite;
        private System.Windows.Forms.TextBox textBoxClusterNeed;
        private System.Windows.Forms.ComboBox comboBoxAddFriend;
        private System.Windows.Forms.ComboBox comboBoxClusterInvite;
        private System.Windows.Forms.ComboBox comboBoxClusterNeed;
        private System.Windows.Forms.Label labelAddFriendNote;
        private System.Windows.Forms.Label labelClusterInviteNote;
        private System.Windows.Forms.Label labelClusterNeedNote;
        private System.Windows.Forms.Label labelTemplateHelp;
    }
}
