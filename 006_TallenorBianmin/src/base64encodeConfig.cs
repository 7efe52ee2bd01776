/*
 * Replies with the Base64 encoding of the UTF-8 bytes of the trimmed text after the b64a keyword,
 * echoing the input first; for example, abc encodes to YWJj.
 */
using System;
using Tallenor.Framework.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// base64加密算法
	/// </summary>
	public class base64encodeConfig : BaseConfig
	{
		public base64encodeConfig()
		{
			this.Name = @"base64加密";
			this.Command = @"^(b64a)\s*(.+)$";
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
			var result = m.Groups[2].Value.Trim();
			
			// Non-ASCII characters such as Chinese take several UTF-8 bytes each before they are
			// encoded.
			return string.Format("{0}的base64编码结果：\r\n{1}", result, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(result)));
		}
	}
}
