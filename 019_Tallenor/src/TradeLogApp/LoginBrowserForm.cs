// Stand-ins for the merchant login windows and the browser cookie tools that TradeLogForm calls
// and the first commit does not hold (they were an embedded browser and the system cookie store).
// Here the account's cookie is pasted by hand; there is no browser, so no cookie files to clear.
using System.Windows.Forms;
using Tallenor.Pay;

namespace LoginBrowser
{
    public class LoginBrowserForm : Form
    {
        protected readonly TextBox txtCookie = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public LoginBrowserForm()
        {
            var ok = new Button { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Text = "商家后台 Cookie";
            Controls.Add(txtCookie);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public User GetToken()
        {
            return new TradeFetch.CookieTradeUser(txtCookie.Text.Trim());
        }
    }
}

namespace SessionBrowser
{
    public class SessionBrowserForm : LoginBrowser.LoginBrowserForm
    {
        public User GetSession()
        {
            return new TradeSync.TradeSource(txtCookie.Text.Trim());
        }
    }
}

namespace BrowserCookieTools
{
    public static class BrowserCookieCleaner
    {
        public static void ClearCookieFiles() { }

        public static void RefreshCookieSettings() { }
    }
}
