/*
 * Holds the fields of the rob settings form: the plugin and the RobConfig passed to its
 * constructor, and the WinForms controls that InitializeComponent creates and lays out.
 */
using Tallenor.Yule;
using System.ComponentModel;
using System.Windows.Forms;
using Tallenor.Framework.Utils;

namespace RobSettingsUi
{
    partial class RobConfigForm : Form
    {
        /// <summary>
        /// Read only by LoadConfig, which fills the extcredits type list from
        /// plugin.Config.ExtcreditsType.
        /// </summary>
        private readonly YulePlugin plugin;

        /// <summary>
        /// Edited in place: the FormClosing handler writes every control's value back into this
        /// object, so the caller holding it sees the changes.
        /// </summary>
        private readonly RobConfig config;

        /// <summary>
        /// Stays null, because InitializeComponent never assigns it, so Dispose skips it.
        /// </summary>
        private IContainer components = null;

        private TabControl tabControl = default(TabControl);

        private TabPage tabPageRob = default(TabPage);

        private GroupBox groupReplyRob = default(GroupBox);

        private TextBox textReplyRob = default(TextBox);

        private GroupBox groupConditions = default(GroupBox);

        private NumericUpDown numMinExtcredits = default(NumericUpDown);

        /// <summary>
        /// Its selected index, not its text, is stored as MinExtcreditsType, so the item order must
        /// match the plugin's ExtcreditsType list.
        /// </summary>
        private ComboBox comboExtcreditsType = default(ComboBox);

        private Label labelMinExtcredits = default(Label);

        private TabPage tabPageYueyu = default(TabPage);

        private GroupBox groupReplyYueyu = default(GroupBox);

        private TextBox textReplyYueyu = default(TextBox);

        private TabPage tabPageJuankuan = default(TabPage);

        private TabPage tabPageBaoshi = default(TabPage);

        private GroupBox groupReplyBaoshi = default(GroupBox);

        private TextBox textReplyBaoshi = default(TextBox);

        private TabPage tabPageJieyu = default(TabPage);

        private GroupBox groupReplyJieyu = default(GroupBox);

        private TextBox textReplyJieyu = default(TextBox);

        private GroupBox groupReplyJuankuan = default(GroupBox);

        private TextBox textReplyJuankuan = default(TextBox);

        private Label labelHint = default(Label);

        private NumericUpDown numMinTili = default(NumericUpDown);

        private Label labelMinTili = default(Label);

        private Button buttonReset = default(Button);

        private TabPage tabPageLockExpire = default(TabPage);

        private GroupBox groupLockExpireReply = default(GroupBox);

        private TextBox textLockExpireReply = default(TextBox);

        /// <summary>
        /// Shows the WorkTime list as one joined string, which Util.ToIntList parses back into
        /// integers on closing.
        /// </summary>
        private TextBox textWorkTime = default(TextBox);

        private Label labelWorkTime = default(Label);
    }
}
