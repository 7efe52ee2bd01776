/*
 * Stand-in routes for 002_TallenorShishicai (lottery draws, f.apiplus.net), one issue a minute:
 * botworldtime.json = the server time in seconds since midnight; newly.do?code = the current issue
 * {issue: yyMMdd + minute number, EndTime: its end in the same seconds}; hqbatch.do?code&issue=a,b,... =
 * [{issue, Numbers, h3Style}] for each issue asked, numbers fixed by code and issue (258001: 20 of 1-80,
 * others: 5 digits).
 */
using System;
using System.Linq;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Shishicai()
        {
            Add("f.apiplus.net/botworldtime.json", r => ((int)DateTime.Now.TimeOfDay.TotalSeconds).ToString());
            Add("f.apiplus.net/newly.do", r =>
            {
                var minute = (int)DateTime.Now.TimeOfDay.TotalMinutes + 1;
                return Json(new { issue = DateTime.Now.ToString("yyMMdd") + minute.ToString("0000"), EndTime = (minute * 60).ToString(), FsEndTime = (minute * 60 - 10).ToString() });
            });
            Add("f.apiplus.net/hqbatch.do", r => Json((r.Query["issue"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(issue =>
            {
                var random = new Random(Seed(r.Query["code"] + issue));
                var numbers = r.Query["code"] == "258001"
                    ? Enumerable.Range(1, 80).OrderBy(n => random.Next()).Take(20).OrderBy(n => n).Select(n => n.ToString("00"))
                    : Enumerable.Range(0, 5).Select(n => random.Next(10).ToString());
                return new { issue, Numbers = string.Join(",", numbers), h3Style = "red" };
            }).ToArray()));
        }
    }
}
