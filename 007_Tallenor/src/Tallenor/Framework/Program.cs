/*
 * The program's start: it loads the host settings, creates the client of the account given on the
 * command line (Tallenor.exe <QQ> <password> [server host:port, else the setting Server]), makes a
 * plugin from every library in the Plugins folder (managed assemblies through PluginUtil, native ones
 * through DLLPlugin), hands each the client, installs and starts it, signs in and opens the main window.
 * A plugin whose Install or Start throws or gives false is listed as stopped; its error goes to the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;

namespace Tallenor.Framework
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var config = TallenorConfig.Me;
            if (args.Length > 2)
            {
                config.Server = args[2];
            }
            var client = new QQClient(args.Length > 0 ? uint.Parse(args[0]) : 0, args.Length > 1 ? args[1] : "");
            // what the plugins log while they start, shown in the main window's log
            var log = new List<string>();
            EventHandler<string> early = (s, text) => log.Add(text);
            Plugin.Log += early;
            var stopped = new HashSet<Plugin>();
            var plugins = LoadPlugins(client, null, stopped);
            Plugin.Log -= early;
            Application.EnableVisualStyles();
            if (!client.Login())
            {
                MessageBox.Show("QQ " + client.User.QQ + ": 登录失败 (" + client.User.LoginStatus + ")");
            }
            Application.Run(new FormMain(client, plugins, stopped, log));
        }

        /// <summary>
        /// 载入插件文件夹里的插件（files: 只载入这些文件；null: 所有），交给客户端并启动；没有启动的放进stopped
        /// </summary>
        public static List<Plugin> LoadPlugins(QQClient client, string[] files = null, ISet<Plugin> stopped = null)
        {
            // A plugin's own libraries lie beside it in the Plugins folder.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var file = Path.Combine(Plugin.PluginPath, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            var plugins = new List<Plugin>();
            foreach (var file in files?.Select(f => Path.Combine(Plugin.PluginPath, f)) ?? Directory.GetFiles(Plugin.PluginPath, "*.dll"))
            {
                Plugin plugin;
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    plugin = PluginUtil.CreatePluginInstance(Assembly.Load(name));
                    if (plugin == null)
                    {
                        continue;
                    }
                    plugin.FileName = Path.GetFileName(file);
                    plugin.InitQQClient(client);
                }
                catch (BadImageFormatException)
                {
                    // not a managed assembly: a native plugin
                    plugin = new DLLPlugin(client, Path.GetFileName(file));
                }
                plugins.Add(plugin);
                if (!Start(plugin, true))
                {
                    stopped?.Add(plugin);
                }
            }
            return plugins;
        }

        /// <summary>
        /// 启动插件（install: 先安装）；抛出的错误记下插件名和错误，返回false
        /// </summary>
        public static bool Start(Plugin plugin, bool install = false)
        {
            try
            {
                if (install)
                {
                    plugin.Install();
                }
                return plugin.Start();
            }
            catch (Exception e)
            {
                plugin.OnError(e);
                return false;
            }
        }
    }
}
