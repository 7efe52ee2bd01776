/*
 * Answers the weather command by sending the trimmed place name to a remote forecast endpoint with
 * browser-like headers. The bytes go through Util.Decompress before UTF-8 decoding, and the JSON
 * is read into Resp. When desc is OK, the reply joins a current-conditions line, one line per
 * forecast entry and, if present, a line for yesterday. Other outcomes, including exceptions
 * swallowed by the empty catch, end in base.Process.
 */
using System;
using Tallenor.Framework.Utils;
using System.Data;
using System.Text;
using System.Web;

namespace Tallenor.Bianmin
{
	public class weatherConfig:BaseConfig
	{
		public weatherConfig() :base(){
			Name = "紫先锋天气预报";
			Command = @"^(天气)\s*(.+)$";
			Description = "回复’天气+地点’，即可获得发当地天气，如：天气 北京";
		}
		
		public override string Process(string Message)
		{
			try
			{
				var keyword = m.Groups[2].Value.Trim();
				var wc = new Tallenor.Framework.Utils.HttpWebClient();
				wc.Headers.Add("User-Agent","Mozilla/5.0 (Windows NT 6.2; rv:27.0) Gecko/20100101 Firefox/27.0");
				// The request advertises gzip and deflate, and the downloaded bytes are passed
				// through Util.Decompress before decoding.
				wc.Headers.Add("Accept-Encoding","gzip, deflate");
				
				var url = string.Format("http://api.pc.zol.com.cn/Forecast/city_details/?city_name={0}",HttpUtility.UrlEncode(keyword, Encoding.UTF8) );
				var dt = wc.DownloadData(url);
				dt = Util.Decompress(dt);
				var ret = Encoding.UTF8.GetString(dt);
				if(!string.IsNullOrWhiteSpace(ret))
				{
					var resp = JSON.Deserialize<Resp>(ret);
					// This is an exact, case-sensitive comparison with OK. data is not
					// null-checked, so a null data or forecast throws, is caught, and leads to
					// base.Process.
					if(resp != null && resp.desc == "OK"){
						var data = resp.data;
						var sb = new StringBuilder();
						sb.AppendFormat( "<p><b>{0}:</b>{1}℃ {2}。</p>", HttpUtility.HtmlEncode(data.city), HttpUtility.HtmlEncode(data.wendu), HttpUtility.HtmlEncode(data.ganmao) ) ;
						foreach (var item in data.forecast) {
							sb.AppendFormat( "<p>{0}，天气{1}，气温{2}到{3}，{4}{5}</p>", HttpUtility.HtmlEncode(item.date), HttpUtility.HtmlEncode(item.type), HttpUtility.HtmlEncode(item.low), HttpUtility.HtmlEncode(item.high), HttpUtility.HtmlEncode(item.fengxiang), HttpUtility.HtmlEncode(item.fengli) );
						}
						// Yesterday is appended after the forecast lines, so it appears last in
						// the reply.
						if(data.yesterday!= null){
							sb.AppendFormat( "<p>{0}，天气{1}，气温{2}到{3}，{4}{5}</p>", HttpUtility.HtmlEncode(data.yesterday.date), HttpUtility.HtmlEncode(data.yesterday.type), HttpUtility.HtmlEncode(data.yesterday.low), HttpUtility.HtmlEncode(data.yesterday.high), HttpUtility.HtmlEncode(data.yesterday.fx), HttpUtility.HtmlEncode(data.yesterday.fl) );
						}
						return sb.ToString();
					}
				}
			}
			catch(Exception)
			{
				
			}
			return base.Process(Message);
		}
		
		
		public class Resp{
			public string desc{get;set;}
			public d data{get;set;}
		}
		public class d{
			public string wendu { get; set; }
			public string ganmao { get; set; }
			public forecast[] forecast { get; set; }
			public yesterday yesterday { get; set; }
			public string city { get; set; }
		}
		
		public class forecast{
			public string fengxiang { get; set; }
			public string fengli { get; set; }
			public string high { get; set; }
			public string type { get; set; }
			public string low { get; set; }
			public string date { get; set; }
		}
		
		/// <summary>
		/// Same fields as forecast except the wind values are named fx and fl, so it needs its own
		/// class.
		/// </summary>
		public class yesterday{
			public string fl { get; set; }
			public string fx { get; set; }
			public string high { get; set; }
			public string type { get; set; }
			public string low { get; set; }
			public string date { get; set; }
		}
		
		
	}
}
