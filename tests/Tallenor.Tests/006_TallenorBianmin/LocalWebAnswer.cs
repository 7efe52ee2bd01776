// Test helper for 006/008: a tiny local HTTP proxy on the loopback that answers each request with a body
// chosen by the test, and records the URLs asked. Set as the default proxy while alive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tallenor.Tests
{
    [CollectionDefinition("LocalWebAnswer", DisableParallelization = true)]
    public class LocalWebAnswerCollection { }

    sealed class LocalWebAnswer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Func<string, byte[]> answer;
        readonly IWebProxy old = WebRequest.DefaultWebProxy;
        public readonly List<string> Urls = new List<string>();

        public LocalWebAnswer(Func<string, string> answer) : this(u => Encoding.UTF8.GetBytes(answer(u) ?? "")) { }

        public LocalWebAnswer(Func<string, byte[]> answer)
        {
            this.answer = answer;
            listener.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() => { try { while (true) { var c = listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } } catch { } }) { IsBackground = true }.Start();
        }

        static string[] ReadHead(Stream s)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n")) { int b = s.ReadByte(); if (b < 0) return null; head.Append((char)b); }
            return head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
        }

        void Serve(TcpClient c)
        {
            try
            {
                using (c)
                {
                    Stream s = c.GetStream();
                    var lines = ReadHead(s);
                    var url = lines[0].Split(' ')[1];
                    int length = 0;
                    foreach (var l in lines) if (l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(l.Substring(15).Trim());
                    for (int i = 0; i < length; i++) s.ReadByte();
                    lock (Urls) Urls.Add(url);
                    var body = answer(url);
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    s.Write(reply, 0, reply.Length);
                    s.Write(body, 0, body.Length);
                    s.Flush();
                }
            }
            catch { }
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = old;
            listener.Stop();
        }
    }
}
