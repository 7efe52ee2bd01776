using System;
using Tallenor.Framework.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// base64解密
	/// </summary>
	public class base64decodeConfig : BaseConfig
	{
		public base64decodeConfig()
		{
			this.Name = @"base64解密";
			this.Command = @"^(b64d)\s*(.+)$";
			this.Description = @"";
		}

		/// <summary>
		/// 执行插件
		/// </summary>
		/// <param name="Message">消息</param>
		/// <returns>返回结果</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string Process(string Message)
		{
			var result = m.Groups[2].Value.Trim();
			
			// Input that is not valid Base64 throws FormatException, which is caught here and answered with a reply.
			// Decoded bytes are read as UTF-8.
			try
			{
				return string.Format("{0}的base64解码结果：\r\n{1}", result, System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(result)));
			}
			catch (FormatException)
			{
				return string.Format("{0}不是有效的base64字符串", result);
			}
		}
	}
}
