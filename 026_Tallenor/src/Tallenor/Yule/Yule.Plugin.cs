/*
 * Holds the settings for a set of chat games. YuleConfig gathers one settings object per game,
 * plus a list of cluster settings. Each game's settings class extends BaseConfig, which carries
 * the fields they all share: name, on/off flag, description and minimum credits. Every constructor
 * fills in defaults, so a freshly built YuleConfig has no null game sections. The attributes on
 * the properties control how a Windows Forms PropertyGrid shows and edits them.
 */
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using Ionic.Zip;

namespace Tallenor.Yule
{
    public class YuleConfig : PluginConfig
    {
        public List<ClusterConfig> ClusterConfigs { get; set; }

        public CaiquanConfig CaiquanConfig { get; set; }

        public BullsCowsConfig BullsCowsConfig { get; set; }

        public ChengyujielongConfig ChengyujielongConfig { get; set; }

        public ChouqianConfig ChouqianConfig { get; set; } 
 
        public PlayConfig PlayConfig { get; set; }                

        public RedConfig RedConfig { get; set; }                

        public RandFileConfig RandFileConfig { get; set; }                

        public RobConfig RobConfig { get; set; }                

        public SangongConfig SangongConfig { get; set; }                

        public ToubaoConfig ToubaoConfig { get; set; }                

        public XiaohuaConfig XiaohuaConfig { get; set; }                

        public YizhandaodiConfig YizhandaodiConfig { get; set; }

        public YuleConfig()
            : base()
        {
            // The list starts empty rather than null, so callers can iterate or add to it without
            // a null check.
            ClusterConfigs = new List<ClusterConfig>();

            // Each section gets its own class's defaults. For example, CaiquanConfig starts
            // enabled, with MinExtcredits 10 of type 1.
            CaiquanConfig = new CaiquanConfig();
            BullsCowsConfig = new BullsCowsConfig();
            ChengyujielongConfig = new ChengyujielongConfig();
            ChouqianConfig = new ChouqianConfig();
            PlayConfig = new PlayConfig();
            RedConfig = new RedConfig();
            RandFileConfig = new RandFileConfig();
            RobConfig = new RobConfig();
            SangongConfig = new SangongConfig();
            ToubaoConfig = new ToubaoConfig();
            XiaohuaConfig = new XiaohuaConfig();
            YizhandaodiConfig = new YizhandaodiConfig();
        }
    }

    public class BaseConfig : PluginConfig
    {
        /// <summary>
        /// Browsable(false) hides these shared fields from the PropertyGrid, so the grid lists only
        /// the properties a subclass adds, such as the Caiquan reply texts.
        /// </summary>
        [Browsable(false)]
        public string Name { get; set; }

        [Browsable(false)]
        public bool Status { get; set; }

        [Browsable(false)]
        public string Description { get; set; }

        /// <summary>
        /// MinExtcredits is an amount, and MinExtcreditsType is a separate integer that goes with
        /// it. All three games here default to 10 and 1.
        /// </summary>
        [Browsable(false)]
        public int MinExtcredits { get; set; }

        [Browsable(false)]
        public int MinExtcreditsType { get; set; }

        public BaseConfig()
            : base()
        {
        }
    }

