// The settings dialogs ConfigListForm opens that the first commit does not hold: each is the plainest form over its
// settings, a PropertyGrid that edits the config in place (ConfigListForm saves it when the dialog closes).
// Form看图 lists what the random-file service serves: the keygifs folders (FileIndex keys) and their file counts.
using System.Linq;
using System.Windows.Forms;
using Tallenor.Framework.Utils;
using Tallenor.Yule;

namespace PluginLauncher
{
    internal class ConfigGridForm : Form
    {
        internal readonly PropertyGrid Grid = new PropertyGrid { Dock = DockStyle.Fill };

        internal ConfigGridForm(string title, object config)
        {
            Text = title;
            ClientSize = new System.Drawing.Size(600, 480);
            StartPosition = FormStartPosition.CenterParent;
            Grid.SelectedObject = config;
            Controls.Add(Grid);
        }
    }
}

namespace CreditPluginUi
{
    internal class SettingsForm : PluginLauncher.ConfigGridForm
    {
        public SettingsForm(YulePlugin plugin, XiaohuaConfig config) : base(config.Name, config) { }
    }
}

namespace YizhandaodiSettingsUi
{
    internal class YizhandaodiDialog : PluginLauncher.ConfigGridForm
    {
        public YizhandaodiDialog(YulePlugin plugin, YizhandaodiConfig config) : base(config.Name, config) { }
    }
}

namespace BullsCowsSettingsUi
{
    internal class SettingsForm : PluginLauncher.ConfigGridForm
    {
        public SettingsForm(YulePlugin plugin, BullsCowsConfig config) : base(config.Name, config) { }
    }
}

namespace Tallenor.Yule
{
    internal class Form红包 : PluginLauncher.ConfigGridForm
    {
        public Form红包(YulePlugin plugin, RedConfig config) : base(config.Name, config) { }
    }

    internal class Form看图 : Form
    {
        internal readonly ListBox List = new ListBox { Dock = DockStyle.Fill };

        public Form看图(YulePlugin plugin)
        {
            Text = "keygifs";
            StartPosition = FormStartPosition.CenterParent;
            List.Items.AddRange(new FileIndex(Util.MapPath("keygifs", true)).Index.Select(x => (object)(x.Key + " (" + x.Value.Count + ")")).ToArray());
            Controls.Add(List);
        }
    }
}
