/*
 * Stand-in route for 010_TallenorChaIP: its query page https://ipquery.example/query.aspx. With q (the bot), g (the
 * group, 0 in private) and k (the asker) it answers the page the plugin cuts (<div class="conWrapper"><div>…</div></div>
 * <!-- End Left part -->) with an address and place for k; with q alone (an address, or the text of a first answer)
 * it answers one plain line about q, which the plugin sends as it comes.
 */
namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void ChaIP()
        {
            var places = new[] { "北京市 电信", "上海市 联通", "广东省广州市 移动" };
            Add("ipquery.example/query.aspx", r =>
            {
                var q = r.Query["q"];
                var k = r.Query["k"];
                if (k == null)
                    return q.Trim() + " 的归属地：" + places[Seed(q) % places.Length];
                var seed = Seed(k);
                return "<div class=\"conWrapper\">\n<div>QQ" + k + " 的IP：" + (seed % 223 + 1) + "." + seed / 7 % 256 + "." + seed / 11 % 256 + "." + seed / 13 % 254 + " " + places[seed % places.Length] + "</div>\n</div>\n<!-- End Left part -->";
            });
        }
    }
}
