// 群签到配置: the per-group settings object stored as JSON in ClusterConfig.ConfigJSON and read by
// SignPlugin, SignConfigForm and ClusterSignForm. Defaults are built from the code's own texts
// (placeholder "暂无打招乎信息", the tags ReplaceTags fills, the examples in its comments).
using System.Collections.Generic;
using System.Linq;

namespace Tallenor.Sign
{
    public class ConfigObj
    {
        public bool Status { get; set; } = true;
        public bool FirstSign { get; set; }
        public string Cmd { get; set; } = "^签到$";
        public List<int> Days { get; set; } = new List<int> { 0, 7, 30 };
        public List<string> Levels { get; set; } = new List<string> { "新手", "常客", "元老" };
        public List<string> Hellos { get; set; } = new List<string> { "暂无打招乎信息", "暂无打招乎信息", "暂无打招乎信息" };
        public List<int> SignTime { get; set; } = Enumerable.Range(0, 24).ToList();
        public int Type { get; set; }
        public int Min { get; set; } = 5;
        public int Max { get; set; } = 20;
        public int Add { get; set; } = 10;
        public int Begin { get; set; } = 3;
        public int BeginExtCredits { get; set; } = 50;
        public int RepeatMin { get; set; }
        public int RepeatMax { get; set; }
        public int Random { get; set; }
        public int RndType { get; set; }
        public int RndMin { get; set; } = 1;
        public int RndMax { get; set; } = 10;
        public int Top { get; set; } = 10;
        public string Lang1 { get; set; } = "#用户昵称# 现在不是签到时间，签到时间：#签到时间#";
        public string Lang2 { get; set; } = "#用户昵称# 今天已经签到过了，重复签到扣除#积分#";
        public string Lang3 { get; set; } = "#用户昵称# 签到成功，第#排名#个签到，获得#积分#，连续签到#当前连续签到#天，当前积分#用户当前积分#，等级#用户当前等级#";
        public string Lang4 { get; set; } = "#用户昵称# 今天已经签到过了";
        public string Lang5 { get; set; } = "我的信息";
        public string Lang6 { get; set; } = "#用户昵称# 签到#用户签到次数#次，本月#本月签到次数#次，连续#当前连续签到#天，上次签到#上次签到时间#，发言#发言次数#次，等级#用户当前等级#";
        public string Lang7 { get; set; } = "用户等级";
        public string Lang8 { get; set; } = "用户等级：\n<repeater>{0}. 签到{1}次：{2}\n</repeater>";
        public string Lang9 { get; set; } = "排名";
        public string Lang10 { get; set; } = "排名：\n<repeater>#用户昵称#(#用户QQ#) 签到#用户签到次数#次\n</repeater>完";
        public string Lang11 { get; set; } = "本月排名";
        public string Lang12 { get; set; } = "本月排名：\n<repeater>#用户昵称#(#用户QQ#) 本月签到#本月签到次数#次\n</repeater>完";
        public string Lang13 { get; set; } = "今日排名";
        public string Lang14 { get; set; } = "今日排名：\n<repeater>#用户昵称#(#用户QQ#) 连续签到#当前连续签到#天\n</repeater>完";
        public string Lang15 { get; set; } = "签到排名";
        public string Lang16 { get; set; } = "签到排名：\n<repeater>#用户昵称#(#用户QQ#) 上次签到#上次签到时间#\n</repeater>完";
        public string Lang17 { get; set; } = "本月发言";
        public string Lang18 { get; set; } = "本月发言：\n<repeater>#用户昵称#(#用户QQ#) 本月发言#本月发言次数#次\n</repeater>完";
        public string Lang19 { get; set; } = "签到说明";
        public string Lang20 { get; set; } = "签到命令：#主人#，签到时间：#签到时间#，每次签到得#积分#，连续签到每天递增#积分递增#%，每天前#赠送积分#名签到多得#赠送积分上浮#%，可重复签到：#是否重复签到#";
        public List<string> Lang21 { get; set; } = new List<string> { "#用户昵称# 获得随机奖励#积分#" };
    }
}
