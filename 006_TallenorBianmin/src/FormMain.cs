/*
 * Binds a plugin's settings to this form. Load copies the fee, the credit type, the reply template
 * and the function list into the controls. Each finished grid cell edit writes its row back to the
 * matching function and saves at once. The save button writes only the three basic fields. The
 * form must be built with the plugin constructor, because config is null otherwise.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Tallenor.Bianmin
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// 插件
        /// </summary>
        private BianminPlugin bianminPlugin;
        private BianminConfig config;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FormMain(BianminPlugin plugin) : this()
        {
            bianminPlugin = plugin;
            // The form reads and writes settings on this object; the combo box items come from
            // the host settings (the Plugin base's Config) instead. Save persists this object.
            config = plugin.Config;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void FormMain_Load(object c, EventArgs e)
        {
            numericUpDownFee.Value = config.FeeExtcredits;
            comboBoxNCType.Items.AddRange(((Tallenor.Framework.SDK.Plugin)bianminPlugin).Config.ExtcreditsType.ToArray());
            // The saved index is applied only while it is below the item count. With 3 items, an
            // index of 3 leaves nothing selected, while -1 clears the selection.
            if (comboBoxNCType.Items.Count > config.FeeExtcreditsType)
            {
                comboBoxNCType.SelectedIndex = config.FeeExtcreditsType;
            }
            textBoxReply.Text = config.Reply;
            config.functions.ForEach(AddFunctionRow);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void dataGridViewNC_CellEndEdit(object c, DataGridViewCellEventArgs e)
        {
            // Rows are matched to functions by the name in column 1, so when names are duplicated
            // only the first function is updated.
            var name = Convert.ToString(dataGridViewNC.Rows[e.RowIndex].Cells[1].Value);
            var row = dataGridViewNC.Rows[e.RowIndex];
            var item = config.functions.FirstOrDefault(t => t.Name == name);
            if (item == null)
            {
                return;
            }
            item.Status = (bool)row.Cells[0].Value;
            item.Command = (string)row.Cells[3].Value;
            item.data = (string)row.Cells[4].Value;
            config.SaveFun();
            config.Save();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void AddFunctionRow(BaseConfig c)
        {
            // This cell order fixes the indices that are read back on edit: 0 status, 1 name, 3
            // command, 4 data.
            dataGridViewNC.Rows.Add(new object[] { c.Status, c.Name, c.Description, c.Command, c.data });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void buttonSave_Click(object c, EventArgs e)
        {
            config.FeeExtcredits = (int)numericUpDownFee.Value;
            // SelectedIndex is -1 when nothing is chosen, and Load later passes that -1 back to
            // the combo box.
            config.FeeExtcreditsType = comboBoxNCType.SelectedIndex;
            config.Reply = textBoxReply.Text;
            config.Save();
        }
    }
}
