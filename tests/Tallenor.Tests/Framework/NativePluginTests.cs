/*
 * Native plugins: the host loads the example library (stubs/kernel32/example_plugin.c, built by stubs/build.sh
 * into bin/Plugins/NativeExample.dll) through DLLPlugin and the kernel32 stand-in, lists its Info, hands it a
 * group message as DLLPlugin's event text and carries out the command in its answer: a group reply at the
 * QQ stand-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    [Collection("Outside")]
    public class NativePluginTests
    {
        [Fact]
        public void HostListsTheNativeExampleAndItsAnswerToAGroupMessageGoesOutAsAGroupReply()
        {
            var log = new List<string>();
            EventHandler<string> onLog = (s, text) => { lock (log) log.Add(text); };
            Plugin.Log += onLog;
            var showLog = TallenorConfig.Me.ShowLog;
            try
            {
                TallenorConfig.Me.ShowLog = true;
                using (var host = QQTestHost.Start(QQTestHost.Password, "NativeExample.dll"))
                {
                    Assert.True(host.LoggedIn);
                    var native = (DLLPlugin)host.Plugins.Single();
                    Assert.Equal(new[] { "Native example", "1.0", "Tallenor" }, new[] { native.PluginName, native.Version, native.Author });
                    Assert.Contains("echo", native.Description);

                    host.Deliver("group " + QQTestHost.GroupNumber + " " + QQTestHost.MemberQQ + " echo 你好");
                    var reply = host.Next("group-message");
                    Assert.True(reply != null, string.Join("\n", log));
                    Assert.Equal(QQTestHost.GroupNumber, reply.Group);
                    Assert.EndsWith("你好", reply.Text);
                    // the library answered from the group, member and text of DLLPlugin's event text
                    Assert.Contains("接收 SendClusterMessage|" + QQTestHost.GroupNumber + "|" + QQTestHost.MemberQQ + "|你好", log);
                }
            }
            finally
            {
                TallenorConfig.Me.ShowLog = showLog;
                Plugin.Log -= onLog;
            }
        }
    }
}
