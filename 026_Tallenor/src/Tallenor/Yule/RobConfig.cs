/*
 * Defaults for a robbing game that spends stamina: the constructor sets the BaseConfig fields, a
 * credit floor of 100 of type 1, a stamina minimum of 50, reply templates and the allowed WorkTime
 * values.
 */
using System.Collections.Generic;
using Tallenor.Framework.Utils;
using System.ComponentModel;

namespace Tallenor.Yule
{
    public class RobConfig : BaseConfig
    {
        public RobConfig()
        {
            Name = "抢劫系统";
            Status = true;
            Description = "游戏抢劫功能，消耗体力，从别人那里获得经验、金钱、以及人气和威望等";

            MinExtcredits = 100;
            MinExtcreditsType = 1;
            MinTili = 50;
            // ReplyRob and ReplyJieyu each take five arguments, {0} through {4}.
            ReplyRob = "【{0}】由于经验过低，所以处于劫匪等级1级\r\n势力：{1}\r\n拥有体力：{2}\r\n体力最大值：{3}\r\n到期时间：{4}";
            ReplyYueyu = "{0}准备跟你摊牌，为了钱，要去抢{1}(粉丝：{2}，威望：{3})";
            ReplyJuankuan = "{0}拉住你，要你给他{1}块钱";
            ReplyBaoshi = "➺{0}抢劫你的宠物蛋：{1}，经过激烈搏斗，最终抢得宠物";
            ReplyJieyu = "由于你处于等级{0}，获得新的称呼：【{1}】。\r\n新的权限：最大掠夺经验值{2}\r\n最大掠夺金币{3}\r\n最大物品数量：{4}\r\n";
            // LockExpireReply has no placeholders, unlike the other replies here.
            LockExpireReply = "呵呵，今天你已经被我抢过啦，改天下来吧";
            // WorkTime holds sixteen values, 8 through 23, passed as a '|'-separated string to
            // Util.ToIntList.
            WorkTime = Util.ToIntList("8|9|10|11|12|13|14|15|16|17|18|19|20|21|22|23");
        }

        public string ReplyRob { get; set; }
        public string ReplyYueyu { get; set; }
        public string ReplyJuankuan { get; set; }
        public string ReplyBaoshi { get; set; }
        public string ReplyJieyu { get; set; }
        public int MinTili { get; set; }
        public string LockExpireReply { get; set; }
        public List<int> WorkTime { get; set; }

    }
}
