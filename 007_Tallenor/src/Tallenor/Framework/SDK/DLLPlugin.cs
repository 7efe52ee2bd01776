/*
 * Loads a native plugin library through kernel32, turns each client event into a delimited text
 * message for the library's exported receive function, and carries out the commands the library
 * writes back. Every event handler calls CallDllFun. CallDllFun has CreateStructMSG build the
 * message, load the library on first need and call Receive under a lock shared by every instance.
 * It then passes the reply to HandleMsgGroup, which splits it into lines, and SplitMsg turns each
 * line into a client call. The handle in iModuleText and the Receive delegate are set and cleared
 * together. The constructor reads the plugin's Info and unloads it again, and Start and Stop
 * attach and detach the same set of handlers.
 */
using Tallenor.Framework.Data;
using Tallenor.Framework.Entities;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// One instance wraps one library file, and each plugin call's reply decides whether the
    /// triggering event is cancelled.
    /// </summary>
    public class DLLPlugin : Plugin
    {
        #region 函数声明
        /// <summary>
        /// The module handle is pointer-sized; zero means the load failed.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        /// <summary>
        /// Looks up an exported function by name in a loaded module and returns IntPtr.Zero when
        /// the export is absent.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

        /// <summary>
        /// Unloads the module; any function pointer taken from it must not be called afterwards.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hwnd);

        #endregion

        /// <summary>
        /// 接口函数声明
        /// </summary>
        public Receive Receive;

        /// <summary>
        /// Handle of the loaded library. Zero means not loaded, and it is reset to zero on unload
        /// so the next call loads the library again.
        /// </summary>
        private IntPtr iModuleText;

        /// <summary>
        /// Static, so one lock covers every DLLPlugin in the process and only one plugin's Receive
        /// runs at any moment.
        /// </summary>
        private static object obj = new object();

        /// <summary>
        /// 组件版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 初始化一个新的组件类
        /// </summary>
        public DLLPlugin() : base()
        {

        }

        /// <summary>
        /// 载入组件
        /// </summary>
        /// <returns></returns>
        private bool LoadDlpPlugin()
        {
            // A nonzero handle means the library is already mapped, so it is not loaded a second
            // time.
            if (iModuleText != IntPtr.Zero)
                return true;
            // FileName must be set before this runs; the constructor assigns it before the first
            // call.
            string dllFile = Path.Combine(Plugin.PluginPath, FileName);
            if (File.Exists(dllFile))
            {
                // The full path is passed, so the library is resolved from the plugin folder
                // rather than the search path.
                iModuleText = LoadLibrary(dllFile);
                if (iModuleText != IntPtr.Zero)
                {
                    // The entry point is looked up under the export name held in
                    // GlobalString.Receive.
                    IntPtr ptrReceive = GetProcAddress(iModuleText, GlobalString.Receive);
                    if (ptrReceive != IntPtr.Zero)
                    {
                        // The delegate wraps a raw pointer into the module, so it is only valid
                        // while iModuleText stays loaded.
                        Receive = (Receive)Marshal.GetDelegateForFunctionPointer(ptrReceive, typeof(Receive));
                        return true;
                    }
                }
            }
            // Reached when the file is missing, LoadLibrary returns zero, or the export is not
            // found.
            return false;
        }

        /// <summary>
        /// 卸载组件
        /// </summary>
        private void ExitDlpPlugin()
        {
            // The delegate is cleared before the module is freed, so no later call can jump into
            // unmapped code. CreateStructMSG sees the null and loads the library again.
            Receive = null;
            if (iModuleText != IntPtr.Zero)
            {
                FreeLibrary(iModuleText);
                iModuleText = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 初始化一个新的组件类
        /// </summary>
        /// <param name="client"></param>
        /// <param name="dllFile"></param>
        public DLLPlugin(QQClient client, string dllFile) : this()
        {
            // Sets the client and file, then sends the Info request; the reply's Info line fills
            // PluginName, Description, Version and Author through SplitMsg. The library is then
            // released, so an idle plugin does not stay loaded.
            try
            {
                this.InitQQClient(client);
                this.FileName = dllFile;
                this.CallDllFun(GlobalString.Name, GlobalString.Info);
                this.ExitDlpPlugin();
            }
            catch (Exception ex)
            {
                // CallDllFun catches its own errors, so this mainly covers InitQQClient and the
                // unload. On failure the object still exists, but its metadata may be empty.
                this.OnLog(GlobalString.LoadError, ex.Message);
            }
        }

        #region 实现抽象方法
        public override bool Install()
        {
            // The plugin is told about the install and the account number in User.QQ before the
            // base class records it.
            this.CallDllFun(GlobalString.Name, GlobalString.Install, GlobalString.QQ, User.QQ);
            return base.Install();
        }

        public override bool Start()
        {
            // Start is sent with the account number and the cookie header for
            // GlobalString.CookieURL before any handler is attached, so the plugin sees Start
            // before any event.
            this.CallDllFun(GlobalString.Name, GlobalString.Start, GlobalString.QQ, User.QQ, GlobalString.Cookies, User.Cookies.GetCookieHeader(new Uri(GlobalString.CookieURL)));
            // Every handler attached here must be removed in Stop; otherwise a Stop and Start
            // cycle leaves a handler attached twice, and the plugin gets each of those events
            // twice.
            this.AddedToCluster += this.AddedToClusterHandler;
            this.AddedToClusterInvite += this.AddedToClusterInviteHandler;
            this.AddMeFriend += this.AddMeFriendHandler;
            this.AddMeFriendNeedAuth += this.AddMeFriendNeedAuthHandler;
            this.AddToClusterNeedAuth += this.AddToClusterNeedAuthHandler;
            this.CardChanged += this.CardChangedHandler;
            this.ClusterAdminChanged += this.ClusterAdminChangedHandler;
            this.KeepAlive += this.KeepAliveHandler;
            this.LoginSuccessed += this.LoginSuccessedHandler;
            this.LostConnection += this.LostConnectionHandler;
            this.MemberExitCluster += this.MemberExitClusterHandler;
            this.QQLevel += this.QQLevelHandler;
            this.ReceiveSubjectIM += this.ReceiveSubjectIMHandler;
            this.ReceiveClusterIM += this.ReceiveClusterIMHandler;
            this.ReceiveNormalIM += this.ReceiveNormalIMHandler;
            this.ReceiveTempIM += this.ReceiveTempIMHandler;
            this.ReceiveVibration += this.ReceiveVibrationHandler;
            this.RejectJoinCluster += this.RejectJoinClusterHandler;
            this.SignatureChanged += this.SignatureChangedHandler;
            this.StatusChanged += this.StatusChangedHandler;
            this.ClusterEvent += this.ClusterEventHandler;
            this.SilencedQQEvent += this.SilencedQQEventHandler;
            this.QQPayEvent += this.QQPayEventHandler;
            this.SignQQEvent += this.SignQQEventHandler;
            this.RecallQQEvent += this.RecallEventHandler;
            return base.Start();
        }

        public override bool ShowForm()
        {
            this.CallDllFun(GlobalString.Name, GlobalString.ShowForm, GlobalString.QQ, User.QQ);
            return base.ShowForm();
        }

        public override bool Stop()
        {
            // Handlers are detached before the plugin's Stop call, so no event reaches the plugin
            // after it has been told to stop.
            this.AddedToCluster -= this.AddedToClusterHandler;
            this.AddedToClusterInvite -= this.AddedToClusterInviteHandler;
            this.AddMeFriend -= this.AddMeFriendHandler;
            this.AddMeFriendNeedAuth -= this.AddMeFriendNeedAuthHandler;
            this.AddToClusterNeedAuth -= this.AddToClusterNeedAuthHandler;
            this.CardChanged -= this.CardChangedHandler;
            this.ClusterAdminChanged -= this.ClusterAdminChangedHandler;
            this.KeepAlive -= this.KeepAliveHandler;
            this.LoginSuccessed -= this.LoginSuccessedHandler;
            this.LostConnection -= this.LostConnectionHandler;
            this.MemberExitCluster -= this.MemberExitClusterHandler;
            this.QQLevel -= this.QQLevelHandler;
            this.ReceiveSubjectIM -= this.ReceiveSubjectIMHandler;
            this.ReceiveClusterIM -= this.ReceiveClusterIMHandler;
            this.ReceiveNormalIM -= this.ReceiveNormalIMHandler;
            this.ReceiveTempIM -= this.ReceiveTempIMHandler;
            this.ReceiveVibration -= this.ReceiveVibrationHandler;
            this.RejectJoinCluster -= this.RejectJoinClusterHandler;
            this.SignatureChanged -= this.SignatureChangedHandler;
            this.StatusChanged -= this.StatusChangedHandler;
            this.ClusterEvent -= this.ClusterEventHandler;
            this.SilencedQQEvent -= this.SilencedQQEventHandler;
            this.QQPayEvent -= this.QQPayEventHandler;
            this.SignQQEvent -= this.SignQQEventHandler;
            this.RecallQQEvent -= this.RecallEventHandler;
            this.CallDllFun(GlobalString.Name, GlobalString.Stop, GlobalString.QQ, User.QQ);
            return base.Stop();
        }

        public override bool UnInstall()
        {
            this.CallDllFun(GlobalString.Name, GlobalString.UnInstall, GlobalString.QQ, User.QQ);
            // The plugin is told about the uninstall first and then unloaded, because the call
            // needs the library still mapped.
            this.ExitDlpPlugin();
            return base.UnInstall();
        }

        #endregion

        #region 处理事件函数
        /// <summary>
        /// Each handler sends its own event name and key/value fields. It sets e.Cancel to
        /// CallDllFun's result, which is true whenever the plugin replied with separator-bearing
        /// text.
        /// </summary>
        private void RecallEventHandler(object sender, RecallEventArgs e)
        {
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.RecallEvent, GlobalString.GroupNumber, e.ClusterIM.Cluster.ExternalId, GlobalString.QQ, e.ClusterIM.ClusterMember.QQ, GlobalString.Message, e.ClusterIM.Message);
        }
        private void QQPayEventHandler(object sender, QQPayEventArgs e)
        {
            Friend friend = this.GetFriend(e.QQ);
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.QQPayEvent, GlobalString.QQ, e.QQ, GlobalString.Fee, e.Fee, GlobalString.Intro, e.Intro, GlobalString.ID, e.Id);
        }

        private void ClusterEventHandler(object sender, ClusterEventArgs e)
        {
            Cluster cluster = e.Cluster;
            Friend friend = this.GetFriend(e.QQ);
            // The sender comes from GetFriend(e.QQ), so the number and nickname are those of the
            // looked-up Friend, and the raw event XML is passed as is.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ClusterEvent, GlobalString.GroupNumber, cluster.ExternalId, GlobalString.GroupName, cluster.Name, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.MessageXML, e.XML);
        }

        private void StatusChangedHandler(object sender, StatusChangedQQEventArgs e)
        {
            Friend self = e.friend;
            // The friend is looked up again by number for the nickname. The status goes out as the
            // enum's ToString text.
            Friend friend = this.GetFriend(self.QQ);
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.StatusChanged, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.Status, e.friend.QQStatus.ToString());
        }

        private void SignatureChangedHandler(object sender, SignatureChangedQQEventArgs e)
        {
            Friend self = e.friend;
            Friend friend = this.GetFriend(self.QQ);
            // Only the Sig text of the new signature is sent.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.SignatureChanged, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.Signature, e.friend.Signature.Sig);
        }

        private void RejectJoinClusterHandler(object sender, RejectJoinClusterQQEventArgs e)
        {
            Cluster cluster = e.Cluster;
            // The sender fields describe the admin who rejected the request, looked up as a friend
            // by number.
            Friend friend = this.GetFriend(e.ClusterMemberAdmin.QQ);
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.RejectJoinCluster, GlobalString.GroupNumber, cluster.ExternalId, GlobalString.GroupName, cluster.Name, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.Message, e.Message);
        }

        private void ReceiveVibrationHandler(object sender, ReceiveVibrationQQEventArgs e)
        {
            Friend friend = this.GetFriend(e.QQ);
            // e.First is written with the AppendFormat default formatting for its type.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ReceiveVibration, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.First, e.First);
        }

        private void ReceiveTempIMHandler(object sender, ReceiveTempIMQQEventArgs e)
        {
            Friend friend = this.GetFriend(e.QQ);
            // The group number of the temporary session is sent next to the sender, so the plugin
            // can reply with SendTempMessage.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ReceiveTempIM, GlobalString.GroupNumber, e.ExternalId, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.Message, e.Message);
        }

        private void ReceiveNormalIMHandler(object sender, ReceiveNormalIMQQEventArgs e)
        {
            Friend friend = this.GetFriend(e.QQ);
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ReceiveNormalIM, GlobalString.QQ, friend.QQ, GlobalString.Card, friend.NickName, GlobalString.Message, e.Message);
        }

        private void ReceiveSubjectIMHandler(object sender, ReceiveSubjectIMQQEventArgs e)
        {
            // The raw ids from the event are sent under the MemberGroupNumber key with no friend
            // lookup.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ReceiveSubjectIM, GlobalString.MemberGroupNumber, e.ClusterId, GlobalString.QQ, e.QQ, GlobalString.Message, e.Message);
        }

        private void ReceiveClusterIMHandler(object sender, ReceiveClusterIMQQEventArgs e)
        {
            Cluster cluster = e.Cluster;
            ClusterMember clusterMember = e.ClusterMember;
            // The member's nickname and group card are sent as separate Nick and MemberCard
            // fields.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ReceiveClusterIM, GlobalString.GroupNumber, cluster.ExternalId, GlobalString.GroupName, cluster.Name, GlobalString.QQ, clusterMember.QQ, GlobalString.Nick, clusterMember.Nick, GlobalString.MemberCard, clusterMember.Card, GlobalString.Message, e.Message);
        }

        private void QQLevelHandler(object sender, QQLevelQQEventArgs e)
        {
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.QQLevel, GlobalString.VIP, e.VIP, GlobalString.Level, e.Level, GlobalString.ActiveDays, e.ActiveDays, GlobalString.UpgradeDays, e.UpgradeDays);
        }

        private void MemberExitClusterHandler(object sender, MemberExitClusterQQEventArgs e)
        {
            // The event name depends on whether an admin member is attached. With one,
            // MemberExitCluster is sent with the admin's fields; without one, MemberQuitCluster is
            // sent with only the member's fields.
            if (null != e.ClusterMemberAdmin)
            {
                e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.MemberExitCluster, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.ClusterMember.QQ, GlobalString.Card, e.ClusterMember.Nick, GlobalString.MemberCard, e.ClusterMember.Card, GlobalString.AdminQQ, e.ClusterMemberAdmin.QQ, GlobalString.AdminCard, e.ClusterMemberAdmin.Nick, GlobalString.AdminMemberCard, e.ClusterMemberAdmin.Card);
            }
            else
            {
                e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.MemberQuitCluster, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.ClusterMember.QQ, GlobalString.Card, e.ClusterMember.Nick, GlobalString.MemberCard, e.ClusterMember.Card);
            }
        }

        private void LoginSuccessedHandler(object sender, LoginSuccessedQQEventArgs e)
        {
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.LoginSuccessed, GlobalString.QQ, User.QQ);
        }

        private void LostConnectionHandler(object sender, LostConnectionQQEventArgs e)
        {
            // The disconnect message is passed to the plugin along with the account number.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.LostConnection, GlobalString.QQ, User.QQ, GlobalString.Message, e.Message);
        }

        private void KeepAliveHandler(object sender, KeepAliveQQEventArgs e)
        {
            // The cookie header and Bkn are sent on every keep-alive, so the plugin always holds
            // current values; CallDllFun masks both keys in its log.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.KeepAlive, GlobalString.CountNumber, e.AliveCount, GlobalString.ServerTime, e.ServerTime, GlobalString.Cookies, User.Cookies.GetCookieHeader(new Uri(GlobalString.CookieURL)), GlobalString.BKN, User.Bkn);
        }

        private void ClusterAdminChangedHandler(object sender, ClusterAdminChangedQQEventArgs e)
        {
            // IsAdmin() is a bool, so it reaches the plugin as the text True or False.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.ClusterAdminChanged, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.ClusterMember.QQ, GlobalString.Card, e.ClusterMember.Nick, GlobalString.MemberCard, e.ClusterMember.Card, GlobalString.IsAdmin, e.ClusterMember.IsAdmin());
        }

        private void CardChangedHandler(object sender, CardChangedQQEventArgs e)
        {
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.CardChanged, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.ClusterMember.QQ, GlobalString.Card, e.ClusterMember.Nick, GlobalString.MemberCard, e.ClusterMember.Card);
        }

        private void AddToClusterNeedAuthHandler(object sender, AddToClusterNeedAuthQQEventArgs e)
        {
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.AddToClusterNeedAuth, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.QQ, GlobalString.Message, e.Message);
        }

        private void AddMeFriendNeedAuthHandler(object sender, AddMeFriendNeedAuthQQEventArgs e)
        {
            Friend friend = GetFriend(e.QQ);
            // The number comes from the event and the nickname from the friend lookup.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.AddMeFriendNeedAuth, GlobalString.QQ, e.QQ, GlobalString.Card, friend.NickName, GlobalString.Message, e.Message);
        }

        private void AddMeFriendHandler(object sender, AddMeFriendQQEventArgs e)
        {
            Friend friend = this.GetFriend(e.QQ);
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.AddMeFriend, GlobalString.QQ, e.QQ, GlobalString.Card, friend.NickName);
        }

        private void AddedToClusterInviteHandler(object sender, AddedToClusterInviteQQEventArgs e)
        {
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.AddedToClusterInvite, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.ClusterMemberAdmin.QQ, GlobalString.Nick, e.ClusterMemberAdmin.Nick);
        }

        private void AddedToClusterHandler(object sender, AddedToClusterQQEventArgs e)
        {
            // Both the member who joined and the admin who approved are sent, each with number,
            // nickname and card.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.AddedToCluster, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.GroupName, e.Cluster.Name, GlobalString.QQ, e.ClusterMember.QQ, GlobalString.Nick, e.ClusterMember.Nick, GlobalString.MemberCard, e.ClusterMember.Card, GlobalString.AdminQQ, e.ClusterMemberAdmin.QQ, GlobalString.AdminNick, e.ClusterMemberAdmin.Nick, GlobalString.AdminMemberCard, e.ClusterMemberAdmin.Card);
        }

        private void SilencedQQEventHandler(object sender, SilencedQQEventArgs e)
        {
            // The mute duration goes out unchanged in e.Time, together with the admin who set it.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.SilencedQQEvent, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.QQ, e.QQ, GlobalString.Time, e.Time, GlobalString.AdminQQ, e.ClusterMemberAdmin.QQ);
        }

        private void SignQQEventHandler(object sender, SignQQEventArgs e)
        {
            // Only the group number and the sign message are sent.
            e.Cancel = this.CallDllFun(GlobalString.Name, GlobalString.SignQQEvent, GlobalString.GroupNumber, e.Cluster.ExternalId, GlobalString.Message, e.Message);
        }

        #endregion

        #region 回调函数
        /// <summary>
        /// 回调函数直接处理器
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool CallDllFun(params object[] args)
        {
            // By the callers' convention, args holds alternating key/value items. args[0] is the
            // GlobalString.Name key and args[1] is the event name.
            try
            {
                // Events whose name equals GlobalString.KeepAlive are sent without being logged.
                if (!GlobalString.KeepAlive.Equals(args[1]))
                {
                    // A copy is masked, so the values sent to the plugin stay intact; a shallow
                    // clone is enough because only array slots are replaced.
                    object[] logArgs = (object[])args.Clone();
                    // Only keys at even indexes are checked. For six items, indexes 0, 2 and 4 are
                    // tested, and if index 4 is the Cookies key, index 5 is logged as ***. The i +
                    // 1 bound skips a trailing key that has no value.
                    for (int i = 0; i + 1 < logArgs.Length; i += 2)
                    {
                        if (GlobalString.Cookies.Equals(logArgs[i]) || GlobalString.BKN.Equals(logArgs[i]))
                            logArgs[i + 1] = "***";
                    }
                    this.OnLog(GlobalString.SendLog, string.Join(GlobalString.Space, logArgs));//显示输出内容
                }
                string msg = null;
                // Only the native call is serialized, so messages from different plugins never
                // enter Receive at the same time.
                lock (DLLPlugin.obj)
                {
                    msg = CreateStructMSG(args);//傳入一個StructMSG
                }
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    OnLog(GlobalString.ReceiveLog, msg);
                }
                // The commands run after the lock is released, so a Sleep or a broadcast loop in a
                // reply does not block other plugins' calls.
                string buf = HandleMsgGroup(msg);
                // Any non-blank reply containing the line or field separator counts as handled. A
                // bare word with neither separator gives false, so the event is not cancelled.
                if (!string.IsNullOrWhiteSpace(msg) && (msg.Contains(GlobalString.LineSplit) || msg.Contains(GlobalString.Split)))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the method returns false, so the event continues as if
                // the plugin had not replied.
                OnLog(GlobalString.CallError, ex.Message, ex.StackTrace);
            }
            return false;
        }

        private string CreateStructMSG(params object[] args)
        {
            try
            {
                // The account number opens the message, and each pair follows as |key|value|; a
                // null value writes only |key|. With account 10001 and (k1, v1, k2, null), the
                // message is |10001||k1|v1||k2|.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("|{0}|", User.QQ);
                // Callers must pass whole pairs; an odd count makes args[i + 1] throw, and the
                // catch below logs it and returns null.
                for (int i = 0; i < args.Length; i += 2)
                {
                    if (args[i + 1] == null)
                    {
                        sb.AppendFormat("|{0}|", args[i]);
                    }
                    else
                    {
                        sb.AppendFormat("|{0}|{1}|", args[i], args[i + 1]);
                    }
                }
                // The capacity sets the reply buffer available to the plugin when the builder is
                // marshalled to native code.
                StringBuilder bufResult = new StringBuilder(10240);
                // After the constructor or UnInstall unloads the library, the first call reloads
                // it here. If loading fails, Receive stays null, the next line throws, and the
                // catch returns null.
                if (null == Receive)
                {
                    this.LoadDlpPlugin();
                }
                // The plugin reads the request from sb and writes its reply into bufResult.
                this.Receive(sb, bufResult);
                if (null != bufResult)
                {
                    return bufResult.ToString();
                }
            }
            catch (Exception e)
            {
                // Errors from building, loading or the native call are logged here and null is
                // returned.
                OnLog(GlobalString.ReceiveError, e.Message, e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// 处理队列
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        string HandleMsgGroup(string data)
        {
            try
            {
                // The reply is split into command lines with empty lines dropped, and the lines
                // run in order. If a command throws, the lines after it are skipped and HandleMsg
                // is returned instead of NoProblem.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    data.Trim().Split(new string[] { GlobalString.LineSplit }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(SplitMsg);
                }
                return GlobalString.NoProblem;
            }
            catch (Exception e)
            {
                OnLog(GlobalString.HandleError, e.Message, e.StackTrace);
            }
            return GlobalString.HandleMsg;
        }

        /// <summary>
        /// 处理消息分割处理
        /// </summary>
        /// <param name="text"></param>
        void SplitMsg(string text)
        {
            // Empty fields are kept so that positional arguments stay at fixed indexes; a blank
            // field stays blank rather than shifting later fields left.
            string[] p = text.Trim().Split(new string[] { GlobalString.Split }, StringSplitOptions.None);
            if (null == p || 0 == p.Length)
            {
                return;
            }

            // p[0] names the command and the rest are positional arguments. Missing fields or text
            // that does not parse throw out to HandleMsgGroup, which logs the error and drops the
            // remaining lines.
            switch (p[0])
            {
                // The constructor's Info request is answered here, filling the metadata from four
                // fields in fixed order.
                case GlobalString.Info:
                    this.PluginName = p[1];
                    this.Description = p[2];
                    this.Version = p[3];
                    this.Author = p[4];
                    break;
                case GlobalString.AddFriend:
                    this.AddFriend(uint.Parse(p[1]), p[2]);
                    break;
                case GlobalString.AgreeAddedToClusterInvite:
                    this.AgreeAddedToClusterInvite(uint.Parse(p[1]), bool.Parse(p[2]), p[3]);
                    break;
                case GlobalString.AgreeFriendInvite:
                    this.AgreeFriendInvite(uint.Parse(p[1]), byte.Parse(p[2]), p[3]);
                    break;
                case GlobalString.AgreeJoinCluster:
                    this.AgreeJoinCluster(uint.Parse(p[1]), uint.Parse(p[2]), bool.Parse(p[3]), p[4]);
                    break;
                case GlobalString.ChangeQQStatus:
                    // Enum parsing takes a member name or a numeric string and is case-sensitive;
                    // unknown text throws.
                    this.ChangeQQStatus((QQStatus)QQStatus.Parse(typeof(QQStatus), p[1]), "");
                    break;
                case GlobalString.ExitCluster:
                    this.ExitCluster(uint.Parse(p[1]));
                    break;
                case GlobalString.GetCluster:
                    this.GetCluster(uint.Parse(p[1]));
                    break;
                case GlobalString.GetClusterMemberInfo:
                    this.GetClusterMemberInfo(uint.Parse(p[1]), uint.Parse(p[2]));
                    break;
                case GlobalString.GetFriend:
                    // The command goes through the same GetFriend call the handlers use, and its
                    // result is discarded.
                    this.GetFriend(uint.Parse(p[1]));
                    break;
                case GlobalString.JoinCluster:
                    this.JoinCluster(uint.Parse(p[1]), p[2]);
                    break;
                case GlobalString.Logout:
                    this.Logout();
                    break;
                case GlobalString.ModifyMemberCard:
                    this.ModifyMemberCard(uint.Parse(p[1]), uint.Parse(p[2]), p[3]);
                    break;
                case GlobalString.ModifySignature:
                    this.ModifySignature(p[1]);
                    break;
                case GlobalString.RemoveMember:
                    // The fourth argument to RemoveMember is always true; the plugin controls only
                    // the first three.
                    this.RemoveMember(uint.Parse(p[1]), uint.Parse(p[2]), bool.Parse(p[3]), true);
                    break;
                case GlobalString.SendClusterMessage:
                    // A first argument of 1 sends the message to every cluster in User.Clusters,
                    // pausing 1000 ms after each. For three clusters, that blocks the calling
                    // event thread for about three seconds. Any other value is taken as the target
                    // group number.
                    if (1 == uint.Parse(p[1]))
                    {
                        base.User.Clusters.ForEach(c =>
                        {
                            this.SendClusterMessage(c.ExternalId, uint.Parse(p[2]), p[3], null, true, true);
                            Thread.Sleep(1000);
                        });
                        break;
                    }
                    this.SendClusterMessage(uint.Parse(p[1]), uint.Parse(p[2]), p[3], null, true, true);
                    break;
                case GlobalString.SendMessage:
                    // The last argument is always false for direct messages.
                    this.SendMessage(uint.Parse(p[1]), p[2], null, false);
                    break;
                case GlobalString.SendOfflineFile:
                    this.SendOfflineFile(uint.Parse(p[1]), p[2]);
                    break;
                case GlobalString.SendTempMessage:
                    this.SendTempMessage(uint.Parse(p[1]), uint.Parse(p[2]), p[3], null);
                    break;
                case GlobalString.SendVerifyCode:
                    this.SendVerifyCode(p[1]);
                    break;
                case GlobalString.SendVibration:
                    this.SendVibration(uint.Parse(p[1]));
                    break;
                case GlobalString.Silenced:
                    this.Silenced(uint.Parse(p[1]), uint.Parse(p[2]), uint.Parse(p[3]));
                    break;
                case GlobalString.Sleep:
                    // The delay runs on the thread that raised the event, so later commands in the
                    // same reply wait for it.
                    Thread.Sleep(int.Parse(p[1]));
                    break;
                case GlobalString.SilencedALL:
                    this.SilencedALL(uint.Parse(p[1]), bool.Parse(p[2]));
                    break;
                // Lets a plugin reply with text that contains a separator, so the event is
                // cancelled, while nothing else happens.
                case GlobalString.Ignore:
                    break;
                default:
                    {
                        // Unrecognized command names are logged and skipped; the remaining lines
                        // still run.
                        this.OnLog(GlobalString.UnknownCommand, p[0]);
                        break;
                    }
            }
        }
        #endregion
    }
}
