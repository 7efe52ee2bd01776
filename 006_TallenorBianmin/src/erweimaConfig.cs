/*
 * Builds a rich-text JSON reply whose image is a QR code of the text after "NR", drawn by the
 * liantu API from the URL-encoded content.
 */
using Tallenor.Framework.Utils;
using System;
using System.Web;

namespace Tallenor.Bianmin
{
    public class erweimaConfig : BaseConfig
    {
        public erweimaConfig()
        {
            Name = "二维码";
            Command = @"^(NR)\s*(.+)$";
            Description = "NR+二维码内容（如链接）";
        }

        public override string Process(string Message)
        {
            try
            {
                var content = m.Groups[2].Value.Trim();
                var gs = HttpUtility.UrlEncode(content);
                // The doubled braces produce literal JSON braces. That brace makes the plugin send
                // this reply without the Reply template or fee.
                return string.Format("{{\"return_type\":\"rich_text\",\"content\":\"<img style='width:100%' src='{0}'/><br/>以上结果仅做参考，不保证准确率，注意扫码安全\"}}", string.Format("http://qr.liantu.com/api.php?text={0}", (gs)));
            }
            catch (Exception)
            {
            }
            return base.Process(Message);
        }
    }
}