    public class CaiquanConfig : BaseConfig
    {
        /// <summary>
        /// The Editor attribute swaps in PropertyGridRichText for editing this text in the grid.
        /// The Description attribute tells the user to enter one reply per line.
        /// </summary>
        [Description("随机回复一句，每行1条")]
        [DisplayName("平手回复")]
        [Category("回复语")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reply { get; set; }

        [Description("随机回复一句，每行1条")]
        [DisplayName("玩家输回复")]
        [Category("回复语")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reply1 { get; set; }

        [Description("随机回复一句，每行1条")]
        [DisplayName("玩家赢回复")]
        [Category("回复语")]
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reply2 { get; set; }

        public CaiquanConfig()
            : base()
        {
            Name = "猜拳";
            Status = true;
            Description = "可设置若干条猜拳结果，操作者出拳后随机输出";
            MinExtcredits = 10;
            MinExtcreditsType = 1;
            Reply = "平手";
            Reply1 = "你输了";
            Reply2 = "你赢了";
        }
    }

    public class BullsCowsConfig : BaseConfig
    {
        /// <summary>
        /// These properties have no attributes, so the grid shows them under their plain property
        /// names in its default category. Each amount is paired with a ...Type field, in the same
        /// way as BaseConfig's minimum.
        /// </summary>
        public int AddExtcredits { get; set; }
        public int AddExtcreditsType { get; set; }
        public int SubExtcredits { get; set; }
        public int SubExtcreditsType { get; set; }
        public string BeginReply { get; set; }
        public string BeginReply1 { get; set; }
        public string EndReply { get; set; }
        public int BeginExtcredits { get; set; }
        public int BeginExtcreditsType { get; set; }        

        public BullsCowsConfig()
            : base()
        {
            Name = "神猜数字";
            Status = true;
            Description = "设置初始积分，猜错减分，猜对0~9得该倍积分，猜对0~99得9倍积分，猜对0~999得8倍积分，猜对0~9999得7倍积分";
            BeginExtcredits = 10;
            BeginExtcreditsType = 1;
            AddExtcredits = 0;
            AddExtcreditsType = 1;
            SubExtcredits = 10;
            SubExtcreditsType = 1;
            // The embedded \r\n sequences make this text span several lines when shown.
            BeginReply = "游戏说明：\r\n进入游戏，机器人会随机产生四个从小到大的不重复的6以内的数字；猜数开始，你只有24-数字之和×2次机会!\r\n\r\n猜数格式：猜猜 数字（两者间空格），如 猜猜 1234";
            BeginReply1 = "游戏已经开始，猜数之前须先退出游戏，输入 猜猜 退出 退出游戏，再输入 猜猜 开始 开始游戏！";
            // {$data} stays as literal text here; nothing in this class replaces it.
            EndReply = "恭喜！你猜对了随机数 {$data}";
            MinExtcredits = 10;
            MinExtcreditsType = 1;
        }
    }

    public class ChengyujielongConfig : BaseConfig
    {
        public int AddExtcredits { get; set; }
        public int AddExtcreditsType { get; set; }
        public int SubExtcredits { get; set; }
        public int SubExtcreditsType { get; set; }
        public string BeginReply { get; set; }
        public int BeginExtcredits { get; set; }
        public int BeginExtcreditsType { get; set; }
        public int Timeout { get; set; }
        public string OKReply { get; set; }
        /// <summary>
        /// Repeat defaults to true and Timeout to 180; this class only stores the values.
        /// </summary>
        public bool Repeat { get; set; }        

        public ChengyujielongConfig()
            : base()
        {
            Name = "成语接龙";
            Status = true;
            Description = "输入成语，匹配UUC词库，\r\n完成1成机器人，\r\n退出-1成。退出后数据清空但仍然扣分\r\n\r\n玩家须要在最少时限内接龙，积分用于扣分\r\n\r\n过了时限没人接龙，则玩家扣分\r\n玩家成功接了几成语群主给与奖励积分";
            BeginExtcredits = 50;
            BeginExtcreditsType = 1;
            AddExtcredits = 10;
            AddExtcreditsType = 1;
            SubExtcredits = 10;
            SubExtcreditsType = 1;
            BeginReply = "成语接龙游戏开始时添加或扣除成语发起者的[{$data}]积分";
            // OKReply carries two tokens, {$data} and {$getname}, and neither is filled in by this
            // class.
            OKReply = "干得漂亮，添加{$data}个[{$getname}]";
            MinExtcredits = 10;
            MinExtcreditsType = 1;
            Repeat = true;
            Timeout = 180;
        }
    }
}
