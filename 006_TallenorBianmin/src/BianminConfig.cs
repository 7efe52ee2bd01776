/*
 * Holds the plugin's settings and the list of function objects built from them. IniFun creates
 * each function in a fixed order through InitFun. InitFun restores a function from the JSON saved
 * under its Name in FunString when there is one, and otherwise keeps the defaults set by its
 * constructor. SaveFun writes the live list back into FunString, because the list itself is left
 * out of serialization. Saved state therefore round-trips only through FunString and is keyed by
 * Name.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Linq;
using System;

namespace Tallenor.Bianmin
{
    public class BianminConfig : PluginConfig
    {
        /// <summary>
        /// Both fee values start at 1 in the constructor.
        /// </summary>
        public int FeeExtcredits { get; set; }
        public int FeeExtcreditsType { get; set; }

        public string Reply { get; set; }

        //第三方插件启用情况，只包含扩展，核心的业务逻辑，还请审核开发者不要修改它。
        public List<ClusterConfig> ClusterConfigs { get; set; }

        //各功能配置
        [ScriptIgnore]
        public List<BaseConfig> functions { get; set; }

        //用于弥补前面的设计不足，此属性将会取代 functions
        public Dictionary<string, string> FunString { get; set; }

        public BianminConfig()
            : base()
        {
            FeeExtcredits = 1;
            FeeExtcreditsType = 1;
            ClusterConfigs = new List<ClusterConfig>();
            // Starts empty and only IniFun fills it, so each further call to IniFun appends
            // another full set of functions.
            functions = new List<BaseConfig>();
            FunString = new Dictionary<string, string>();
            Reply = Lang.Get("Tallenor.Bianmin", 0);
        }

        /// <summary>
        /// 一些初始化操作
        /// </summary>
        public void IniFun()
        {
            //时间和日期
            InitFun<TimeConfig>();
            //IP地址
            InitFun<IPConfig>();
            //手机归属地
            InitFun<MobileConfig>();
            //历史上的今天
            InitFun<HistoryConfig>();
            //身份证查询
            InitFun<IdcardConfig>();

            //人品预测
            InitFun<RenpinConfig>();
            //查看运势
            InitFun<YuceConfig>();
            //彩票助手
            InitFun<CaipiaoConfig>();
            //计算器
            InitFun<JisuanConfig>();
            //MD5
            InitFun<Md5Config>();
            //SHA1
            InitFun<sha1Config>();

            //Base64编码
            InitFun<base64encodeConfig>();
            //Base64解码
            InitFun<base64decodeConfig>();
            //ICP查询
            InitFun<icpConfig>();
            //关键字查询和域名查询
            InitFun<ctsConfig>();
            //游戏陪练
            InitFun<peiduiConfig>();
            //绕口令
            InitFun<lhlConfig>();
            //车牌号查询
            InitFun<chepaiConfig>();
            //苹果将解锁
            InitFun<appleConfig>();
            //绕口令挑战
            InitFun<raokoulingConfig>();
            //快递查询
            InitFun<kuaidiConfig>();
            //星座运程
            InitFun<xingzuoConfig>();
            //听诗词
            InitFun<shiciConfig>();
            //百科
            InitFun<baikeConfig>();
            //股票行情
            InitFun<StockConfig>();
            //视频下载地址解析
            InitFun<xiazaidizhiConfig>();
            //搜歌词
            InitFun<lrcConfig>();
            //听歌
            InitFun<musicConfig>();
            //搜软件
            InitFun<softConfig>();
            //天气预报
            InitFun<weatherConfig>();
            //QQ面具
            InitFun<QQ1Config>();
            InitFun<QQ2Config>();
            InitFun<QQ3Config>();
            InitFun<QQ4Config>();
            InitFun<QQ5Config>();
            InitFun<QQ6Config>();
            InitFun<QQ7Config>();
            //新闻
            InitFun<jjConfig>();
            //中英文翻译
            InitFun<fanyiConfig>();
            //二维码生成
            InitFun<erweimaConfig>();
            //短网址生成
            InitFun<dwzConfig>();
        }

        /// <summary>
        /// Works for any function type with a parameterless constructor. A throwaway default
        /// instance supplies the Name used as the dictionary key.
        /// </summary>
        public void InitFun<T>() where T : BaseConfig, new()
        {
            var t = new T();
            // For example, if FunString holds an entry under "IP地址查询", that JSON is deserialized
            // as IPConfig, so the stored settings replace the constructor defaults.
            if (FunString.Keys.Contains(t.Name))
            {
                functions.Add(JSON.Deserialize<T>(FunString[t.Name]));
            }
            else
            {
                functions.Add(t);
            }
        }

        /// <summary>
        /// 保存数据到字典
        /// </summary>
        public void SaveFun()
        {
            // A new dictionary replaces the old one, so entries for functions no longer in the
            // list are dropped. Dictionary.Add throws if two functions share a Name.
            FunString = new Dictionary<string, string>();
            functions.ForEach(c =>
                {
                    FunString.Add(c.Name, JSON.Serialize(c));
                });
        }
    }
}
