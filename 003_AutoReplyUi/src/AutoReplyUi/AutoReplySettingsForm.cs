/*
 * Edits the auto-reply settings held in a RobotConfig passed to the constructor. On load, each
 * configured value is copied into a matching combo box or text box. While the form is open, the
 * three policy combo boxes switch their note text boxes between editable and read-only. On
 * closing, every control's text is written back into the same config, which is then saved.
 */
using System;
using System.Windows.Forms;
using Tallenor.Robot;

namespace AutoReplyUi {
    internal partial class AutoReplySettingsForm : Form {
        private readonly RobotConfig config;

        public AutoReplySettingsForm(RobotConfig config) {
            this.config = config;
            InitializeComponent();
        }

        /// <summary>
        /// Setting the combo boxes' Text here can select a matching list item and so run the
        /// read-only handlers, which makes the note boxes match the loaded policy.
        /// </summary>
        private void AutoReplySettingsForm_Load(object sender, EventArgs e) {
            comboBoxAddFriend.Text = config.AddFriend;
            comboBoxClusterInvite.Text = config.ClusterInvite;
            comboBoxClusterNeed.Text = config.ClusterNeedAuth;
            textBoxAddFriend.Text = config.AddFriendNote;
            textBoxClusterInvite.Text = config.ClusterInviteNote;
            textBoxClusterNeed.Text = config.ClusterNeedAuthNote;
            textBoxFriendReply.Text = config.AddFriendReply;
            textBoxSigChangeReply.Text = config.SigChangeReply;
            textBoxVibrationReply.Text = config.VibrationReply;
            textBoxClusterReply.Text = config.AddCluster;
            textBoxTempChatReply.Text = config.TempReply;
            textBoxFriendMsgReply.Text = config.FriendMessage;
            textBoxLeastMsg.Text = config.FirstMessage;
        }

        /// <summary>
        /// TextUpdate covers text the user types, and SelectedIndexChanged covers picks from the
        /// list, so both routes update the note box.
        /// </summary>
        private void comboBoxAddFriend_TextUpdate(object sender, EventArgs e) {
            UpdateAddFriendNoteState();
        }

        private void comboBoxAddFriend_SelectedIndexChanged(object sender, EventArgs e) {
            UpdateAddFriendNoteState();
        }

        /// <summary>
        /// Matching is by exact string, so "需要验证信息", empty text or any typed value that is not one
        /// of these three options leaves the note editable.
        /// </summary>
        private void UpdateAddFriendNoteState() {
            if (comboBoxAddFriend.Text == "直接允许" || comboBoxAddFriend.Text == "不能加我" || comboBoxAddFriend.Text == "不允许") {
                textBoxAddFriend.ReadOnly = true;
                return;
            }
            textBoxAddFriend.ReadOnly = false;
        }

        private void comboBoxClusterNeed_TextUpdate(object sender, EventArgs e) {
            UpdateClusterNeedNoteState();
        }

        private void comboBoxClusterNeed_SelectedIndexChanged(object sender, EventArgs e) {
            UpdateClusterNeedNoteState();
        }

        private void UpdateClusterNeedNoteState() {
            if (comboBoxClusterNeed.Text == "直接允许" || comboBoxClusterNeed.Text == "不允许") {
                textBoxClusterNeed.ReadOnly = true;
                return;
            }
            textBoxClusterNeed.ReadOnly = false;
        }

        /// <summary>
        /// This combo box is a DropDownList, so the user cannot type into it. The rule is the
        /// reverse of the other two: only "需要验证信息" makes the note editable.
        /// </summary>
        private void comboBoxClusterInvite_SelectedIndexChanged(object sender, EventArgs e) {
            if (comboBoxClusterInvite.Text == "需要验证信息") {
                textBoxClusterInvite.ReadOnly = false;
                return;
            }
            textBoxClusterInvite.ReadOnly = true;
        }

        /// <summary>
        /// This runs on every close, however the form is dismissed. Notes in read-only boxes are
        /// still copied back with whatever text they hold.
        /// </summary>
        private void FormListenConfig_FormClosing(object sender, FormClosingEventArgs e) {
            config.AddFriend = comboBoxAddFriend.Text;
            config.AddFriendNote = textBoxAddFriend.Text;
            config.ClusterInvite = comboBoxClusterInvite.Text;
            config.ClusterInviteNote = textBoxClusterInvite.Text;
            config.ClusterNeedAuth = comboBoxClusterNeed.Text;
            config.ClusterNeedAuthNote = textBoxClusterNeed.Text;
            config.VibrationReply = textBoxVibrationReply.Text;
            config.SigChangeReply = textBoxSigChangeReply.Text;
            config.AddFriendReply = textBoxFriendReply.Text;
            config.AddCluster = textBoxClusterReply.Text;
            config.TempReply = textBoxTempChatReply.Text;
            config.FriendMessage = textBoxFriendMsgReply.Text;
            config.FirstMessage = textBoxLeastMsg.Text;

            // Saves only after all thirteen fields have been copied back, so the saved state holds
            // the whole edit.
            config.Save();
        }
    }
}
