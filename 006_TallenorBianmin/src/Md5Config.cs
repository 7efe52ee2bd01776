/*
 * Replies with the MD5 of the trimmed text after the md5 keyword, in both its 32-digit and its
 * 16-digit form.
 */
using System;
using Tallenor.Framework.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// 32位md5
	/// </summary>
	public class Md5Config : BaseConfig
	{
		public Md5Config()
		{
			this.Name = @"md5计算器";
			this.Command = @"^(md5)\s*(.+)$";
			this.Description = @"";
		}

		/// <summary>
		/// 执行插件
		/// </summary>
		/// <param name="Message">消息</param>
		/// <returns>md5</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string Process(string Message)
		{
			var result = m.Groups[2].Value.Trim();

			string md5Result = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(result, "MD5");
			
			// The 16-digit form is the middle of the 32-digit hex string: the 16 characters
			// starting at index 8, so the first eight and last eight are dropped.
			string md5Result16 = md5Result.Substring(8, 16);
			
			return string.Format("你输入{0}的md5计算结果如下：\r\n32位计算结果：{1}\r\n16位计算结果：{2}", result, md5Result, md5Result16);
		}
	}
}
