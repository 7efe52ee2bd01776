// Settings of the web bridge: callback URLs (joined by $$), their text encoding, the key sent with each call,
// extra form data, whether a reply with commands cancels the event, the poll interval and the listening port.
using System.ComponentModel;
using Tallenor.Framework.SDK;

namespace Tallenor.WebPlugin
{
    public class WebConfig : PluginConfig
    {
        [Category("设置"), DisplayName("回调地址"), Description("http:// 开头，多个地址使用$$分隔")]
        public string Url { get; set; }

        [Category("设置"), DisplayName("编码"), Description("例如 UTF-8、GBK")]
        public string Encode { get; set; }

        [Category("设置"), DisplayName("密钥")]
        public string Key { get; set; }

        [Category("设置"), DisplayName("附加数据"), Description("附加在回调数据后，例如 a=1&b=2")]
        public string CustomData { get; set; }

        [Category("设置"), DisplayName("拦截消息"), Description("回调返回命令时是否拦截该事件")]
        public bool Cancel { get; set; }

        [Category("设置"), DisplayName("轮询间隔(秒)")]
        public int Sleep { get; set; }

        [Category("设置"), DisplayName("监听端口"), Description("0表示不监听")]
        public int Port { get; set; }

        public WebConfig()
        {
            Url = "";
            Encode = "UTF-8";
            Key = "";
            CustomData = "";
            Sleep = 10;
        }
    }
}
