using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Tallenor.WebPlugin
{
    partial class WebPlugin
    {

        #region Private 方法


        private bool Call(params object[] args)
        {
            try
            {


                if (!string.IsNullOrWhiteSpace(this.Config.Url) && this.Config.Url.Length > 10)
                {
                    //允许解析多个URL回调
                    foreach (var item in this.Config.Url.Split(new string[] { "$$" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (CallUrl(item, args))
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                OnLog("回调失败", ex.Message, ex.StackTrace);

            }
            return false;
        }

        private bool CallUrl(string url, params object[] args)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(url) && url.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) && url.Length > 10)
                {
                    Encoding Encoding = System.Text.Encoding.GetEncoding(this.Config.Encode);

                    this.OnLog("回调数据", string.Join(",", args.Select((a, i) => i > 0 && ("e.cookies".Equals(args[i - 1]) || "e.bkn".Equals(args[i - 1])) ? "***" : a)));

                    var Value = DoCallback(url, Encoding, args);

                    this.OnLog("回调返回", Value);

                    this.DoCallbackParamer(Value);

                    if (!string.IsNullOrWhiteSpace(Value) && (Value.Contains("$$") || Value.Contains(",")))
                        return this.Config.Cancel;

                }
                else
                    OnLog("回调地址错误");
            }
            catch (Exception ex)
            {
                OnLog("回调出错", ex.Message, ex.StackTrace);
            }
            return false;
        }

        private string DoCallback(string url, Encoding Encoding, params object[] args)
        {
            string value;
            try
            {
                var sb = new StringBuilder();

                if (string.IsNullOrWhiteSpace(this.Config.CustomData))
                    sb.AppendFormat("auth={0}&key={1}", this.User.QQ, this.Config.Key);
                else
                    sb.AppendFormat("auth={0}&key={1}&{2}", this.User.QQ, this.Config.Key, this.Config.CustomData);

                for (int i = 0; i < args.Length; i += 2)
                {
                    if (args[i + 1] != null)
                        sb.AppendFormat("&{0}={1}", args[i], HttpUtility.UrlEncode(args[i + 1].ToString(), Encoding));
                    else
                        sb.AppendFormat("&{0}=null", args[i]);

                }
                ServicePointManager.DefaultConnectionLimit = 20;  //最大的并发连接数
                HttpWebRequest request = System.Net.WebRequest.Create(url) as HttpWebRequest;
                request.ContentType = "application/x-www-form-urlencoded;charset=" + Encoding.BodyName;
                request.Method = "POST";
                byte[] postData = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
                request.ContentLength = postData.Length;
                using (Stream outputStream = request.GetRequestStream())
                {
                    outputStream.Write(postData, 0, postData.Length);
                    outputStream.Close();
                }

                var httpWebResponse = request.GetResponse() as HttpWebResponse;
                var reader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding);

                value = reader.ReadToEnd();

                request.Abort();
                if (reader != null)
                {
                    ((IDisposable)reader).Dispose();
                }

                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();

                }

            }
            catch (Exception ex)
            {

                OnLog("单个数据异常", ex.Message, ex.StackTrace);
                value = string.Empty;
            }
            return value;
        }

        private dynamic DoCallbackParamer(string value)
        {
            var ret = new { ret = "0", result = new List<object>() };
            try
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var values = value.Trim().Split(new string[] { "$$" }, StringSplitOptions.RemoveEmptyEntries);

                    values.ToList().ForEach(p1 =>
                    {
                        var p = p1.Trim().Split(new string[] { "," }, StringSplitOptions.None);
                        if (p == null || p.Length == 0)
                            return;
                        switch (p[0])
                        {
                            case "Cookies":
                                var cookie = this.User.Cookies.GetCookieHeader(new Uri("http://qq.com"));
                                ret.result.Add(new { cookie = cookie, bkn = this.User.Bkn, gtk = this.User.Gtk });
                                break;
                            case "AddFriend":
                                var addOK = this.AddFriend(uint.Parse(p[1]), p[2]);
                                ret.result.Add(addOK);
                break;
                            case "AgreeAddedToClusterInvite":
                                var aatcio = this.AgreeAddedToClusterInvite(uint.Parse(p[1]), bool.Parse(p[2]), p[3]);
                                ret.result.Add(aatcio);
                                break;
                            case "AgreeFriendInvite":
                                this.AgreeFriendInvite(uint.Parse(p[1]), byte.Parse(p[2]), p[3]);
                                ret.result.Add("0");
                                break;
                            case "AgreeJoinCluster":
                                var ajco = this.AgreeJoinCluster(uint.Parse(p[1]), uint.Parse(p[2]), bool.Parse(p[3]), p[4]);
                                ret.result.Add(ajco);
                break;
                            case "ChangeQQStatus":
                                var cqs = this.ChangeQQStatus((Tallenor.Framework.QQStatus)System.Enum.Parse(typeof(Tallenor.Framework.QQStatus), p[1]), "");
                                ret.result.Add(cqs);
                                break;
                            case "ExitCluster":
                                var ec = this.ExitCluster(uint.Parse(p[1]));
                                ret.result.Add(ec);
                break;
                            case "GetCluster":
                                var gcl = this.GetCluster(uint.Parse(p[1]));
                                ret.result.Add(gcl);
                                break;
                            case "GetClusterMemberInfo":
                                var gcmi = this.GetClusterMemberInfo(uint.Parse(p[1]), uint.Parse(p[2]));
                                ret.result.Add(gcmi);
                break;
                            case "GetFriend":
                                var gf = this.GetFriend(uint.Parse(p[1]));
                                ret.result.Add(gf);
                break;
                            case "JoinCluster":
                                var joinCluster = this.JoinCluster(uint.Parse(p[1]), p[2]);
                                ret.result.Add(joinCluster);
                break;
                            case "Logout":
                                this.Logout();
                                ret.result.Add("0");
                break;
                            case "ModifyMemberCard":
                                this.ModifyMemberCard(uint.Parse(p[1]), uint.Parse(p[2]), p[3]);
                                ret.result.Add("0");
                break;
                            case "ModifySignature":
                                this.ModifySignature(p[1]);
                                ret.result.Add("0");
                break;
                            case "RemoveMember":
                                var removeMember = this.RemoveMember(uint.Parse(p[1]), uint.Parse(p[2]), false, true);
                                ret.result.Add(removeMember);
                                break;
                            case "SendClusterAllMessage":
                                if (uint.Parse(p[1]) == 1u)
                                {
                                    //群发
                                    this.User.Clusters.ForEach(c => { this.SendClusterMessage(c.ExternalId, p[2], null); });
                                    ret.result.Add("0");
                                }
                                else if (p.Length == 3)
                                {
                                    var o = this.SendClusterMessage(uint.Parse(p[1]), p[2], null);
                                    ret.result.Add(o);
                                }
                                else if (p.Length > 3)
                                {
                                    var o = this.SendClusterMessage(uint.Parse(p[1]), uint.Parse(p[2]), p[3], null, true, true);
                                    ret.result.Add(o);
                                }
                break;
                            case "SendMessage":
                                var sendMessage = this.SendMessage(uint.Parse(p[1]), p[2], null, false);
                                ret.result.Add(sendMessage);
                                break;
                            case "SendSubjectMessage":
                                var ssm = this.SendSubjectMessage(uint.Parse(p[1]), p[2], null);
                                ret.result.Add(ssm);
                                break;
                            case "SendOfflineFile":
                                var sof = this.SendOfflineFile(uint.Parse(p[1]), p[2]);
                                ret.result.Add(sof);
                break;
                            case "SendTempMessage":
                                var stm = this.SendTempMessage(uint.Parse(p[1]), uint.Parse(p[2]), p[3], null);
                                ret.result.Add(stm);
                break;
                            case "SendVerifyCode":
                                var svc = this.SendVerifyCode(p[1]);
                                ret.result.Add(svc);
                                break;
                            case "SendVibration":
                                this.SendVibration(uint.Parse(p[1]));
                                ret.result.Add("0");
                break;
                            case "Sleep":
                                System.Threading.Thread.Sleep(int.Parse(p[1]));
                                ret.result.Add("0");
                break;
                            case "User.Clusters":
                                var clu = this.User.Clusters;
                                ret.result.Add(clu);
                                break;
                            case "User.Friends":
                                var frs = this.User.Friends;
                                ret.result.Add(frs);
                                break;
                            case "Dapper.GetExtcredits":
                                var ex = Dapper.TallenorDb.GetExtcredits(uint.Parse(p[1]), uint.Parse(p[2]));
                                this.Call("e.type", "Dapper.GetExtcredits", "Extcredits0", ex.Extcredits0, "Extcredits1", ex.Extcredits1, "Extcredits2", ex.Extcredits2, "Extcredits3", ex.Extcredits3, "Extcredits4", ex.Extcredits4, "Extcredits5", ex.Extcredits5, "Extcredits6", ex.Extcredits6, "Extcredits7", ex.Extcredits7, "Extcredits8", ex.Extcredits8, "Extcredits9", ex.Extcredits9);
                                ret.result.Add(ex);
                                break;
                            case "Dapper.UpdateExtcredits":
                                Dapper.TallenorDb.UpdateExtcredits(long.Parse(p[1]), long.Parse(p[2]), long.Parse(p[3]), long.Parse(p[4]));
                                ret.result.Add("0");
                                break;
                            case "Silenced":
                                this.Silenced(uint.Parse(p[1]), uint.Parse(p[2]), uint.Parse(p[3]));
                                break;
                            case "SilencedALL":
                                this.SilencedALL(uint.Parse(p[1]), bool.Parse(p[2]));
                                break;
                            default:
                                this.OnLog("不支持的类型", p[0]);
                                break;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                OnLog("回调数据异常", ex.Message, ex.StackTrace);
                ret = new { ret = "1", result = new List<object>() };
                ret.result.Add(ex.Message);

            }
            return ret;

        }

        private void Stop_TimerWork()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
            }
        }

        private void Start_TimerWork()
        {
            try
            {
                this.Stop_TimerWork();

                if (string.IsNullOrWhiteSpace(this.Config.Url) || string.IsNullOrWhiteSpace(this.Config.Encode) || string.IsNullOrWhiteSpace(this.Config.Key) || this.Config.Url.Length < 10)
                {

                    return;
                }

                var Encoding = System.Text.Encoding.GetEncoding(this.Config.Encode);

                var urls = this.Config.Url.Split(new string[] { "$$" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < urls.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(this.Config.CustomData))
                    {
                        urls[i] = string.Format("{0}{1}auth={2}&key={3}&c=2",
                            urls[i],
                            urls[i].Contains('?') ? "&" : "?",
                            this.User.QQ,
                            this.Config.Key);

                    }
                    else
                    {
                        urls[i] = string.Format("{0}{1}{2}&auth={3}&key={4}&c=2",
                            urls[i],
                            urls[i].Contains('?') ? "&" : "?",
                            this.Config.CustomData,
                            this.User.QQ,
                            this.Config.Key);

                    }
                }

                timer = new System.Threading.Timer((o) =>
                {
                    try
                    {
                        if (this.User.LoginStatus != LoginStatus.Login)
                        {
                            return;
                        }

                        Parallel.ForEach<string>(urls, url =>
                        {
                            try
                            {
                                string ret = Encoding.GetString(new HttpWebClient().DownloadData(url));
                                if (!string.IsNullOrWhiteSpace(ret))
                                {
                                    OnLog("返回数据", ret);


                                    this.DoCallbackParamer(ret);

                                }
                            }
                            catch (Exception ex)
                            {
                                OnLog("单个回调异常", ex.Message, ex.StackTrace, url);

                            }
                        });

                    }
                    catch (Exception ex)
                    {
                        OnLog("回调异常", ex.Message, ex.StackTrace);

                    }
                }, null, this.Config.Sleep * 1000, this.Config.Sleep * 1000);

            }
            catch (Exception ex)
            {
                OnLog("Timer回调出错", ex.Message, ex.StackTrace);
            }
        }

        #endregion

    }
}
