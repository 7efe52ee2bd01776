/*
 * Translates the text after the 电影 keyword through a web service and returns the cleaned response,
 * falling back to base.Process on any exception or blank reply.
 */
using System;
using Tallenor.Framework.Utils;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// 翻译
	/// </summary>
	public class ctsConfig : BaseConfig
	{
		public ctsConfig()
		{
			this.Name = "今日电影";
			this.Command = @"^(电影)\s*(.+?)(\s+\w+-\w+)?$";
			this.Description = @"";
		}

		/// <summary>
		/// 执行插件
		/// </summary>
		/// <param name="Message">消息</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string Process(string Message)
		{
			try
			{
				// The optional third group, such as " en-zh", gives the source and target
				// languages split on '-'; without it the text is translated from zh to en.
				var lan = !string.IsNullOrWhiteSpace(m.Groups[3].Value) ? m.Groups[3].Value.Trim() : "zh-en";
				var Url = string.Format("http://fy.ff2g.cn/api/lan.php?q={0}&from={1}&to={2}", HttpUtility.UrlEncode(m.Groups[2].Value, Encoding.GetEncoding("gb2312")), lan.Split('-')[0], lan.Split('-')[1]);
				
				// The query is URL-encoded and the response decoded with the same GB2312 code
				// page.
				var json = Encoding.GetEncoding("gb2312").GetString(new Tallenor.Framework.Utils.HttpWebClient().DownloadData(Url));
				
				if(!string.IsNullOrWhiteSpace(json))
				{
					// Turns escaped "\/" into "/" and literal backslash-n sequences into carriage
					// returns before markup and leftover fragments are stripped.
					json = json.Replace("\\/",@"/").Replace(@"\n", "\r");
					return json.ClearHTML()
                        .Replace("versi_ and_html5.htmloncy_mobile.htmlon",  "")
                        .Replace("^-^",  "")
						.Trim();
				}
			}
			catch(Exception)
			{
			}
			return base.Process(Message);
		}
	}
}
