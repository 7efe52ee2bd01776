/*
 * Evaluates the arithmetic expression after the 计算 keyword with DataTable.Compute and replies with
 * its text; any exception or null result hands the message back to base.Process.
 */
using System;
using Tallenor.Framework.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// 简单的计算
	/// </summary>
	public class JisuanConfig : BaseConfig
	{
		public JisuanConfig()
		{
			this.Name = "简单的计算";
			this.Command = @"^计算\s*(.+)$";
			this.Description = "";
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
				// Compute with an empty filter evaluates the captured text as a standalone
				// expression, so 计算 1+2*3 yields 7.
				var result = new System.Data.DataTable().Compute(m.Groups[1].Value, "");
				if(result != null)
					return result.ToString();
			}
			catch(Exception)
			{
			}
			
			return base.Process(Message);
		}
	}
}
