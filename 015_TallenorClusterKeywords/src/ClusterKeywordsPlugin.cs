using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Tallenor.Framework.Utils;

namespace Tallenor.ClusterKeywords
{
    public class ClusterKeywordsPlugin : Tallenor.Framework.SDK.Plugin
    {
        public ClusterKeywordsConfig config;
        Queue queue;
        AutoResetEvent eventer;
        CancellationTokenSource stopping; // Stop 结束午夜发信循环
        public ClusterKeywordsPlugin()
        {
            this.queue = Queue.Synchronized(new Queue());

            this.eventer = new AutoResetEvent(false);
            this.PluginName = "关键词报警";
            this.Description = "关键词报警";
        }


        public override bool Install()
        {
            return base.Install();
        }

        public override bool Start()
        {
            this.config = Tallenor.Framework.SDK.PluginConfig.FromFile<ClusterKeywordsConfig>();
            this.ReceiveClusterIM += new EventHandler<Tallenor.Framework.SDK.ReceiveClusterIMQQEventArgs>(ClusterKeywordsPlugin_ReceiveClusterIM);
            this.save();
            this.stopping = new CancellationTokenSource();
            this.sendMail(this.stopping.Token);
            return base.Start();
        }

        void ClusterKeywordsPlugin_ReceiveClusterIM(object sender, Tallenor.Framework.SDK.ReceiveClusterIMQQEventArgs e)
        {
            if (e.Message == "发送报警邮件")
            {
                var now = DateTime.Now;
                var files = new List<string>();
                this.User.Clusters.ForEach(c =>
                {
                    var save = Path.Combine(Util.MapPath(this.config.SavePath, false), string.Format("{0}/聊天记录_{1}.txt", now.ToString("yyyy-MM-dd"), c.ExternalId));
                    if (File.Exists(save)) files.Add(save);
                });
                if (files.Count > 0)
                {
                    this.config.Emails.ForEach(m =>
                        {
                            SendMail(m, string.Format("邮件由软件主动发送,聊天记录生成日期:{0}", now.ToShortDateString()), string.Empty, files.ToArray()); //发送报警邮件
                        });
                }
                return;
            }
            var file = Path.Combine(Path.Combine(config.SavePath, DateTime.Now.ToString("yyyy-MM-dd")).MapPath(true), string.Format("聊天记录_{0}.txt", e.Cluster.ExternalId));
            var content = string.Format(@"
------------------------{0}({1})-----------------------
QQ昵称：{2} QQ号：{3}
内容：{4}
时间：{5}
-------------------------------------------------------
", e.Cluster.Name, e.Cluster.ExternalId, e.ClusterMember.Nick, e.ClusterMember.QQ, e.Message, DateTime.Now);
            File.AppendAllText(file, content);

            foreach (var word in this.config.Keywords)
            {
                if (e.Message.Contains(word))
                {
                    this.config.Admins.ForEach(v => this.SendMessage(v, content));
                    break;
                }
            }
        }


        void save()
        {
            Task.Factory.StartNew(() =>
            {
                if (this.eventer.WaitOne())
                {
                    lock (this.queue)
                    {
                        //当队列有数据时
                        while (this.queue.Count > 0)
                        {
                            var arr = this.queue.Dequeue() as string[];
                            File.AppendAllText(arr[0], arr[1], Encoding.Default);
                        }
                        this.eventer.Set();
                    }
                }
                save();
            });
        }

        public override bool Stop()
        {
            this.stopping?.Cancel();
            return base.Stop();
        }

        void sendMail(CancellationToken stop)
        {
            Task.Factory.StartNew(() =>
            {
                var now = DateTime.Now;
                var next = DateTime.Now.AddDays(1);
                next = new DateTime(next.Year, next.Month, next.Day);
                if (stop.WaitHandle.WaitOne(next - now)) return;
                var files = new List<string>();
                this.User.Clusters.ForEach(c =>
                {
                    var save = Path.Combine(Util.MapPath(this.config.SavePath, false), string.Format("{0}/聊天记录_{1}.txt", now.ToString("yyyy-MM-dd"), c.ExternalId));
                    if (File.Exists(save)) files.Add(save);
                });
                if (files.Count > 0)
                {
                    this.config.Emails.ForEach(m =>
                    {
                        SendMail(m, string.Format("邮件由软件主动发送,聊天记录生成日期:{0}", now.ToShortDateString()), string.Empty, files.ToArray()); //发送报警邮件
                    });
                }
                Thread.Sleep(10000);
                this.sendMail(stop);
            });
        }

        public override bool ShowForm()
        {
            var main = new Form1Main(this);
            main.ShowDialog();
            return base.ShowForm();
        }
    }
}
