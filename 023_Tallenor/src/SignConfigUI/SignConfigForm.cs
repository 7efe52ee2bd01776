/*
 * Edits the sign settings held in a ClusterConfig. The two-argument constructor keeps the plugin,
 * the cluster config and its ConfigObj. Load copies each ConfigObj field into the controls, and
 * FormClosing copies them back and saves the cluster config through ClusterRepository. Both
 * credit-type combo boxes are filled from the plugin's ExtcreditsType list, so the stored Type and
 * RndType are indices into that list. The calculate button only shows a preview and changes no
 * setting.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClusterStorage;
using Tallenor.Framework.Utils;
using Tallenor.Sign;

namespace SignConfigUI {
    internal partial class SignConfigForm : Form {
        private ClusterConfig clusterConfig;
        private SignPlugin plugin;
        private ConfigObj config;

        public SignPlugin GetPlugin() {
            return plugin;
        }

        public void SetPlugin(SignPlugin value) {
            plugin = value;
        }

        public ConfigObj GetConfig() {
            return config;
        }

        public void SetConfig(ConfigObj value) {
            config = value;
        }

        public SignConfigForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Load reads the config and FormClosing saves clusterConfig, so the form must be built
        /// with this constructor, or given a config with SetConfig, before it is shown.
        /// </summary>
        public SignConfigForm(SignPlugin plugin, ClusterConfig clusterConfig) : this() {
            SetPlugin(plugin);
            this.clusterConfig = clusterConfig;
            SetConfig(clusterConfig.ConfigObj);
        }

        private void SignConfigForm_Load(object sender, EventArgs e) {
            ConfigObj settings = GetConfig();
            chkFirstSign.Checked = settings.FirstSign;
            txtCmd.Text = settings.Cmd;
            txtDays.Text = string.Join(Environment.NewLine, settings.Days);
            txtLevels.Text = string.Join(Environment.NewLine, settings.Levels);
            txtHellos.Text = string.Join(Environment.NewLine, settings.Hellos);
            // Assigning a Value outside a NumericUpDown's Minimum (0) to Maximum range throws
            // ArgumentOutOfRangeException, so stored values must fit. numAdd keeps the default
            // maximum of 100, and numRandom allows up to 1000.
            numMin.Value = settings.Min;
            numMax.Value = settings.Max;
            numAdd.Value = settings.Add;
            numBegin.Value = settings.Begin;
            numBeginExtCredits.Value = settings.BeginExtCredits;
            numRepeatMin.Value = settings.RepeatMin;
            numRepeatMax.Value = settings.RepeatMax;
            txtSignTime.Text = string.Join(",", settings.SignTime);
            numTop.Value = settings.Top;

            cboType.Items.AddRange(GetPlugin().Config.ExtcreditsType.ToArray());
            // A stored index past the end of the list leaves nothing selected, and closing the
            // form then saves 0 in its place.
            if (cboType.Items.Count > settings.Type) {
                cboType.SelectedIndex = settings.Type;
            }

            numRandom.Value = settings.Random;
            cboRndType.Items.AddRange(GetPlugin().Config.ExtcreditsType.ToArray());
            if (cboRndType.Items.Count > settings.RndType) {
                cboRndType.SelectedIndex = settings.RndType;
            }
            numRndMin.Value = settings.RndMin;
            numRndMax.Value = settings.RndMax;
        }

        private void btnCalc_Click(object sender, EventArgs e) {
            StringBuilder text = new StringBuilder();
            // Add is read as a percent of growth per sign count. With Add 10 the rate is 1.1, and
            // the lines read 1: 1, 2: 1.1, 3: 1.21, up to 30: 1.1^29.
            double rate = 1d + (double)numAdd.Value / 100d;
            for (int i = 0; i < 30; i++) {
                text.AppendFormat("{0}: {1}\r\n", i + 1, Math.Pow(rate, i));
            }
            MessageBox.Show(text.ToString());
        }

        private void SignConfigForm_FormClosing(object sender, FormClosingEventArgs e) {
            ConfigObj settings = GetConfig();
            // Splitting on both CR and LF with RemoveEmptyEntries gives one entry per line and
            // drops blank lines.
            char[] lineSeparators = Environment.NewLine.ToCharArray();
            settings.FirstSign = chkFirstSign.Checked;
            settings.Cmd = txtCmd.Text.Trim();
            settings.Days = Util.ToIntList(txtDays.Text);
            settings.Levels = txtLevels.Text.Trim().Split(lineSeparators, StringSplitOptions.RemoveEmptyEntries).ToList();
            settings.Hellos = txtHellos.Text.Trim().Split(lineSeparators, StringSplitOptions.RemoveEmptyEntries).ToList();
            // SelectedIndex is -1 when nothing is selected; the first credit type is saved then.
            settings.Type = Math.Max(0, cboType.SelectedIndex);
            settings.Min = (int)numMin.Value;
            settings.Max = (int)numMax.Value;
            settings.Add = (int)numAdd.Value;
            settings.Begin = (int)numBegin.Value;
            settings.BeginExtCredits = (int)numBeginExtCredits.Value;
            settings.RepeatMin = (int)numRepeatMin.Value;
            settings.RepeatMax = (int)numRepeatMax.Value;
            settings.SignTime = Util.ToIntList(txtSignTime.Text);
            settings.Top = (int)numTop.Value;
            settings.Random = (int)numRandom.Value;
            settings.RndType = Math.Max(0, cboRndType.SelectedIndex);
            settings.RndMin = (int)numRndMin.Value;
            settings.RndMax = (int)numRndMax.Value;
            // This runs on every close and has no cancel path, so closing the form always saves
            // the edited values.
            ClusterRepository.SaveClusterConfig(clusterConfig);
        }
    }
}
