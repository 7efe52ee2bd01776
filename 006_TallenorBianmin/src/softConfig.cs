/*
 * Answers the software command by sending the trimmed keyword to a remote search endpoint. It cuts
 * the JSON out of the returned script text, deserializes it through jsonRet, b, softList and soft,
 * and renders up to five hits as HTML. An exception, a blank response or an empty list falls back
 * to base.Process.
 */
using System;
using System.Text;
using System.Web;
using Tallenor.Framework.Utils;
using System.Text.RegularExpressions;
using System.Collections.Generic;


namespace Tallenor.Bianmin
{
	public class softConfig : BaseConfig
	{
		public softConfig() : base()
		{
			Name = "紫先锋软件";
			Command = @"^(软件)\s*(.+)$";
			Description = "回复’软件+关键词’，即可获得相关软件信息，如：软件 记事本";
		}
		
		/// <summary>
		/// Every exit other than a successful render reaches the final base.Process call, including
		/// exceptions, which the empty catch swallows.
		/// </summary>
		public override string Process(string Message)
		{
			try
			{
				var keyword = m.Groups[2].Value.Trim();
				var url = string.Format("http://pc.zol.com.cn/ajax/newtao/search?filter=soft%3A%3A3&page=1&type=keydown&kw={0}&sort=&resource=&cat=&company=&os=", HttpUtility.UrlEncode(keyword, Encoding.UTF8));
				var ret = Encoding.UTF8.GetString(new HttpWebClient().DownloadData(url));
				if(!string.IsNullOrWhiteSpace(ret))
				{
					ret = ret.SubstringByTag("var searchResultAndChannel = {","}\ndefine(");
					ret = ret.Trim();
					// Without Singleline the dot stops at newlines, so group 1 is the rest of the
					// line after the first 'value': key; for example, "a,'value':{x}" gives "{x}".
					var valueMatch = Regex.Match(ret,@"^.*?'value'\:(.*)$");
					if(valueMatch.Success)
					{
						var j = JSON.Deserialize<jsonRet>(valueMatch.Groups[1].Value);
						if(j != null && j.data != null && j.data.softList != null && j.data.softList.list != null && j.data.softList.list.Count > 0){
							var list = j.data.softList.list;
							var sb = new StringBuilder();
							// Output is capped at five entries, so a list of eight yields five
							// blocks, each an image, a name line and a description line.
							for (int i = 0; i < list.Count && i < 5; i++) {
								sb.AppendFormat("<img src='{0}' width=50 height=50/>", HttpUtility.HtmlEncode(list[i].logo48));
								// file_size is a float printed with ToString, so 2.5 shows as
								// 2.5M; every text field is HTML-encoded before insertion.
								sb.AppendFormat("<p><a href='#'>{0}</a>。{1}星，{2}M。{3}</p>", HttpUtility.HtmlEncode(list[i].soft_name), HttpUtility.HtmlEncode(list[i].point), list[i].file_size.ToString(), HttpUtility.HtmlEncode(list[i].update_time));
								sb.AppendFormat("<p>{0}，<a href='{1}'>详细介绍</a></p>", HttpUtility.HtmlEncode(list[i].soft_desc_short), HttpUtility.HtmlEncode(list[i].url));
							}
							return sb.ToString();
						}
					}
				}
			}
			catch(Exception)
			{

			}
			return base.Process(Message);
		}

		public class jsonRet
		{
			public b data{get;set;}
		}
		public class b
		{
			public softList softList{get;set;}
		}
		public class softList{
			public List<soft> list{get;set;}
		}

		public class soft
		{
			public string logo48{get;set;}
			public string soft_name{get;set;}
			public string point{get;set;}
			public string soft_desc_short{get;set;}
			public float file_size{get;set;}
			public string update_time{get;set;}
			public string url{get;set;}
		}

	}
}
