/*
 * Stand-in route for 012_TallenorChat (chat API): www.tuling123.com/openapi/api?key&info&userid answers
 * {code, text}; code 100000 is a text reply (the plugin reads code, text, url, list); "<from>到<to>的火车" gets code 305000,
 * a train list [{trainnum, start, terminal, starttime, endtime, icon, detailurl}] between the two places. The corpora the plugin fetches
 * when missing, www.corpus-update.example/update/{chat,bank}.xml, are one "question$#$answer" line each.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Chat()
        {
            Add("www.tuling123.com/openapi/api", r =>
            {
                if (string.IsNullOrEmpty(r.Query["key"]))
                    return Json(new { code = 40001, text = "key 错误" });
                var trip = Regex.Match(r.Query["info"] ?? "", @"(\w+?)到(\w+?)的?(火车|列车)");
                if (trip.Success)
                {
                    var random = new Random(Seed(r.Query["info"]));
                    return Json(new
                    {
                        code = 305000,
                        text = "亲，已帮你找到列车信息",
                        list = Enumerable.Range(0, 3).Select(i => random.Next(1, 999)).Select(n => new { trainnum = "G" + n, start = trip.Groups[1].Value, terminal = trip.Groups[2].Value, starttime = (6 + n % 14) + ":00", endtime = (11 + n % 12) + ":30", icon = "", detailurl = "http://train.tuling123.com/G" + n }).ToArray(),
                    });
                }
                return Json(new { code = 100000, text = "你说的是“" + r.Query["info"] + "”" });
            });
            Add("www.corpus-update.example/update/chat.xml", r => "你好$#$你也好\r\n");
            Add("www.corpus-update.example/update/bank.xml", r => "贷款$#$请到柜台\r\n");
        }
    }
}
