/*
 * Stand-in route for 008_TallenorAgent (recharge API): chongzhiagentapi.php?paytype&qq&password&money&useqq
 * answers plain text; the plugin charges its user only when the text holds "充值成功". A billing service: this
 * stand-in refuses every recharge (an account error naming the agent account asked for), never "充值成功".
 */
namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Agent()
        {
            Add("bot.recharge-service.example/api/chongzhiagentapi.php", r =>
            {
                uint qq;
                int money;
                if (string.IsNullOrEmpty(r.Query["qq"]) || string.IsNullOrEmpty(r.Query["password"]))
                    return "充值失败：代理账号或密码为空";
                if (!uint.TryParse(r.Query["useqq"], out qq) || !int.TryParse(r.Query["money"], out money) || money <= 0)
                    return "充值失败：参数错误";
                return string.Format("充值失败：代理账号{0}不存在或密码错误", r.Query["qq"]);
            });
        }
    }
}
