/*
 * Stand-in route for 012_TallenorChat (chat API): www.tuling123.com/openapi/api?key&info&userid answers
 * {code, text}; code 100000 is a text reply (the plugin reads code, text, url, list).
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
        }
    }
}
