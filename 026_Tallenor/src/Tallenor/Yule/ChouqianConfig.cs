/*
 * Defaults for a daily draw-and-interpret feature: the constructor fills the inherited name,
 * status and description, then credit thresholds, costs and reply templates that other code
 * formats.
 */
using Tallenor.Framework.Utils;
using System.ComponentModel;

namespace Tallenor.Yule
{
    public class ChouqianConfig : BaseConfig
    {
        public ChouqianConfig()
        {
            Name = "抽签和解签";
            Status = true;
            Description = "每日抽签解签，保密";

            // All three credit amounts default to 10 with type 1. The Min pair comes from
            // BaseConfig, and the draw and interpret pairs are declared below.
            MinExtcredits = 10;
            MinExtcreditsType = 1;

            ChouqianExtcredits = 10;
            ChouqianExtcreditsType = 1;

            JieqianExtcredits = 10;
            JieqianExtcreditsType = 1;

            ReplyCmd = "不支持的命令";
            ReplyChouqian = "恭喜你抽到：{0}-{1}{2}，为了保密，请私聊我：解签，我将告诉你解签内容";
            // ReplyJieqian expects seven arguments, {0} through {6}; ReplyChouqian expects three.
            ReplyJieqian = "您的签结果：{0},签文：{1}\r\n解签：吉凶：{2}\r\n诗曰：{3}\r\n【大意】{4}\r\n【解签】{5}\r\n公案典目：{6}\r\n";
        }

        public int ChouqianExtcredits { get; set; }
        public int ChouqianExtcreditsType { get; set; }
        public int JieqianExtcredits { get; set; }
        public int JieqianExtcreditsType { get; set; }
        public string ReplyCmd { get; set; }
        public string ReplyChouqian { get; set; }
        public string ReplyJieqian { get; set; }
    }
}
