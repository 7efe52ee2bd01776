/*
 * A minimal SMTP server for one mail, for tests that check what a plugin mails.
 */
using System.IO;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tallenor.Tests
{
    public static class TestMail
    {
        // A minimal SMTP conversation: the client's commands and the message text, as one string.
        public static string ReceiveMail(TcpListener server)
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
