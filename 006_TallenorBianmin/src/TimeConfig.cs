/*
 * Answers time questions with the local server time, followed by a remark chosen by the current
 * hour.
 */
using System;
using Tallenor.Framework.Utils;
using System.Web.Script.Serialization;
using System.Text;

namespace Tallenor.Bianmin
{
    public class TimeConfig : BaseConfig
    {
        public TimeConfig()
            : base()
        {
            Name = "时间与日期";
            // Accepts only whole-message phrases such as "几点了", "现在几点了" or "时间"; the anchors
            // reject any extra text.
            Command = "^(?i:(现在)?(几点(了)?|啥时(辰|间)了|时间|当前时间|啥时候))$";
            Description = "发送 \"现在几点了\" 或 \"时间\"";
        }

        public override string Process(string Message)
        {
            // This is the server's local time, not the sender's, and dt.ToString() formats it with
            // the current culture.
            DateTime dt = DateTime.Now;
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("当前时间是 {0}，", dt.ToString());

            // Every hour from 0 to 23 has a case, so a remark is always appended. Grouped cases
            // share one remark: at 9:45 Hour is 9, which falls through to the message for 8 to 10.
            switch (dt.Hour)
            {
                case 0: sb.Append("午夜都过去了，还在外面鬼混吗？赶快回家睡觉吧"); break;
                case 1: sb.Append("还在熬夜吗？要保证睡眠时间哦，早点休息呗"); break;
                case 2: sb.Append("都已经是半夜两三点了，刚刚忙完吗？还是还在攒劲爱？"); break;
                case 3: sb.Append("外面黑乎乎的，不是还下着雨吧，不如你今天请一天假，在家美美的在睡一觉？"); break;
                case 4: sb.Append("这个时候如果你还醒着，还是睡觉吧老兄，明天不上班我不说什么了- -\""); break;
                case 5: sb.Append("司机傅傅们已经开始上班了，现在出门?貌似太早了点吧!起来啦，太阳晒屁股啦^_^"); break;
                case 6: sb.Append("赶紧起来吃早餐吧，一天之计在于晨呀，记得把床单被罩洗洗哦"); break;
                case 7: sb.Append("这个时间点迟到是难免的，路上开车的朋友小心点，不要闯红灯哦，迟到了早点把事情做了吧"); break;
                case 8:
                case 9:
                case 10: sb.Append("不要象海边踢球的孩子一样，看着突如其来的金球发呆,还不赶快上班去"); break;
                case 11: sb.Append("眼看就中午啦!肚子是否饿得饥寒交迫,咕噜咕噜直叫唤了?别急，马上就开饭了^_^");
                    break;
                case 12: sb.Append("到午休时间拉，出去吃点好吃的再回家睡一会吧"); break;
                case 13:
                case 14: sb.Append("吃饱中午饭先睡他一会，钟点汽车有claw xiss模式哦^_^"); break;
                case 15:
                case 16:
                case 17: sb.Append("午休是不是打盹了?该起来了，下午有很多事等着你去做哦"); break;
                case 18:
                case 19: sb.Append("现在有时间静心上会网，放松一下了吧，,大学四年游戏歌星泡妞...这些不是你的主题吧?眼看就高三了!"); break;
                case 20:
                case 21:
                case 22: sb.Append("看在朋友的份上就熬夜陪你聊会吧，毕竟还年轻"); break;
                case 23: sb.Append("这会儿工夫正是星光灿烂时,梦都做了一半啦,幻想再有哪个同学能和我一起睡[奋斗]");
                    break;
            }

            // The reply always starts with the formatted time and never falls back to the base
            // text.
            return sb.ToString();
        }

    }
}
