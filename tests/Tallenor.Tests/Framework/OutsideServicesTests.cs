/*
 * The stand-ins for the outside services: a plugin helper's web call answered by stubs/WebStub through the
 * proxy setting, and a plugin's mail received by the mail stand-in (python3-aiosmtpd). Both stand-ins run as
 * child processes of the test; stubs/build.sh builds bin/WebStub/WebStub.exe first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    // Tests that set process-wide state (the default proxy, the plugin folder) run alone.
    [CollectionDefinition("Outside", DisableParallelization = true)]
    public class OutsideCollection { }

    public class MailPlugin : Plugin { }

    /// <summary>A stand-in started as a child process; its output lines are kept.</summary>
    sealed class ChildProcess : IDisposable
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();

        public ChildProcess(string file, string args)
        {
            process = new Process { StartInfo = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string WaitFor(string text)
        {
            for (var end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(100))
            {
                lock (lines)
                {
                    var line = lines.FirstOrDefault(l => l.Contains(text));
                    if (line != null)
                        return line;
                }
            }
            lock (lines)
                throw new TimeoutException("no \"" + text + "\" in:\n" + string.Join("\n", lines));
        }

        public void Dispose()
        {
            try { process.Kill(); } catch (InvalidOperationException) { }
            process.Dispose();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>The web stand-in (bin/WebStub) on a free port, the default proxy until disposed; its output lines are kept.</summary>
    public sealed class WebStandIn : IDisposable
    {
        readonly int port = ChildProcess.FreePort();
        readonly ChildProcess log;
        readonly IWebProxy old = WebRequest.DefaultWebProxy;

        public WebStandIn()
        {
            log = new ChildProcess("mono", Path.Combine(QQTestHost.Root, "bin", "WebStub", "WebStub.exe") + " " + port);
            try { log.WaitFor("127.0.0.1:" + port); }
            catch { log.Dispose(); throw; }
            // what http_proxy=http://127.0.0.1:<port> gives a run (Mono reads it once per process)
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        /// <summary>the first output line holding the text (a request is logged as "GET http://host/path"), waiting up to 20 s</summary>
        public string WaitFor(string text) => log.WaitFor(text);

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = old;
            log.Dispose();
        }
    }

    [Collection("Outside")]
    public class OutsideServicesTests
    {
        [Fact]
        public void ShortLinkCallOfToDWZIsAnsweredByTheWebStandInForThatUrl()
        {
            using (var stub = new WebStandIn())
            {
                var one = "http://bot.example/res/qrcode/1.png".ToDWZ();
                var two = "http://bot.example/res/qrcode/2.png".ToDWZ();
                Assert.StartsWith("http://t.cn/", one);
                Assert.StartsWith("http://t.cn/", two);
                Assert.NotEqual(one, two);
                stub.WaitFor("POST http://api.t.sina.com.cn/short_url/shorten.json");
            }
        }

        [Fact]
        public void MailSentByAPluginArrivesAtTheMailStandIn()
        {
            var port = ChildProcess.FreePort();
            var python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            var config = TallenorConfig.Me;
            var old = new object[] { config.SMTP, config.EmailPort, config.EmailAccount, config.EmailPassword, config.SSL, config.EmailNick };
            using (var smtp = new ChildProcess(python, "-u -m aiosmtpd -n -l 127.0.0.1:" + port))
            {
                try
                {
                    for (var end = DateTime.Now.AddSeconds(20); ; Thread.Sleep(100))
                    {
                        try { new TcpClient("127.0.0.1", port).Close(); break; }
                        catch (SocketException) when (DateTime.Now < end) { }
                    }
                    config.SMTP = "127.0.0.1";
                    config.EmailPort = port;
                    config.EmailAccount = "bot@tallenor.example";
                    config.EmailPassword = "pw";
                    config.SSL = false;
                    config.EmailNick = "Tallenor";
                    new MailPlugin().SendMail("admin@tallenor.example", "Card sold 7001", "<b>card 7001</b>");
                    smtp.WaitFor("Subject: Card sold 7001");
                    smtp.WaitFor("admin@tallenor.example");
                }
                finally
                {
                    config.SMTP = (string)old[0];
                    config.EmailPort = (int)old[1];
                    config.EmailAccount = (string)old[2];
                    config.EmailPassword = (string)old[3];
                    config.SSL = (bool)old[4];
                    config.EmailNick = (string)old[5];
                }
            }
        }
    }
}
