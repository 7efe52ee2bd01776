// Stand-ins for the two merchant back-ends (PayPlugin.ReBuildUsers: "TenPay", "TradeSource"),
// which the first commit does not hold. They are billing services: these stand-ins fetch
// nothing and answer unpaid, i.e. no new trades. The account name is the cookie it was made from.
using System.Collections.Generic;
using Tallenor.Pay;

namespace TradeFetch
{
    public class CookieTradeUser : User
    {
        public CookieTradeUser(string cookie)
        {
            UserType = "TenPay";
            Cookie = cookie;
            UserName = cookie;
        }

        public override List<Trade> GetNewTrades()
        {
            OKCount++;
            return new List<Trade>();
        }
    }
}

namespace TradeSync
{
    public class TradeSource : TradeFetch.CookieTradeUser
    {
        public TradeSource(string cookie) : base(cookie)
        {
            UserType = "TradeSource";
        }
    }
}
