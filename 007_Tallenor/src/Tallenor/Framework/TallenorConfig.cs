/*
 * Holds the host's settings as one object whose properties a Windows Forms property grid shows,
 * grouped by the Category attributes and labelled by DisplayName and Description. The instance
 * constructor sets defaults: some strings come from the string table, several switches are set on
 * or off, lists start empty, and the port and XML timer get fixed numbers. The static constructor
 * then fills the shared Me instance once through FromFile<TallenorConfig>, and the rest of the
 * host reads and changes settings through that one object. Each property reads or writes only its
 * own private field, so no setting depends on another and call order doesn't matter after Me is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Drawing.Design;

namespace Tallenor.Framework
{
    /// <summary>
    /// Every property here is a plain pass-through to a private field: the getter returns it and
    /// the setter stores the new value without checks, conversion or change notification. Range,
    /// format and null rules are therefore left to whatever code reads the settings.
    /// </summary>
    public class TallenorConfig : PluginConfig
    {
        /// <summary>
        /// 机器人配置信息实例对象
        /// </summary>
        public static readonly TallenorConfig Me;

        #region 配置字段

        /// <summary>
        /// Filled from the string table in the constructor and hidden from the grid through its
        /// property.
        /// </summary>
        private string qqProtocol;

        private string protocol;

        /// <summary>
        /// Not set by the constructor, so it stays null until it is assigned or loaded.
        /// </summary>
        private string server;

        /// <summary>
        /// The mail fields are not set by the constructor, so SMTP, account, password and sender
        /// name start null and SSL starts false.
        /// </summary>
        private string smtp;

        /// <summary>
        /// Starts at 25 from the constructor, not at the int default of 0.
        /// </summary>
        private int emailPort;

        private string emailAccount;

        private string emailPassword;

        private string emailNick;

        private bool ssl;

        /// <summary>
        /// Text that the Description treats as a regular expression; nothing in this class compiles
        /// or checks it.
        /// </summary>
        private string extcreditsVal;

        private bool globalExtcredits;

        /// <summary>
        /// One entry per line of the default text from the string table; see the split in the
        /// constructor.
        /// </summary>
        private List<string> extcreditsType;

        /// <summary>
        /// Held as uint, so each entry can be 0 to 4294967295 and negative numbers can't be stored.
        /// </summary>
        private List<uint> adminQQs;

        private bool exitSubject;

        private bool silencedExitCluster;

        private bool cacheImage;

        private bool autoChangeQQ;

        /// <summary>
        /// Not set by the constructor, so it starts at 0, and AutoChangeQQ starts false.
        /// </summary>
        private int restartTime;

        /// <summary>
        /// Starts as an empty list; going by its Description, the entries are hours of the day.
        /// </summary>
        private List<int> restart;

        /// <summary>
        /// Starts at 0 because the constructor leaves it alone.
        /// </summary>
        private int changeRobotTime;

        private bool showLog;

        private bool saveLog;

        private bool offlineMessage;

        private bool sendQQMessage;

        private bool sendClusterMessage;

        private bool sendTempMessage;

        private bool sendSubjectMessage;

        private bool sendAudio;

        /// <summary>
        /// Starts empty; by its Description, these are hours when no messages are sent.
        /// </summary>
        private List<int> sleepTime;

        /// <summary>
        /// StartSleep and QueueSend both start at 0, since the constructor doesn't touch them.
        /// </summary>
        private int startSleep;

        private int queueSend;

        private bool clusterXML;

        private bool friendXML;

        /// <summary>
        /// The only XML setting given a non-zero default, 30; ClusterXML and FriendXML start false.
        /// </summary>
        private int autoXMLTime;

        /// <summary>
        /// Captcha service login; both fields start null.
        /// </summary>
        private string rkUser;

        private string rkPassword;

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造
        /// </summary>
        public TallenorConfig()
        {
            // Numeric keys into StringResources.StringTable, so the default text comes from the
            // table rather than from literals here.
            QQProtocol = StringResources.StringTable.GetString(15146);
            Protocol = StringResources.StringTable.GetString(2430);

            // Logging defaults are show on and save off.
            ShowLog = true;
            SaveLog = false;

            OfflineMessage = false;

            // Discussion groups are not left automatically, but a silenced group is left by
            // default.
            ExitSubject = false;
            SilencedExitCluster = true;

            CacheImage = true;

            // All four message kinds are allowed by default, and SendAudio too.
            SendQQMessage = true;
            SendClusterMessage = true;
            SendTempMessage = true;
            SendSubjectMessage = true;

            SendAudio = true;

            // The lists start empty rather than null, so readers can enumerate them at once; a
            // setter or a load can still put null there.
            SleepTime = new List<int>();
            Restart = new List<int>();

            AdminQQs = new List<uint>();

            // A regular-expression text taken from the string table by key.
            ExtcreditsVal = StringResources.StringTable.GetString(15164);
            // Splitting only on '\n' leaves any '\r' on the entries and turns blank lines into
            // entries. For example, "a\r\n\r\nb" becomes three entries: "a\r", "\r" and "b".
            ExtcreditsType = StringResources.StringTable.GetString(15210).Split(new char[] { '\n' }).ToList<string>();

            // The usual port shown in the grid is 25, matching the Description.
            EmailPort = 25;

            // Any int setting not named in this constructor keeps 0: RestartTime, ChangeRobotTime,
            // StartSleep and QueueSend.
            AutoXMLTime = 30;
        }

        #endregion
        /// <summary>
        /// Browsable(false) hides the property only from the property grid; it stays public and can
        /// still be read and set in code.
        /// </summary>
        [Browsable(false)]
        public string QQProtocol
        {
            get
            {
                return qqProtocol;
            }
            set
            {
                qqProtocol = value;
            }
        }

        [Browsable(false)]
        public string Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
            }
        }

        /// <summary>
        /// Hidden like QQProtocol and never given a default here.
        /// </summary>
        [Browsable(false)]
        public string Server
        {
            get
            {
                return server;
            }
            set
            {
                server = value;
            }
        }

        /// <summary>
        /// 发邮件使用的SMTP服务器
        /// </summary>
        [DisplayName("SMTP"),
        Description("推荐使用163、qq邮箱，新号可能没有SMTP权限或者需要去开启\r\n例如：\r\nSMTP：smtp.163.com\r\n管理员邮箱：xxx@163.com\r\n邮箱密码：xxx\r\n发件人：QQ机器人\r\n使用SSL：false\r\n把上面的xxx改成你的邮箱账号和密码即可"),
        Category("邮件服务器")]
        public string SMTP
        {
            get
            {
                return smtp;
            }
            set
            {
                smtp = value;
            }
        }

        /// <summary>
        /// 发件服务器端口
        /// </summary>
        [DisplayName("邮件服务器端口"),
        Description("通常是25"),
        Category("邮件服务器")]
        public int EmailPort
        {
            get
            {
                return emailPort;
            }
            // Any int is stored, including 0 or a negative port; nothing here keeps it within 1 to
            // 65535.
            set
            {
                emailPort = value;
            }
        }

        /// <summary>
        /// 机器人发邮件的邮箱账号
        /// </summary>
        [DisplayName("邮箱账号"),
        Description("推荐使用163、qq邮箱，方便机器人软件需要发送邮件时使用"),
        Category("邮件服务器")]
        public string EmailAccount
        {
            get
            {
                return emailAccount;
            }
            set
            {
                emailAccount = value;
            }
        }

        /// <summary>
        /// 机器人发邮件的邮箱密码
        /// </summary>
        [DisplayName("邮箱密码"),
        Description("如果QQ邮箱设置独立密码，请填写独立密码"),
        Category("邮件服务器")]
        public string EmailPassword
        {
            get
            {
                return emailPassword;
            }
            set
            {
                emailPassword = value;
            }
        }

        /// <summary>
        /// 邮件发送人的昵称
        /// </summary>
        [DisplayName("发件人"),
        Description("对方收到邮件时看到的名字"),
        Category("邮件服务器")]
        public string EmailNick
        {
            get
            {
                return emailNick;
            }
            set
            {
                emailNick = value;
            }
        }

        /// <summary>
        /// 邮件服务是否使用SSL协议
        /// </summary>
        [DisplayName("使用SSL"),
        Description("邮件服务器是否使用SSL"),
        Category("邮件服务器")]
        public bool SSL
        {
            get
            {
                return ssl;
            }
            set
            {
                ssl = value;
            }
        }

        /// <summary>
        /// 可接受的积分变量格式
        /// </summary>
        [DisplayName("积分变量"),
        Description("发送消息内容带该变量，可以对用户的积分进行操作，方便插件开发，不用设置为空即可。\r\n正则表达式格式，不懂不要改或者设置为空"),
        Category("积分")]
        public string ExtcreditsVal
        {
            get
            {
                return extcreditsVal;
            }
            // Stored as given, including null or an empty string; any regex check happens where it
            // is used.
            set
            {
                extcreditsVal = value;
            }
        }

        /// <summary>
        /// 是否共用积分，否则各个群的积分不共通
        /// </summary>
        [DisplayName("通用积分"),
        Description("所有群共用积分，开启后，无论在哪个群还是私聊机器人，查询积分结果都一样"),
        Category("积分")]
        public bool GlobalExtcredits
        {
            get
            {
                return globalExtcredits;
            }
            set
            {
                globalExtcredits = value;
            }
        }

        /// <summary>
        /// 可递增积分类型集合，做插件开发时使用
        /// </summary>
        [DisplayName("积分类型"),
        Description("多个积分使用空行分割，积分类型不要随意删除，因为如果别的插件调用被删除的积分会出错，除非你确定积分没有用了才可以删除。默认值：经验\r\n\r\n金钱\r\n\r\n威望"),
        Category("积分"),
        Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public List<string> ExtcreditsType
        {
            get
            {
                return extcreditsType;
            }
            // Assigning replaces the list reference, so code still holding the old list won't see
            // the new entries.
            set
            {
                extcreditsType = value;
            }
        }

        /// <summary>
        /// 管理员QQ列表
        /// </summary>
        [DisplayName("管理员QQ"),
        Description("一行一个QQ，方便插件判断管理员，发送管理员指令时使用\r\n俗称“机主”，机器人主人，很多地方要用"),
        Category("设置"),
        Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public List<uint> AdminQQs
        {
            get
            {
                return adminQQs;
            }
            // Accepts null or a new list; the grid edits this list through the
            // PropertyGridRichText editor named in the attribute.
            set
            {
                adminQQs = value;
            }
        }

        /// <summary>
        /// 机器人自动退出讨论组
        /// </summary>
        [DisplayName("自动退出讨论组"),
        Description("防止别人恶意拉入"),
        Category("设置")]
        public bool ExitSubject
        {
            get
            {
                return exitSubject;
            }
            set
            {
                exitSubject = value;
            }
        }

        /// <summary>
        /// 被禁言后自动退出群
        /// </summary>
        [DisplayName("禁言退群"),
        Description("机器人被禁言或者机器人不是管理被全体禁言时退群"),
        Category("设置")]
        public bool SilencedExitCluster
        {
            get
            {
                return silencedExitCluster;
            }
            set
            {
                silencedExitCluster = value;
            }
        }

        /// <summary>
        /// 使用本地图片缓存
        /// </summary>
        [DisplayName("使用本地图片缓存"),
        Description("不建议使用，可以提高发送速度，但是缓存毕竟不是真实图片，缓存只是一个“图片地址”"),
        Category("设置")]
        public bool CacheImage
        {
            get
            {
                return cacheImage;
            }
            set
            {
                cacheImage = value;
            }
        }

        /// <summary>
        /// 被冻结或屏蔽或挤下线，自动登录下一个号
        /// </summary>
        [DisplayName("自动换号"),
        Description("当机器人被冻结、被屏蔽、被挤下线时自动换号上线，号码需要保存到登录列表里"),
        Category("设置")]
        public bool AutoChangeQQ
        {
            get
            {
                return autoChangeQQ;
            }
            set
            {
                autoChangeQQ = value;
            }
        }

        /// <summary>
        /// 每启动x分钟后重启
        /// </summary>
        [DisplayName("定时重启"),
        Description("设置机器人每次启动x分钟后就重启"),
        Category("设置")]
        public int RestartTime
        {
            get
            {
                return restartTime;
            }
            // Shares the DisplayName "定时重启" with Restart, so the grid shows two rows with the same
            // label in the 设置 category; they differ by property name and Description.
            set
            {
                restartTime = value;
            }
        }

        /// <summary>
        /// 什么时间点重启
        /// </summary>
        [DisplayName("定时重启"),
        Description("设置机器人定时重启，例如：6,18表示早6点和晚6点自动重启"),
        Category("设置"),
        Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public List<int> Restart
        {
            get
            {
                return restart;
            }
            // Values are stored unchecked, so numbers outside 0 to 23 are kept as given.
            set
            {
                restart = value;
            }
        }

        /// <summary>
        /// 每启动x分钟后分钟后更换下一个机器人号码
        /// </summary>
        [DisplayName("更换机器人时间（分钟）"),
        Description("设置机器人每次启动x分钟后就更换登录列表里下一个号码上线"),
        Category("设置")]
        public int ChangeRobotTime
        {
            get
            {
                return changeRobotTime;
            }
            // Minutes before switching to the next login account, by its Description; 0 is the
            // starting value.
            set
            {
                changeRobotTime = value;
            }
        }

        /// <summary>
        /// 机器人是否显示日志
        /// </summary>
        [DisplayName("显示日志"),
        Description(""),
        Category("日志")]
        public bool ShowLog
        {
            get
            {
                return showLog;
            }
            set
            {
                showLog = value;
            }
        }

        /// <summary>
        /// 是否保存日志
        /// </summary>
        [DisplayName("保存日志"),
        Description(""),
        Category("日志")]
        public bool SaveLog
        {
            get
            {
                return saveLog;
            }
            set
            {
                saveLog = value;
            }
        }

        /// <summary>
        /// 机器人被登录后要不要接收处理以前可能没理的离线消息
        /// </summary>
        [DisplayName("处理离线消息"),
        Description("如果机器人长期不用，可能积累很多离线消息，启用该设置可以过滤这些离线消息。还是建议机器人24小时挂机，不要限制。"),
        Category("消息")]
        public bool OfflineMessage
        {
            get
            {
                return offlineMessage;
            }
            set
            {
                offlineMessage = value;
            }
        }

        /// <summary>
        /// 是否允许机器人发送QQ消息
        /// </summary>
        [DisplayName("允许发送QQ消息"),
        Description(""),
        Category("消息")]
        public bool SendQQMessage
        {
            get
            {
                return sendQQMessage;
            }
            set
            {
                sendQQMessage = value;
            }
        }

        /// <summary>
        /// 是否允许机器人发送群消息
        /// </summary>
        [DisplayName("允许发送群消息"),
        Description(""),
        Category("消息")]
        public bool SendClusterMessage
        {
            get
            {
                return sendClusterMessage;
            }
            set
            {
                sendClusterMessage = value;
            }
        }

        /// <summary>
        /// 是否允许机器人发送临时对话
        /// </summary>
        [DisplayName("允许发送临时对话"),
        Description(""),
        Category("消息")]
        public bool SendTempMessage
        {
            get
            {
                return sendTempMessage;
            }
            set
            {
                sendTempMessage = value;
            }
        }

        /// <summary>
        /// 是否允许机器人发送讨论组消息
        /// </summary>
        [DisplayName("允许发送讨论组消息"),
        Description(""),
        Category("消息")]
        public bool SendSubjectMessage
        {
            get
            {
                return sendSubjectMessage;
            }
            set
            {
                sendSubjectMessage = value;
            }
        }

        /// <summary>
        /// 是否允许机器人发送语音消息
        /// </summary>
        [DisplayName("允许发送语音"),
        Description("如果不用可以关闭，提高效率"),
        Category("消息")]
        public bool SendAudio
        {
            get
            {
                return sendAudio;
            }
            set
            {
                sendAudio = value;
            }
        }

        /// <summary>
        /// 不发送消息的时间
        /// </summary>
        [DisplayName("不发消息时间"),
        Description("可以让机器人定时休息，例如：4,5点机器人不工作"),
        Category("消息"),
        Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        public List<int> SleepTime
        {
            get
            {
                return sleepTime;
            }
            // Stored as given; duplicate or out-of-range hours are not removed.
            set
            {
                sleepTime = value;
            }
        }

        /// <summary>
        /// 启动后x秒后再开始工作
        /// </summary>
        [DisplayName("启动休眠"),
        Description("为了缓解刚启动时消息过多等问题，可以设置启动后休息60秒再开始工作。"),
        Category("消息")]
        public int StartSleep
        {
            get
            {
                return startSleep;
            }
            // Seconds to wait after start, by its Description; the default is 0.
            set
            {
                startSleep = value;
            }
        }

        /// <summary>
        /// 队列发送，x毫秒发送一条，降低发送速度
        /// </summary>
        [DisplayName("队列发送"),
        Description("有的机器人工作性质不同，消息内容敏感，比如广告，可以设置x毫秒发送一条，降低发送速度。"),
        Category("消息")]
        public int QueueSend
        {
            get
            {
                return queueSend;
            }
            // Milliseconds between queued sends, by its Description; the default is 0.
            set
            {
                queueSend = value;
            }
        }

        /// <summary>
        /// 使用XML模式发送群消息
        /// </summary>
        [DisplayName("使用XML发送群消息"),
        Description("使用XML可以发送各种花样图文，也有人说能避免屏蔽\r\ntrue表示开、真、是的意思，false表示关、假、否的意思，后面会经常遇到"),
        Category("XML")]
        public bool ClusterXML
        {
            get
            {
                return clusterXML;
            }
            set
            {
                clusterXML = value;
            }
        }

        /// <summary>
        /// 使用XML模式发送好友单条消息
        /// </summary>
        [DisplayName("使用XML发送好友消息"),
        Description("使用XML可以发送各种花样图文，也有人说能避免屏蔽\r\ntrue表示开、真、是的意思，false表示关、假、否的意思，后面会经常遇到"),
        Category("XML")]
        public bool FriendXML
        {
            get
            {
                return friendXML;
            }
            set
            {
                friendXML = value;
            }
        }

        /// <summary>
        /// 自动使用XML模式工作x分钟
        /// </summary>
        [DisplayName("自动切换XML工作"),
        Description("当群消息被屏蔽时，自动切换XML模式工作x分钟，过期后自动恢复普通文字模式"),
        Category("XML")]
        public int AutoXMLTime
        {
            get
            {
                return autoXMLTime;
            }
            // Minutes the XML mode lasts after a group's messages are blocked, by its Description;
            // 30 unless changed.
            set
            {
                autoXMLTime = value;
            }
        }

        /// <summary>
        /// 若快用户名
        /// </summary>
        [DisplayName("若快打码账号"),
        Description("第三方网站 http://www.ruokuai.com/"),
        Category("验证码识别")]
        public string RKUser
        {
            get
            {
                return rkUser;
            }
            // Stored as plain text like every other string setting here.
            set
            {
                rkUser = value;
            }
        }

        /// <summary>
        /// 若快用户密码
        /// </summary>
        [DisplayName("若快打码密码"),
        Description("第三方网站 http://www.ruokuai.com/"),
        Category("验证码识别")]
        public string RKPassword
        {
            get
            {
                return rkPassword;
            }
            set
            {
                rkPassword = value;
            }
        }

        /// <summary>
        /// The CLR runs this once per application domain, before the first use of any static member
        /// or the first instance of the class, so Me is ready before any caller reads it.
        /// </summary>
        static TallenorConfig()
        {
            // Me is readonly, so this is its only assignment and the reference never changes
            // later; the object it points to is still changed through the property setters.
            Me = FromFile<TallenorConfig>("");
        }
    }
}
