/*
 * Binds the idiom-chain game settings to the form's controls. On Load, each config value is copied
 * into a numeric box, combo box, text box or check box. On FormClosing, each value is read back
 * into the same config object. The form holds the caller's config reference, so edits land in that
 * object when the form closes. Both handlers dereference plugin and config, so the form needs the
 * two-argument constructor.
 */
using System;
using Tallenor.Yule;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ExtcreditsPlugin
{
	internal partial class SettingsForm : Form
	{
		private YulePlugin plugin;
		private ChengyujielongConfig config;

        /// <summary>
        /// 构造函数
        /// Constructor
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime. CompilerServices.MethodImplOptions.NoInlining)]
		public SettingsForm()
		{
			InitializeComponent();
		}

        /// <summary>
        /// 构造函数
        /// Constructor
        /// </summary>
        /// <param name="plugin">插件主体(YulePlugin instance)</param>
        /// <param name="config">插件配置(ChengyujielongConfig instance)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime. CompilerServices.MethodImplOptions.NoInlining)]
		public SettingsForm(YulePlugin plugin, ChengyujielongConfig config)
			: this()
		{
			this.plugin = plugin;
			this.config = config;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime. CompilerServices.MethodImplOptions.NoInlining)]
		private void SettingsForm_Load(object sender, EventArgs e)
		{
			// Each numeric box allows 0 to 100000, so a config value outside that range makes this
			// Value assignment throw ArgumentOutOfRangeException.
			beginExtcreditsNumericUpDown.Value = config.BeginExtcredits;
			// All four combo boxes list the same credit types from the plugin, so a stored type is
			// an index into that shared list.
			beginExtcreditsTypeComboBox.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
			// The stored index is applied only when the list is long enough. For example, with 3
			// credit types and a stored index of 5, nothing is selected and SelectedIndex stays
			// -1.
			if (beginExtcreditsTypeComboBox.Items.Count > config.BeginExtcreditsType)
			{
				beginExtcreditsTypeComboBox.SelectedIndex = config.BeginExtcreditsType;
			}
			addExtcreditsNumericUpDown.Value = config.AddExtcredits;
			addExtcreditsTypeComboBox.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
			if (addExtcreditsTypeComboBox.Items.Count > config.AddExtcreditsType)
			{
				addExtcreditsTypeComboBox.SelectedIndex = config.AddExtcreditsType;
			}
			subExtcreditsNumericUpDown.Value = config.SubExtcredits;
			subExtcreditsTypeComboBox.Items.AddRange(plugin.Config.ExtcreditsType.ToArray());
			if (subExtcreditsTypeComboBox.Items.Count > config.SubExtcreditsType)
			{
				subExtcreditsTypeComboBox.SelectedIndex = config.SubExtcreditsType;
			}
			beginReplyTextBox.Text = config.BeginReply;
			okReplyTextBox.Text = config.OKReply;
			minExtcreditsNumericUpDown.Value = config.MinExtcredits;
			minExtcreditsTypeComboBox
				.Items.AddRange(plugin.Config.ExtcreditsType
					.ToArray());
			if (minExtcreditsTypeComboBox.Items.Count > config.MinExtcreditsType)
			{
				minExtcreditsTypeComboBox.SelectedIndex = config.MinExtcreditsType;
			}
			repeatCheckBox.Checked = config.Repeat;
			timeoutNumericUpDown.Value = config.Timeout;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime. CompilerServices.MethodImplOptions.NoInlining)]
		private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// This runs on every close, whatever e.CloseReason is, so closing the form always
			// commits the control values. An unselected combo box writes -1 back as its type.
			config.BeginExtcredits = (int)beginExtcreditsNumericUpDown.Value;
			config.BeginExtcreditsType = beginExtcreditsTypeComboBox.SelectedIndex;
			config.AddExtcredits = (int)addExtcreditsNumericUpDown.Value;
			config.AddExtcreditsType = addExtcreditsTypeComboBox.SelectedIndex;
			config.SubExtcredits = (int)subExtcreditsNumericUpDown.Value;
			config.SubExtcreditsType = subExtcreditsTypeComboBox.SelectedIndex;
			config.BeginReply = beginReplyTextBox.Text;
			config.OKReply = okReplyTextBox.Text;
			config.MinExtcredits = (int)minExtcreditsNumericUpDown.Value;
			config.MinExtcreditsType = minExtcreditsTypeComboBox.SelectedIndex;
			config.Repeat = repeatCheckBox.Checked;
			config.Timeout = (int)timeoutNumericUpDown.Value;
		}
	}
}
