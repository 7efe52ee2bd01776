/*
 * Default settings for chat games, held in objects that can be set from outside. XiaohuaConfig and
 * YizhandaodiConfig extend BaseConfig, which supplies Name, Status, Description and the
 * MinExtcredits pair, and each constructor fills in every field with a starting value. PlayItem is
 * a plain record of one command: its trigger, a type and value pair, a reply, an action and an
 * admin flag.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Windows.Forms;

namespace Tallenor.Yule
{
    public class XiaohuaConfig : BaseConfig
    {
        public string Cmd { get; set; }

        public int Extcredits { get; set; }

        public int ExtcreditsType { get; set; }

        public string Reply { get; set; }

        public string Cmd1 { get; set; }

        /// <summary>
        /// The game answers to either Cmd or Cmd1. A player needs at least 10 credits of type 1 to
        /// enter, and the reward is 1 credit of type 1.
        /// </summary>
        public XiaohuaConfig()
        {
            Name = "小花";
            Status = true;
            Description = "每次获取10乐币";
            Cmd = "小花";
            Cmd1 = "小花花";
            MinExtcredits = 10;
            MinExtcreditsType = 1;
            Extcredits = 1;
            ExtcreditsType = 1;
            Reply = "来晚了，今天我属于你，是为了弥补上一个xx号的遗憾哦！";
        }
    }

    /// <summary>
    /// Settings for a one-against-one quiz. Every amount is paired with a credit type, and all of
    /// those types default to 1.
    /// </summary>
    public class YizhandaodiConfig : BaseConfig
    {
        public string Cmd { get; set; }

        public int BeginExtcredits { get; set; }

        public int BeginExtcreditsType { get; set; }

        /// <summary>
        /// The default is five questions per round.
        /// </summary>
        public int QuestionCount { get; set; }

        public int OkExtcredits { get; set; }

        public int OkExtcreditsType { get; set; }

        public int ErrorExtcredits { get; set; }

        public int ErrorExtcreditsType { get; set; }

        /// <summary>
        /// ErrorExit and TimeoutExit are both on by default, so a wrong answer or a late answer
        /// ends the round.
        /// </summary>
        public bool ErrorExit { get; set; }

        /// <summary>
        /// Defaults to 30. TimeoutReply shows the limit in seconds.
        /// </summary>
        public int ReplyTimeout { get; set; }

        public string BeginReply { get; set; }

        public string EndReply { get; set; }

        public string OkReply { get; set; }

        public string ErrorReply { get; set; }

        public string Reply { get; set; }

        public bool TimeoutExit { get; set; }

        public string TimeoutReply { get; set; }

        /// <summary>
        /// Defaults to 1, which fits the one-against-one format.
        /// </summary>
        public int PlayerMax { get; set; }

        public YizhandaodiConfig()
        {
            Name = "一战到底1V1";
            Status = true;
            Description = "每日打赏论坛币";
            Cmd = "一战到底1V1";
            MinExtcredits = 10;
            MinExtcreditsType = 1;
            QuestionCount = 5;
            BeginExtcredits = 10;
            BeginExtcreditsType = 1;
            OkExtcredits = 4;
            OkExtcreditsType = 1;
            ErrorExtcredits = 0;
            ErrorExtcreditsType = 1;
            ErrorExit = true;
            ReplyTimeout = 30;
            TimeoutExit = true;
            BeginReply = "[b]一战到底1V1，知识赢奖励！[/b]\n";
            // EndReply and Reply are filled by YulePlugin.HandleYizhanAnswer, which replaces [add], [sub], [okCount],
            // [errorCount], [count.current], [response] and [time]; the other replies are sent as they stand.
            EndReply = "一战到底1V1结束：答对[okCount]题，答错[errorCount]题，获得[add]，被罚[sub]。";
            Reply = "第[count.current]题：[response]\n请在[time]秒内回答。";
            // OkReply, ErrorReply and TimeoutReply use brace tokens, which is a different syntax
            // from the bracket tokens in EndReply and Reply.
            OkReply = "恭喜 [color=Blue][b]{CMD_TitleAuthor}[/b][/color] 答对[color=Red][size=4] {CMD_QuestionCurrentIndex}[/size][/color]道题\n获得奖励[color=Red][size=4] {CMD_OkExtcredits}[/size][/color]论坛币！\n玩家[color=Red][size=4] {CMD_TitleAuthor}[/size][/color]开始回答第[color=Red][size=4] {CMD_QuestionCurrentIndex} [/size][/color]题\n{CMD_BeginReply}";
            ErrorReply = "很抱歉：[color=Blue][b]{CMD_ErrorAuthor}[/b][/color]，回答错误！\n一战到底宣告结束\n{CMD_TitleAuthor}答对题目数量为：[color=Red][size=4] {CMD_QuestionCurrentIndex} [/size][/color]\n共获得奖励[color=Red][size=4] {CMD_OkExtcredits}[/size][/color]论坛币！\n被罚扣除[color=Red][size=4] {CMD_ErrorExtcredits}[/size][/color]总计得到[color=Red][size=4] {CMD_OkExtcredits} {CMD_ErrorExtcredits}[/size][/color]论坛币";
            TimeoutReply = "超时提示：[color=Blue][b]{CMD_TitleAuthor}[/b][/color]\n对不起\n请[color=Blue][b]{CMD_TitleAuthor}[/b][/color]参与者必须在[color=Red][size=4] {USER_ReplyTimeout}[/size][/color]秒时间内回答题目\n否则判定为任务失败！\n本次一战到底宣告结束，请做好即时录入\n自来[img]static/image/smiley/comcom/645667.gif[/img]做法含策渲惊悚动图，伤效速配。\n";
            PlayerMax = 1;
        }
    }

    /// <summary>
    /// Has an empty constructor, so its properties can also be set one at a time after it is
    /// created.
    /// </summary>
    public class PlayItem
    {
        public PlayItem()
        {
        }

        /// <summary>
        /// Parameter names match property names, so the this prefix is needed. The int Value widens
        /// to the long property without loss.
        /// </summary>
        public PlayItem(string Cmd, int Type, int Value, string Reply, string Execute, bool Admin)
        {
            this.Cmd = Cmd;
            this.Type = Type;
            this.Value = Value;
            this.Reply = Reply;
            this.Execute = Execute;
            this.Admin = Admin;
        }

        public string Cmd { get; set; }

        public int Type { get; set; }

        public long Value { get; set; }

        public string Reply { get; set; }

        public string Execute { get; set; }

        public bool Admin { get; set; }
    }
}
