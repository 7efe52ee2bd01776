/*
 * Edits one cluster's ClusterConfig in a PropertyGrid. On load it sets a title, then fills the
 * config's text properties from its list properties so the grid shows and edits the text forms. On
 * closing, those texts are parsed back into the lists and the whole plugin config is saved.
 * Closing reads the text properties, so it depends on Load having filled them first.
 */
namespace Tallenor.Chat
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    public partial class FormConfig : Form
    {
        private ClusterConfig clusterConfig;

        private ChatPlugin chatPlugin;

        public FormConfig()
        {
            this.InitializeComponent();
        }

        public FormConfig(ClusterConfig config, ChatPlugin plugin)
            : this()
        {
            this.clusterConfig = config;
            // Assigned through the plugin property, which stores into chatPlugin.
            this.plugin = plugin;
        }

        public ChatPlugin plugin
        {
            get
            {
                return this.chatPlugin;
            }

            set
            {
                this.chatPlugin = value;
            }
        }

        private void FormConfig_Load(object sender, EventArgs e)
        {
            string[] titles = new string[] { 
                ResourceStrings.StringTable.GetString(1846), ResourceStrings.StringTable.GetString(1858), ResourceStrings.StringTable.GetString(1870), ResourceStrings.StringTable.GetString(1720), ResourceStrings.StringTable.GetString(1738)
             };
            // The ID picks a fixed title only when it is below the array length. For example, ID 3
            // gives titles[3], while ID 7 keeps the default title; this check also keeps the int
            // cast in range.
            if (this.clusterConfig.ExternalId < titles.Length)
            {
                this.Text = titles[(int) this.clusterConfig.ExternalId];
            }

            // FirstOrDefault yields null when no user cluster has this ID. In that case the title
            // from the step above stays.
            Tallenor.Framework.Entities.Cluster cluster = this.plugin.User.Clusters.FirstOrDefault<Tallenor.Framework.Entities.Cluster>(new Func<Tallenor.Framework.Entities.Cluster, bool>(this.IsMatchingCluster));
            if (cluster != null)
            {
                this.Text = cluster.Name;
            }

            // Joins with the same separator string that FormClosing splits on, so the two steps
            // stay consistent.
            this.clusterConfig.ChatDatabaseText = string.Join(ResourceStrings.StringTable.GetString(1882), this.clusterConfig.ChatDatabase);
            this.clusterConfig.TextText = this.plugin.FormatRules(this.clusterConfig.Text);
            this.clusterConfig.RegexText = this.plugin.FormatRules(this.clusterConfig.Regex);
            this.clusterConfig.ReplaceText = this.plugin.FormatRules(this.clusterConfig.Replace);
            this.propertyGrid.SelectedObject = this.clusterConfig;
        }

        private void FormConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Splits on each character of the separator, and RemoveEmptyEntries drops empty
            // pieces, so blank text gives an empty array.
            this.clusterConfig.ChatDatabase = this.clusterConfig.ChatDatabaseText.Split(ResourceStrings.StringTable.GetString(1882).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            this.clusterConfig.Regex = this.plugin.ParseRules(this.clusterConfig.RegexText);
            this.clusterConfig.Replace = this.plugin.ParseRules(this.clusterConfig.ReplaceText);
            this.clusterConfig.Text = this.plugin.ParseRules(this.clusterConfig.TextText);
            // Saves on every close, whatever the close reason, because the handler neither checks
            // nor cancels it.
            this.plugin.config.Save();
        }

        private bool IsMatchingCluster(Tallenor.Framework.Entities.Cluster cluster)
        {
            return cluster.ExternalId == this.clusterConfig.ExternalId;
        }
    }
}
