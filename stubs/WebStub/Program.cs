/*
 * WebStub: a STAND-IN for the third-party web services the plugins call (short links, lottery draws,
 * chat, recharge ...); it is none of them. Each route answers in the format its caller's code parses,
 * built from the request's own input. The program reaches it as its HTTP proxy, so no URL in the code
 * changes: http_proxy=http://127.0.0.1:8118 (Mono's WebRequest and WebClient honour it). HTTPS comes
 * as CONNECT host:443: the stand-in takes the tunnel itself and speaks TLS with a certificate for that
 * host, made with openssl and signed by the stand-in CA (bin/WebStub/ca.pem, ca.key), which
 * stubs/build.sh makes and adds to Mono's trust store for the user. Start: mono bin/WebStub/WebStub.exe
 * [port], default 8118; every request line is logged on stdout (https ones with the full URL). Routes:
 * one Routes.<plugin>.cs file a plugin, keyed by host + path (the same for http and https).
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace Tallenor.WebStub
{
    public class Request
    {
        public string Method, Host, Path, Body;
        public NameValueCollection Query, Form;
    }

    public static partial class Routes
    {
        /// <summary>host + path (no query) → answer built from the request</summary>
        public static readonly Dictionary<string, Func<Request, string>> Table = new Dictionary<string, Func<Request, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>host + path (no query) → a file's bytes (a zip ...) built from the request</summary>
        public static readonly Dictionary<string, Func<Request, byte[]>> Files = new Dictionary<string, Func<Request, byte[]>>(StringComparer.OrdinalIgnoreCase);

        static void Add(string hostPath, Func<Request, string> answer) => Table[hostPath] = answer;

        static string Json(object o) => new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(o);

        /// <summary>A zip of the given entries, name then text (or a file's bytes); a name ending in '/' is a folder.</summary>
        static byte[] Zip(params object[] namesAndTexts)
        {
            var ms = new MemoryStream();
            using (var zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create))
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    var name = (string)namesAndTexts[i];
                    var entry = zip.CreateEntry(name);
                    if (!name.EndsWith("/"))
                        using (var w = entry.Open())
                        {
                            var bytes = namesAndTexts[i + 1] as byte[] ?? new UTF8Encoding(false).GetBytes((string)namesAndTexts[i + 1]);
                            w.Write(bytes, 0, bytes.Length);
                        }
                }
            return ms.ToArray();
        }

        /// <summary>A number taken from the input, so the same input always gets the same answer.</summary>
        static int Seed(string text)
        {
            int h = 17;
            foreach (var c in text ?? "")
                h = unchecked(h * 31 + c);
            return h & 0x7fffffff;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8118;
            Routes.Framework();
            Routes.Shishicai();
            Routes.Agent();
            Routes.Chat();
            Routes.Bianmin();
            Routes.Faq();
            Routes.Pay();
            Routes.Yule();
            Routes.ChaIP();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Log("WebStub, a stand-in for third-party web services, on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static void Log(string line)
        {
            lock (Console.Out)
            {
                Console.Out.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + line);
                Console.Out.Flush();
            }
        }

        static string ReadLine(Stream s)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
                if (b != '\r')
                    bytes.Add((byte)b);
            return b < 0 && bytes.Count == 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
        }

        static readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();

        /// <summary>A certificate for the host, signed by the stand-in CA beside this program (made once a host).</summary>
        static X509Certificate2 Certificate(string host)
        {
            lock (certificates)
            {
                if (!certificates.ContainsKey(host))
                {
                    var dir = AppDomain.CurrentDomain.BaseDirectory;
                    var openssl = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("bash", "-c \"openssl req -x509 -CA ca.pem -CAkey ca.key -newkey rsa:2048 -nodes -subj /CN=$0 -addext subjectAltName=DNS:$0 -addext basicConstraints=CA:FALSE -days 825 -keyout - -out - 2>/dev/null | openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:\" " + host) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
                    var pfx = new MemoryStream();
                    openssl.StandardOutput.BaseStream.CopyTo(pfx);
                    openssl.WaitForExit();
                    certificates[host] = new X509Certificate2(pfx.ToArray(), "");
                }
                return certificates[host];
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
                Serve(stream, null);
        }

        /// <summary>origin: "https://host" inside a CONNECT tunnel, where the request line has the path alone</summary>
        static void Serve(Stream stream, string origin)
        {
            try
            {
                var line = ReadLine(stream);
                if (string.IsNullOrEmpty(line))
                    return;
                if (origin != null)
                    line = line.Insert(line.IndexOf(' ') + 1, origin);
                Log(line);
                var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                for (var h = ReadLine(stream); !string.IsNullOrEmpty(h); h = ReadLine(stream))
                {
                    int i = h.IndexOf(':');
                    if (i > 0)
                        headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
                }
                var parts = line.Split(' ');
                if (parts[0] == "CONNECT")
                {
                    var host = parts[1].Split(':')[0];
                    var certificate = Certificate(host);
                    var ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    stream.Write(ok, 0, ok.Length);
                    using (var tls = new SslStream(stream, true))
                    {
                        tls.AuthenticateAsServer(certificate);
                        Serve(tls, "https://" + host);
                    }
                    return;
                }
                var body = new byte[int.Parse(headers["Content-Length"] ?? "0")];
                for (int n = 0, r; n < body.Length && (r = stream.Read(body, n, body.Length - n)) > 0; n += r) { }
                var uri = parts[1].Contains("://") ? new Uri(parts[1]) : new Uri("http://" + headers["Host"] + parts[1]);
                var request = new Request
                {
                    Method = parts[0],
                    Host = uri.Host,
                    Path = Uri.UnescapeDataString(uri.AbsolutePath),
                    Query = HttpUtility.ParseQueryString(uri.Query, Encoding.UTF8),
                    Body = Encoding.UTF8.GetString(body),
                };
                request.Form = HttpUtility.ParseQueryString(request.Body, Encoding.UTF8);
                Func<Request, string> route;
                Func<Request, byte[]> file;
                var gzip = (headers["Accept-Encoding"] ?? "").Contains("gzip");
                var key = uri.Host + Uri.UnescapeDataString(uri.AbsolutePath);
                // a route ending in '/' also answers the paths below it, where the input sits in the path
                for (int up; !Routes.Table.ContainsKey(key) && !Routes.Files.ContainsKey(key) && (up = key.LastIndexOf('/', key.Length - 2)) > 0; )
                    key = key.Substring(0, up + 1);
                if (Routes.Table.TryGetValue(key, out route))
                    Answer(stream, 200, route(request), gzip);
                else if (Routes.Files.TryGetValue(key, out file))
                    Answer(stream, 200, file(request), "application/octet-stream", false);
                else
                    Answer(stream, 404, "no stand-in route for " + uri.Host + uri.AbsolutePath);
            }
            catch (Exception e)
            {
                Log("error: " + e.Message);
                try { Answer(stream, 500, e.Message); } catch (IOException) { }
            }
        }

        /// <summary>gzip: the caller asked for it (Accept-Encoding), as a real server would send it</summary>
        static void Answer(Stream stream, int status, string text, bool gzip = false)
        {
            Answer(stream, status, Encoding.UTF8.GetBytes(text ?? ""), (text != null && (text.StartsWith("{") || text.StartsWith("[")) ? "application/json" : "text/html") + "; charset=utf-8", gzip);
        }

        static void Answer(Stream stream, int status, byte[] body, string type, bool gzip)
        {
            if (gzip)
            {
                var zipped = new MemoryStream();
                using (var z = new System.IO.Compression.GZipStream(zipped, System.IO.Compression.CompressionMode.Compress))
                    z.Write(body, 0, body.Length);
                body = zipped.ToArray();
            }
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") + "\r\nContent-Type: " + type + "\r\n" + (gzip ? "Content-Encoding: gzip\r\n" : "") + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            Log("  -> " + status + ", " + body.Length + " bytes");
        }
    }
}
