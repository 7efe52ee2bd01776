// 设置窗口: the plainest form over the plugin's settings (Config): the framework's property-grid
// form, which saves the settings file when it closes.
using Tallenor.Framework;
using Tallenor.Framework.SDK;

namespace DravoLin.QQUnrecalled
{
    internal class Main : FormConfig
    {
        public Main(QQUnrecalled plugin) : base(PluginConfig.Init<Config>(""), plugin.PluginName) { }
    }
}
