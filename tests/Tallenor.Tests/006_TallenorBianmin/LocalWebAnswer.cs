// Test helper for 006/008/010: a tiny local HTTP proxy on the loopback that answers each request (https too,
// through CONNECT with a throw-away self-signed certificate that the client is told to accept) with a body
// chosen by the test, and records the URLs asked. Set as the default proxy while alive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Xunit;

namespace Tallenor.Tests
{
    [CollectionDefinition("LocalWebAnswer", DisableParallelization = true)]
    public class LocalWebAnswerCollection { }

    sealed class LocalWebAnswer : IDisposable
    {
        static X509Certificate2 cert;
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Func<string, byte[]> answer;
        readonly IWebProxy old = WebRequest.DefaultWebProxy;
        readonly RemoteCertificateValidationCallback oldCheck = ServicePointManager.ServerCertificateValidationCallback;
        public readonly List<string> Urls = new List<string>();

        public LocalWebAnswer(Func<string, string> answer) : this(u => Encoding.UTF8.GetBytes(answer(u) ?? "")) { }

        public LocalWebAnswer(Func<string, byte[]> answer)
        {
            this.answer = answer;
            listener.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => true;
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
                    if (lines[0].StartsWith("CONNECT"))
                    {
                        var ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                        s.Write(ok, 0, ok.Length);
                        var ssl = new SslStream(s);
                        ssl.AuthenticateAsServer(Cert());
                        s = ssl;
                        url = "https://" + url.Replace(":443", "") + (lines = ReadHead(s))[0].Split(' ')[1];
                    }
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

        // A throw-away self-signed certificate for CN=localhost (password "test"), made for these tests only.
        const string Pfx = "MIIJSQIBAzCCCQ8GCSqGSIb3DQEHAaCCCQAEggj8MIII+DCCA68GCSqGSIb3DQEHBqCCA6AwggOcAgEAMIIDlQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIZE6BXol5m5wCAggAgIIDaEwTg6KDm3rhdx8Jma9no8ILdbmRlC8CMqGRGmEKqeaUGMLDH2eHhx6iJa8WaSJhyCsX2NHHmoA2JUdqtAY7x1iMlJ5kXOqs3XRpGmouorDGwWvPIumr1pP7T+o7taXuOmzLy1+GSa5NAsQipA4QMDqm48l3ErgbeUfodJcIsEcKgpk5mcnjJhvexNfkdjRFK7mqurBp9Ns1klCcMsaV0XYfv28DjLQxEWn+hVdtEWhNCMX6UbUTewNOn9d8Z3hC6ePnHiVBqayQ7hOMkHtWrlaR3++mEWm11GUuEKZj2SUsd9WTEvCBq1i6KKYqMHteYofZO+fw7GO1I5SbIQa1N0et/UQFh2vjDar3EDGypOFVo51JSeN1hwYFZ6JfiZ9z4WE5gL/UhbhgAF0meDPVX2oWVMJxR01/Er/qgZl/qp99k6yC9vpXDEOUgiunK4+yXhUa/mE0i/cKabectY70p3LAbWCVE17w+zBIWFBy7LpMZYSRqi/PTJDsUhIrZ4Sihle6VTZBbeho1m2/k5bUrRioWMCrspeb6A4bh8aVFKxX59/kioIFXWB1LlUgnUMSaii9sHGr5SZMZEQxClqMaaCvbXVAWvQiihf92bGk7sfiU9ixjICjIx/FfGOVKXIckGBWOjnvYJLW+cUs2jyf32un7uj+8iFY59ry4/kOQJMb/Bf72qqQ9VOq45+6P+uF06Mkd5Qd5lOIDKs/rk5C8/vQV6ILgam+CXVwy94hp3/xR1Y2jQ2CA66Fo9ZcqXB1JfeBv0JzQlhJfIceYZ47XHbPJ2ll+gSZ3UScJBvmxOwZyv3OQkkYXd3PAr4BDST+TtOI2C8kGmi5v22+n4JenygUAQ+k67Evge79lY0PnHOhNVgOYBDEwUEM7mOXQF6QKmedzfeKbVwCHzQfaAp9RqWTqWYVa9MQNR981LZnHz6bZ7cdy+mPMkgoIh30L1hZVdTdOqvXdY0PabxyDGp15OjOuxQwnfiR5Ig8hKlXgr/YMesG+oYcoRk3hteDofQFMHQZnMDKgV/eih0dnxS0YBbMEX4SCnyYqQq+FlifjYynyvFk1Yb8hTShuywuA4A4YQEATndlNmmBFIqt8zokAZOaMZsc5b3qOpdX+w7fkHuzBKfLGFF7j6lvSYiLZxmizyXJl/dYol8wMIIFQQYJKoZIhvcNAQcBoIIFMgSCBS4wggUqMIIFJgYLKoZIhvcNAQwKAQKgggTuMIIE6jAcBgoqhkiG9w0BDAEDMA4ECL30EhQIqFLzAgIIAASCBMjDU/EhoUnRV5wRB9wYibKtT53u8CGLSSPdPc1Ve99EqyqrT3m4K/Zxib9S1xkSvhtxmkF2pX7zphOM6FFnxA5u1APgaormp/iJkVFN8JCjtrLZx0jGY9HVLFJU48FVNjD06Yg4yGMB145sdf+qeXOR+pWQ/OSbcy0iJVHdLGGs6uSYIV1vANWZ2H4UutvaM0ULJsyLppp3gx/t5bynxqz8wIjEcNXrhYKd7iGR5tOO3jrGS13PSuV8Vqj2OaAp0mAASa17rp1IxIxY7mLTsJFdBDeRrTcBPNa2X2FkjwAECR4mYC5oWY5T4zSvAchpSJrevQrnXGh2GmU0xFzybjhVM/47Uy1K6LxZ+5po5WOP9XzWqPCIQCtdK7/KL1D7VrQpqwWmR8w330J+TtVfphVD+hT7scjAvFo+j8EsKXk7euGN13EDD/izYjLXHkPRJc/zHwzJR60uRF6LX8apEZVQ3WWKEc3YFRPz2hXzA5byREdTNfm601g/jr34/bTCC+R3jcq3yf5E8ZFMfi6Tmfy8QT7JQ4GkmrGAEmptuAj2J0Z1n5rJJFqISFh7Qv27jmscCTv6AA0j26lmQBOcCXIDJmCiQbZUd9WS45tPqOKXt+WyS7f5I9xak2WbnRMe/KV3no+6OA6wMPrRIjNeZ40e3uUmTkLSePZpMoBX5Xaz/3ruEmszuTWtc5rwEWl8ZGseAvEJJmqerm5SU6guftYEZmhBytvzdb7SSc95E25E7pOWZO5wTh0Y99yTfa6/UbwlcBqg/DORAh6PTR1uB9GyC7T43h/0a7DC3i1M+WZ6SCvo9qoUxrRfqdgIG0sDRQmbspOM6H3w7R1VdVH5zTy2x/vzCaRILCcmGrgL3YjPrpduXawViEN/pY9WuU7rbbp2Iju0XDJt4sA1CA0rYfc8EHFoWt9PmFuneEt2/EtFqQ4G2ZVtWPqEHJoIjSg7ydVa5MgKKq0ZlUxb/X8s5YFrd7yeVn1AQCsM0qMGKxIzQY1fMyZ0PjtkaslujmVJfx9abo4x650/WM2biUy9A7CCk9c969KRclQ3E2EsH8tOgFozrRAsDTg/SKaf6hZCosxlAJhuhoJeSTcbas8s0VncXOuYDKQkKTwv6iOCeMoPX3V3AlUsuv0YV04koxZtjmiH4ODw7c3R1dCQbnXWDMUJDjBdnObC+Q/kokjEJig7k4FZwXKXlQJ6ueKf6yrWyS87J7YIaSQ3unRtrBKi+jxuYwSrcJQ6/tuGUWLjiJqrDO1bIAS8VGOKTJRKzMyLH8982bbwlIFs3K6CKTxZRerH2o//Ua+2m7am5uKIFMAwHbHoPk1S62+SKvVyuI3YSG4Yi6Yv+40lAVSX2PNbLACWBZgyG7LZSiaTHJ21aVOAo891GwR+WsGG+SChL43M9nka8aWV4YYKNWPnOJu4s4pv+4p22Zqq7QUYY7M5DEwYh1nbxpyDsJuWihQvV8by4EOXzWnGj+VTi4fIwbrw4EBUFTfcCfrWLl011UVZVmX2EW/I3EOVAsoMxdcrUmwnBoqBQ0cK6IMvuwb52nY9ruK2cnFM83PRUuMnsYLEM7+itttDjscJY+zzrD0toRcAy0w8AMKjp9Qpbu4WGyEWwqpE/ORs2ACrO4wxJTAjBgkqhkiG9w0BCRUxFgQUvo7PAKVJIHN/Dk6qHdZxzU85id8wMTAhMAkGBSsOAwIaBQAEFBE/cCucw9os3f6fDgLIsX9x7euaBAh1C84/CsgmRQICCAA=";

        static X509Certificate2 Cert() => cert ?? (cert = new X509Certificate2(Convert.FromBase64String(Pfx), "test"));

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = old;
            ServicePointManager.ServerCertificateValidationCallback = oldCheck;
            listener.Stop();
        }
    }
}
