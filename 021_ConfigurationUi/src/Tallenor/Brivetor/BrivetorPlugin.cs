using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.IO;
using ConfigurationUi;

namespace Tallenor.Brivetor
{
    /// <summary>
    /// Logs every group message, mails the month's logs daily and notifies admins of joins, exits
    /// and keyword matches.
    /// </summary>
    public class BrivetorPlugin : Plugin
    {
        /// <summary>
        /// Starts at MinValue so the first group message always counts as a new day and sets
        /// monthPath.
        /// </summary>
        DateTime now = DateTime.MinValue;
        string monthPath;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BrivetorPlugin() {
            now = DateTime.MinValue;
            PluginName = "嵌入欢迎插件";
            Description = "嵌入欢迎，兼容4.8、6.0、7.1、7.2、8.1";
        }

        /// <summary>
        /// Replaced in Start; ConfigForm edits this same instance, so saved settings apply without
        /// a restart.
        /// </summary>
        BrivetorConfig _config;

        /// <summary>
        /// 配置
        /// </summary>
        public BrivetorConfig config
        {
            get { return _config; }
            set { _config = value; }
        }

        /// <summary>
        /// 启动
        /// </summary>
        /// <returns></returns>
        public override bool Start()
        {
            // Loaded before the timer and handlers are set up, because both read it.
            config = BrivetorConfig.Init<BrivetorConfig>("");
            Timer();

            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(wwbotBase1_ReceiveClusterIM);
            this.AddedToCluster += new EventHandler<AddedToClusterQQEventArgs>(wwbotBase1_AddedToCluster);
            this.MemberExitCluster += new EventHandler<MemberExitClusterQQEventArgs>(wwbotBase1_MemberExitCluster);

            return base.Start();
        }

        void wwbotBase1_MemberExitCluster(object sender, MemberExitClusterQQEventArgs e)
        {
            // A null ClusterMemberAdmin means the member left; otherwise that admin removed them.
            string msg = e.ClusterMemberAdmin == null ? string.Format("[成员退出：{0}, 群：{1}]", e.ClusterMember, e.Cluster) : string.Format("[成员移出：{0}(管理员：{1}), 群：{2}]", e.ClusterMember, e.ClusterMemberAdmin, e.Cluster);
            if (config.ExitCluster)
            {
                Config.AdminQQs.ForEach(q => SendMessage(q, msg));
            }
        }

        void wwbotBase1_AddedToCluster(object sender, AddedToClusterQQEventArgs e)
        {
            if (config.JoinCluster)
            {
                string msg = string.Format("[新成员：{0}, 群：{1} ]", e.ClusterMember, e.Cluster);
                Config.AdminQQs.ForEach(q => SendMessage(q, msg));
            }
        }

        static readonly object lockObj = new object();

        /// <summary>
        /// 停止
        /// </summary>
        /// <returns></returns>
        public override bool Stop()
        {
            // Null when Start never ran.
            if (timer != null)
                timer.Dispose();
            return base.Stop();
        }

        /// <summary>
        /// 设置窗口
        /// </summary>
        /// <returns></returns>
        public override bool ShowForm()
        {
            using (var form = new ConfigForm(this)) form.ShowDialog();

            return base.ShowForm();
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="content"></param>
        void save(string file, string content)
        {
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        // Static lock, so appends from all instances and tasks never interleave
                        // within a file.
                        lock (lockObj)
                        {
                            File.AppendAllText(file, content, Encoding.Default);
                        }
                    }
                    catch (Exception ee)
                    {
                        // On failure the line is only logged, not retried.
                        base.OnLog("保存日志出错：{0} {1}", ee.Message, ee.StackTrace);
                    }
                }
            );
        }

        System.Threading.Timer timer;

        /// <summary>
        /// 定时执行推送
        /// </summary>
        void Timer()
        {
            this.OnLog("定时器已开启");

            DateTime now = DateTime.Now;
            DateTime tomorrow = DateTime.Now.AddDays(1);
            //第二天
            DateTime newTomorrow = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day);
            // Delay until the next local midnight, e.g. started at 22:30 gives 1h30m = 5,400,000
            // ms, then it repeats every 86,400,000 ms.
            TimeSpan ts = newTomorrow - now;
            timer = new System.Threading.Timer(
                w =>
                {
                    // monthPath stays null until the first group message, so nothing is mailed
                    // before then.
                    if (config.AllMessage && monthPath != null)
                    {
                        this.OnLog("自动发送邮件");
                        // Attaches every file in the current month folder; the subject date is the
                        // day that just ended.
                        this.SendMail(Config.EmailAccount, string.Format("[AzQQBot] 自动发送 - {0}", DateTime.Now.AddDays(-1).ToShortDateString()), "", Directory.GetFiles(monthPath));
                    }
                }
            , null, (long)ts.TotalMilliseconds, 1000 * 24 * 3600);
        }

        void wwbotBase1_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            DateTime now = DateTime.Now;
            // Only the date is compared, so crossing midnight or a month boundary recomputes the
            // folder.
            if (now.Year != this.now.Year || now.Month != this.now.Month || now.Day != this.now.Day)
            {
                this.now = now;
                var dir = Util.MapPath(@"Temp\抢红包", true);
                dir = Path.Combine(dir, this.now.ToString("yyyyMM"));
                monthPath = Util.MapPath(dir, true);
            }

            // One file per group ExternalId in the month folder; every day of that month appends
            // to it.
            string file = Path.Combine(monthPath, string.Format("{0}.log", e.Cluster.ExternalId));

            string content = string.Format("[{0}({1}) {2}({3}) {4}] {5}\r\n", e.Cluster.Name, e.Cluster.ExternalId, e.ClusterMember.Nick, e.ClusterMember.QQ, e.Message, now);

            save(file, content);

            //存在关键字时发送群信息
            if (config.Key && System.Text.RegularExpressions.Regex.IsMatch(e.Message, config.Pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                SendAdminQQMessage(content);
                Thread.Sleep(1000);
            }
        }
    }
}
