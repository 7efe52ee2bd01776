/*
 * Holds one cluster's chat settings, edited in a property grid and kept by ChatConfig as a list
 * entry keyed by ExternalId. Each editable multi-line text property is marked ScriptIgnore, so
 * JavaScriptSerializer skips it. Each such property has a sibling hidden from the grid that holds
 * the split form as arrays or lists.
 */
using System.Collections.Generic;
using Tallenor.Framework.Utils;
using System.Web.Script.Serialization;
using System.ComponentModel;
using System.Drawing.Design;

namespace Tallenor.Chat
{
    public class ClusterConfig
    {
        [Description("true：开 false：关")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("开关")]
        public bool Status { get; set; }

        /// <summary>
        /// Hidden from the grid. ChatConfig uses 0 to 4 for global entries and treats ids from
        /// 10000 up as other clusters.
        /// </summary>
        [Browsable(false)]
        public uint ExternalId { get; set; }

        [Description("例如：小二、小美")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("机器人名字")]
        public string RobotName { get; set; }

        [Description("例如：#")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("聊天前缀")]
        public string Prefix { get; set; }

        [Description("例如：机器人|小二|[机器人QQ]，如果需要忽略前缀，也就是让任何人说话，机器人都回复，设置为.*即可")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("忽略前缀")]
        public string SkipPrefix { get; set; }

        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Description("图灵key，到http://www.tuling123.com/注册账号获取")]
        [Category("设置"), DisplayName("图灵Key")]
        public string TulingKey { get; set; }

        [Description("AIML语料库、银行问题、完全匹配、正则匹配、讯飞聊天、图灵聊天、智能回复，自由搭配，例如：完全匹配|正则匹配|智能回复，AIML语料库和银行问题词库在机器人软件目录下model文件夹里面，可自行修改")]
        [ScriptIgnore]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("词库")]
        public string ChatDatabaseText { get; set; }
        /// <summary>
        /// Split form of ChatDatabaseText. The constructor fills it by splitting the default list
        /// on '|'.
        /// </summary>
        [Browsable(false)]
        public string[] ChatDatabase { get; set; }

        [Description("自定义的文本词库，一行一条：问题$#$回答，例如：你好$#$你也好\r\n在吗$#$在的")]
        [ScriptIgnore]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("文本词库")]
        public string TextText { get; set; }
        /// <summary>
        /// Hidden list of string arrays standing for the entries of TextText. It starts empty.
        /// </summary>
        [Browsable(false)]
        public List<string[]> Text { get; set; }

        [Description("自定义的正则词库，一行一条：问题$#$回答，例如：你好$#$你也好\r\n在吗$#$在的")]
        [ScriptIgnore]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("正则词库")]
        public string RegexText { get; set; }
        [Browsable(false)]
        public List<string[]> Regex { get; set; }

        [Description("回复之前做替换，例如替换广告，正则表达式语法，不懂勿设置，一行一条：被替换内容$#$替换的结果，例如：xiaoi$#$小二\r\ntuling$#$baidu")]
        [ScriptIgnore]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("输出替换")]
        public string ReplaceText { get; set; }

        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Description("回复格式可以自定义，例如：机器人自动回复：{msg}")]
        [Category("设置"), DisplayName("回复模板")]
        public string ReplyTemplate { get; set; }
        /// <summary>
        /// Hidden list form of ReplaceText, whose lines are a pattern and a result joined by $#$.
        /// It starts empty.
        /// </summary>
        [Browsable(false)]
        public List<string[]> Replace { get; set; }
        public ClusterConfig()
        {
            // New entries start switched on, unlike the five global entries that ChatConfig adds
            // with Status false.
            Status = true;
            RobotName = ChatConfigRes.DefaultRobotName;
            Prefix = ChatConfigRes.DefaultPrefix;
            // SkipPrefix defaults to the default robot name, not to a prefix value.
            SkipPrefix = ChatConfigRes.DefaultRobotName;
            // Each '|'-separated name in the default list becomes one element. Example: "A|B"
            // gives two entries.
            ChatDatabase = ChatConfigRes.DefaultChatDatabase.Split('|');
            Text = new List<string[]>();
            Regex = new List<string[]>();
            Replace = new List<string[]>();
            ReplyTemplate = ChatConfigRes.DefaultReplyTemplate;
        }
    }
}
