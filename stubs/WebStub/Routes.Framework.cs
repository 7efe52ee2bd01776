/*
 * Stand-in routes for 007_Tallenor: the short-link service of Util.ToDWZ
 * (POST api.t.sina.com.cn/short_url/shorten.json, form source and url_long; the code reads status and tinyurl).
 */
namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Framework()
        {
            Add("api.t.sina.com.cn/short_url/shorten.json", r =>
            {
                var url = r.Form["url_long"] ?? r.Query["url_long"];
                if (string.IsNullOrEmpty(url))
                    return Json(new { status = 1, error = "url_long missing" });
                return Json(new { status = 0, tinyurl = "http://t.cn/" + Seed(url).ToString("x"), longurl = url });
            });
        }
    }
}
