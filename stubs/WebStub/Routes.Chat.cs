/*
 * Stand-in route for 012_TallenorChat (chat API): www.tuling123.com/openapi/api?key&info&userid answers
 * {code, text}; code 100000 is a text reply (the plugin reads code, text, url, list). The corpora the plugin fetches
 * when missing, www.corpus-update.example/update/{chat,bank}.xml, are one "question$#$answer" line each.
 */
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
                return Json(new { code = 100000, text = "你说的是“" + r.Query["info"] + "”" });
            });
            Add("www.corpus-update.example/update/chat.xml", r => "你好$#$你也好\r\n");
            Add("www.corpus-update.example/update/bank.xml", r => "贷款$#$请到柜台\r\n");
        }
    }
}
