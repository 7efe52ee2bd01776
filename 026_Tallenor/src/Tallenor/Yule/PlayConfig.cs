/*
 * Settings for the play-park feature: a BaseConfig with its name, enabled status and a description
 * with four placeholders, plus a PlayItem list built in the constructor.
 */
using System.Collections.Generic;
using Tallenor.Framework.Utils;
using System.ComponentModel;

namespace Tallenor.Yule
{
    public class PlayConfig : BaseConfig
    {
        public PlayConfig()
        {
            Name = "游玩乐园";
            Status = true;
            Description = "游玩乐园功能，数值：当前：{0}，增人气：{1}，加威望：{2}，活动：{3}。";

            // Five PlayItem entries are seeded. Each gets a name, the values 1 and 100000, two
            // texts and false, and two entries leave their second text empty.
            PlayItems = new List<PlayItem>();
            PlayItems.Add(new PlayItem("猜拳游戏", 1, 100000, "将 {0} 积分放在 玫瑰园 想和我玩猜拳游戏,我出:{1}", "发现一只沉睡的宠物,3.7w积分送他回家吧，大家冲啊[em32][em32][em32]", false));
            PlayItems.Add(new PlayItem("野外探险", 1, 100000, "带上自己的 {0} 积分去野外冒险拉[em1][em29][em29]", "去野外冒险的人被困在野外,3.7w积分送他回来吧[em51][em51][em51]", false));
            PlayItems.Add(new PlayItem("逛水果摊", 1, 100000, "离水果摊有一百米远拉[em36][em37]怎么去呢？", "", false));
            PlayItems.Add(new PlayItem("夜探萝莉公寓", 1, 100000, "带上自己的 {0} 积分去翻墙[em19]", "你家的萝莉在公寓里睡着了哦,快去翻墙救她[em2][em2][em2]", false));
            PlayItems.Add(new PlayItem("砸电表", 1, 100000, "砸砸砸[em6][em6][em44][em45]", "", false));
        }
        public List<PlayItem> PlayItems { get; set; }
    }
}
