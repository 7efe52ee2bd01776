using System;
using Tallenor.Framework.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using System.Text;


namespace Tallenor.Bianmin
{
	/// <summary>
	/// 域名备案查询
	/// </summary>
	public class icpret
	{
		/// <summary>
		/// 域名
		/// </summary>
		public string dm { get; set; }

		/// <summary>
		/// 返回的状态值：1 存在有备案，0 无备案状态，2 错误
		/// </summary>
		public string st { get; set; }

		/// <summary>
		/// 返回的信息，如：查询成功、域名未备案，请仔细核对域名
		/// </summary>
		public string msg { get; set; }

		/// <summary>
		/// 域名备案编号
		/// </summary>
		public string icpnum { get; set; }

		/// <summary>
		/// 主办单位名称
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// 审核日期
		/// </summary>
		public string pass_date { get; set; }

		/// <summary>
		/// 网站名称
		/// </summary>
		public string url { get; set; }

        /// <summary>
        /// 备案类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 网站首页网址
        /// </summary>
        public string fuze { get; set; }

		/// <summary>
		/// 主办单位性质
		/// </summary>
		public string corp { get; set; }
	}
	
	/// <summary>
	/// 域名备案查询
	/// </summary>
	public class icpConfig : BaseConfig
	{
		public icpConfig()
		{
			this.Name = @"icp备案查询";
			this.Command = @"^(icp)\s*(.+)$";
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

		    result = result.ToLower().Replace("http://", "").Replace("https://", "").Replace("www.", "");
			
			// The domain goes into the query string as is. The body is read as UTF-8 and
			// deserialized into icpret.
			var ret = JSON.Deserialize<icpret>(System.Text.Encoding.UTF8.GetString(new System.Net.WebClient().DownloadData(string.Format("http://137.tm/api/api.php?icp={0}", result))));
			
			// Labels follow argument position, not field names: 域名 shows url, 备案信息 shows type and
			// 网站首页 shows fuze. Reordering the arguments changes what each label displays.
			return string.Format("{0}\r\n{1}\r\n域名:{2}\r\n备案性质:{3}\r\n备案信息:{4}\r\n网站首页:{5}\r\n备案号:{6}\r\n审核日期:{7}",
                                  ret.dm,
                                  ret.name,
                                  ret.url,
                                  ret.corp,
                                  ret.type,
                                  ret.fuze,
                                  ret.icpnum,
				                  ret.pass_date);
		}
	}
}
