/*
 * A minimal SMTP server for one mail, for tests that check what a plugin mails: while alive, the host's mail
 * settings (TallenorConfig.Me) point at it; Dispose stops it and puts the settings back.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Tallenor.Framework;
using Xunit;

namespace Tallenor.Tests
{
    public sealed class TestMail : IDisposable
    {
        readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        readonly TallenorConfig me = TallenorConfig.Me;
        readonly object[] saved;

        // account: the bot's mail account (the sender), password "pw", no SSL
        public TestMail(string account)
        {
            saved = new object[] { me.SMTP, me.EmailPort, me.EmailAccount, me.EmailPassword, me.SSL };
            server.Start();
            me.SMTP = "127.0.0.1"; me.EmailPort = ((IPEndPoint)server.LocalEndpoint).Port;
            me.EmailAccount = account; me.EmailPassword = "pw"; me.SSL = false;
        }

        public void Dispose()
        {
            server.Stop();
            me.SMTP = (string)saved[0]; me.EmailPort = (int)saved[1]; me.EmailAccount = (string)saved[2]; me.EmailPassword = (string)saved[3]; me.SSL = (bool)saved[4];
        }

        // A minimal SMTP conversation: the client's commands and the message text, as one string.
        public string Receive()
        {
            var got = new StringBuilder();
            var accept = server.AcceptTcpClientAsync();
            Assert.True(accept.Wait(10000), "no mail was sent");
            using (var c = accept.Result)
            {
                c.ReceiveTimeout = 10000;
                var r = new StreamReader(c.GetStream(), Encoding.ASCII);
                var w = new StreamWriter(c.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                w.WriteLine("220 stand-in");
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    got.Append(line + "\r\n");
                    if (line.StartsWith("DATA"))
                    {
                        w.WriteLine("354 go");
                        while ((line = r.ReadLine()) != null && line != ".") got.Append(line + "\r\n");
                        w.WriteLine("250 ok");
                    }
                    else if (line.StartsWith("QUIT")) { w.WriteLine("221 bye"); break; }
                    else w.WriteLine("250 ok");
                }
            }
            return got.ToString();
        }
    }
}
