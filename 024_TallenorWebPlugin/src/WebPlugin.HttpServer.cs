using System;
using Tallenor;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using System.Text;
using Tallenor.Framework.Utils;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Tallenor.WebPlugin
{
    public partial class WebPlugin
    {
        #region Private 方法

        private static bool KeyEquals(string given, string expected)
        {
            if (given == null || string.IsNullOrEmpty(expected)) return false;
            int diff = given.Length ^ expected.Length;
            for (int i = 0; i < given.Length; i++)
            {
                diff |= given[i] ^ expected[i % expected.Length];
            }
            return diff == 0;
        }

        private void Stop_HttpServer()
        {
            if (this.httpListener != null) this.httpListener.Abort();
            this.httpListener = null;
        }

        private void StartHttpServer()
        {
            try
            {
                Stop_HttpServer();

                if (this.Config.Port <= 0) return;

                if (!HttpListener.IsSupported)
                {
                    this.OnLog("当前操作系统不支持监听HTTP端口");
                    return;
                }

                this.httpListener = new HttpListener();
                this.httpListener.Prefixes.Add(string.Format("http://*:{0}/", this.Config.Port));
                this.httpListener.Start();
                Task.Factory.StartNew(Work);

            }
            catch (System.Exception ex)
            {
                this.OnLog("启动监听端口错误", ex.Message, ex.StackTrace);
            }
        }

        private void Work()
        {
            while (httpListener != null && this.Config.Port > 0)
            {
                try
                {
                    HttpListenerContext context = httpListener.GetContext();
                    var Encoding = System.Text.Encoding.GetEncoding(this.Config.Encode);
                    var result = new { ret = "1", result = new List<object>() };

                    HttpListenerRequest request = context.Request;

                    var auth = request.QueryString["auth"];
                    if (!string.IsNullOrWhiteSpace(auth) && KeyEquals(auth, this.Config.Key))
                    {
                        var ret = request.QueryString["ret"];
                        if (string.IsNullOrWhiteSpace(ret))
                        {
                            using (System.IO.StreamReader sr = new System.IO.StreamReader(request.InputStream))
                            {
                                ret = sr.ReadToEnd();
                                ret = ret.Substring(2);
                            }
                        }

                        ret = System.Web.HttpUtility.UrlDecode(ret, Encoding);
                        this.OnLog("返回数据1", ret);


                        result = DoCallbackParamer(ret);

                    }

                    var res = context.Response;
                    var json = JSON.Serialize(result);
                    this.OnLog("返回数据", json);
                    byte[] buffer = Encoding.GetBytes(json);
                    res.ContentLength64 = buffer.Length;
                    res.ContentType = "application/json;charset=" + Encoding.BodyName;


                    using (System.IO.Stream output = res.OutputStream)
                    {
                        output.Write(buffer, 0, buffer.Length);
                    }
                }
                catch (Exception ex)
                {
                    this.OnLog("端口监听接收数据出错", ex.Message, ex.StackTrace);
                }
            }
        }

        #endregion
    }
}
