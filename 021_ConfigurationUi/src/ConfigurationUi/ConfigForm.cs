using System;
using System.Windows.Forms;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Brivetor;

namespace ConfigurationUi
{
    internal partial class ConfigForm : Form
    {
        BrivetorPlugin _plugin;

        BrivetorConfig config;

        public ConfigForm(BrivetorPlugin plugin)
        {
            _plugin = plugin;
            // Holds the plugin's own config instance, so the edits below change it directly.
            config = plugin.config;
            InitializeComponent();
        }

        private void ConfigForm_Load(object sender, EventArgs e)
        {
            cb_allMessage.Checked = config.AllMessage;
            cb_joinCluster.Checked = config.JoinCluster;
            cb_exitCluster.Checked = config.ExitCluster;
            cb_key.Checked = config.Key;
            textBox1.Text = config.Pattern;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Checkbox values reach the config only on Save; closing the dialog any other way
            // leaves it unchanged.
            config.AllMessage = cb_allMessage.Checked;
            config.JoinCluster = cb_joinCluster.Checked;
            config.ExitCluster = cb_exitCluster.Checked;
            config.Key = cb_key.Checked;
            config.Pattern = textBox1.Text;
            config.Save();

            this.Close();
        }
    }
}
