/*
 * The program's start: the host makes a plugin from every library in the Plugins folder and hands it
 * the client.
 */
using System;
using System.IO;
using System.Linq;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    public class HostTests
    {
        [Fact]
        public void HostMakesEveryBuiltPluginGivesItTheClientAndStartsIt()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Tallenor.sln")))
            {
                root = root.Parent;
            }
            var path = Plugin.PluginPath;
            try
            {
                Plugin.PluginPath = Path.Combine(root.FullName, "bin", "Plugins");
                var client = new QQClient(10001, "pw");
                var plugins = Program.LoadPlugins(client);
                Assert.Contains(plugins, p => p.GetType().FullName == "Tallenor.Qqunguanjia.QqunguanjiaPlugin");
                Assert.Contains(plugins, p => p.GetType().FullName == "Tallenor.Point.PointPlugin");
                Assert.All(plugins, p => Assert.Same(client.User, p.User));
                Assert.All(plugins, p => Assert.False(string.IsNullOrEmpty(p.PluginName)));
                plugins.ForEach(p => p.Stop());
            }
            finally
            {
                Plugin.PluginPath = path;
            }
        }
    }
}
