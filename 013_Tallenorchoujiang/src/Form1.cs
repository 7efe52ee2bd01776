// The draw's settings window that ShowForm opens: the host's property-grid settings form over this plugin's Config.
using Tallenor.Framework;

namespace Tallenor.choujiang
{
    public class Form1 : FormConfig
    {
        public Form1(ChoujiangPlugin plugin)
            : base(plugin.config, plugin.PluginName)
        {
        }
    }
}
