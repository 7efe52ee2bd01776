/*
 * Stand-in route for 008_TallenorAgent (recharge API): chongzhiagentapi.php?paytype&qq&password&money&useqq
 * answers plain text; the plugin charges its user only when the text holds "充值成功".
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
                return string.Format("充值成功：{0} 已充值 {1} 元（{2}）", qq, money, r.Query["paytype"]);
            });
        }
    }
}
