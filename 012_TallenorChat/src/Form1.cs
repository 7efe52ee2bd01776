/*
 * Lists clusters and opens a settings dialog for the one the user double-clicks. On load the list
 * gets five fixed rows from the string table, then one row per cluster of the plugin's user
 * (external ID, name, member count). A double-click parses the first column of the selected row as
 * the cluster ID and shows FormConfig modally with that cluster's config.
 */
namespace Tallenor.Chat
{
    using System;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        private ChatPlugin chatPlugin;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load and double-click both read chatPlugin, so the form needs this constructor rather
        /// than the parameterless one.
        /// </summary>
        public Form1(ChatPlugin plugin)
            : this()
        {
            this.chatPlugin = plugin;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.listViewClusters.Items.Add(new ListViewItem(new string[] {ResourceStrings.StringTable.GetString(1668), ResourceStrings.StringTable.GetString(1674), ResourceStrings.StringTable.GetString(1668)}));
            this.listViewClusters.Items.Add(new ListViewItem(new string[] {ResourceStrings.StringTable.GetString(1686), ResourceStrings.StringTable.GetString(1692), ResourceStrings.StringTable.GetString(1668)}));
            this.listViewClusters.Items.Add(new ListViewItem(new string[] {ResourceStrings.StringTable.GetString(1700), ResourceStrings.StringTable.GetString(1706), ResourceStrings.StringTable.GetString(1668)}));
            this.listViewClusters.Items.Add(new ListViewItem(new string[] {ResourceStrings.StringTable.GetString(1714), ResourceStrings.StringTable.GetString(1720), ResourceStrings.StringTable.GetString(1668)}));
            this.listViewClusters.Items.Add(new ListViewItem(new string[] {ResourceStrings.StringTable.GetString(1732), ResourceStrings.StringTable.GetString(1738), ResourceStrings.StringTable.GetString(1668)}));
            // Appended after the fixed rows, so user clusters follow them in the list.
            this.chatPlugin.User.Clusters.ForEach(new Action<Tallenor.Framework.Entities.Cluster>(this.AddClusterItem));
        }

        private void listViewClusters_DoubleClick(object sender, EventArgs e)
        {
            if (this.listViewClusters.SelectedItems.Count > 0)
            {
                // uint.Parse throws FormatException if the first column is not an unsigned
                // integer.
                uint clusterId = uint.Parse(this.listViewClusters.SelectedItems[0].SubItems[0].Text);
                // The using block disposes the dialog once ShowDialog returns, because a modal
                // form is not disposed on close.
                using (FormConfig formConfig = new FormConfig(this.chatPlugin.config.GetClusterConfig(clusterId), this.chatPlugin))
                {
                    formConfig.ShowDialog();
                }
            }
        }
    }
}
