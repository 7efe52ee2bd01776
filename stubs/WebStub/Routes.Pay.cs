/*
 * Stand-in route for 019_Tallenor (payment intake): the shop's own notice URL that PayPlugin.PutTrade POSTs
 * each new trade to (form trade_no, info, trade_time, user_name, user_id, amount, status, put_status; the URL
 * is set in the plugin's settings, e.g. http://pay.example/api/index.php?w=paysystem). The plugin keeps the
 * answer text as the trade's PutStatus and shows it to the admins; this one echoes the trade it received.
 */
namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Pay()
        {
            Add("pay.example/api/index.php", r => string.IsNullOrEmpty(r.Form["trade_no"]) ? "fail" : "received " + r.Form["trade_no"] + " " + r.Form["amount"] + " " + r.Form["info"]);
        }
    }
}
