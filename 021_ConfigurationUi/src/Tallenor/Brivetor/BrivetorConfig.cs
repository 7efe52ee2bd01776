using Tallenor.Framework.SDK;

namespace Tallenor.Brivetor
{
    /// <summary>
    /// Feature switches persisted by PluginConfig.Save and read live by BrivetorPlugin.
    /// </summary>
    public class BrivetorConfig : PluginConfig
    {
        bool _joinCluster;

        /// <summary>
        /// 某QQ加入群
        /// </summary>
        public bool JoinCluster
        {
            get { return _joinCluster; }
            set { _joinCluster = value; }
        }

        bool _exitCluster;

        /// <summary>
        /// 某QQ退出群
        /// </summary>
        public bool ExitCluster
        {
            get { return _exitCluster; }
            set { _exitCluster = value; }
        }


        /// <summary>
        /// 存储所有消息
        /// </summary>
        bool _allMessage;

        public bool AllMessage
        {
            get { return _allMessage; }
            set { _allMessage = value; }
        }

        /// <summary>
        /// 关键字匹配
        /// </summary>
        bool _key;

        public bool Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Regular expression, used only when Key is true, matched ignoring case against each group
        /// message.
        /// </summary>
        string _pattern;

        /// <summary>
        /// 正则
        /// </summary>
        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }
    }
}
