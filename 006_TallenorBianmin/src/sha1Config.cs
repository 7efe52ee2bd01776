/*
 * Replies with the SHA-1 digest of the UTF-8 bytes of the trimmed text after the sha1 keyword.
 */
using System;
using Tallenor.Framework.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// sha1加密算法
	/// </summary>
	public class sha1Config : BaseConfig
	{
		public sha1Config()
		{
			this.Name = @"sha1加密算法";
			this.Command = @"^(sha1)\s*(.+)$";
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
			// SHA-1 yields a 20-byte digest, which Util.ToHex formats for the reply; the reply's
			// label counts 40 digits, two per byte.
			var sha1Result = new System.Security.Cryptography.SHA1CryptoServiceProvider().ComputeHash(System.Text.Encoding.UTF8.GetBytes(result));
			
			return string.Format(@"{0}的sha1计算结果如下：
40位：{1}", result, Util.ToHex(sha1Result));
		}
	}
}
