/*
 * Holds three message handlers built on BaseConfig. RenpinConfig scores a name for the current day
 * and maps the score to a label, and YuceConfig picks a fortune entry from an embedded table by
 * number or by name. CaipiaoConfig downloads lottery results as XML and either lists the
 * categories or shows one lottery's draw, deferring to base.Process when it builds no reply.
 */
using System;
using Tallenor.Framework.Utils;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Text;

namespace Tallenor.Bianmin
{
	/// <summary>
	/// 今日人品
	/// </summary>
	public class RenpinConfig : BaseConfig
	{
		public RenpinConfig()
		{
			this.Name = @"今日人品";
			this.Command = @"^(人品)\s*(.+)$";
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
			var name = m.Groups[2].Value.Trim();
			
			int renpin = 0;
			// Three fixed names skip the hash: two score 100 and one scores -1, the only scores
			// outside 0 to 99.
			if(name == "张三" || name == "王五")
				renpin = 100;
			else if(name =="李四")
				renpin = -1;
			else
			{
				int value = 0;
			
				// Sums Unicode code points, stepping over the low half of each surrogate pair so a
				// character outside the BMP counts once.
				for (int i = 0; i < name.Length; i++)
				{
					value += char.ConvertToUtf32(name, i);
					if (char.IsSurrogatePair(name, i)) i++;
				}
				// Adding whole days since the Unix epoch, read from the local clock, makes the
				// score change daily but stay the same within a day; for example, a sum of 131
				// plus 20000 days gives 20131 % 100 = 31, which falls in the 平凡一生 band.
				value += (int)(DateTime.Now - new DateTime(1970,1,1)).TotalDays;
				renpin = value % 100;
			}
			
			string context = null;
			
			// The bands are tested in ascending order, so each one covers the scores above the
			// previous bound, such as 1 to 5 or 96 to 99.
			if(renpin < 0)
				context = "注定是被吃的命，还是算了吧";
			else if(renpin == 0)
				context = "歪瓜裂枣乱成堆";
			else if(renpin <= 5)
				context = "人渣";
			else if(renpin <= 10)
				context = "剩男";
			else if(renpin <= 15)
				context = "又穷又丑矮脚虎";
			else if(renpin <= 20)
				context = "骚客";
			else if(renpin <= 25)
				context = "留守儿童";
			else if(renpin <= 30)
				context = "二杆子";
			else if(renpin <= 35)
				context = "平凡一生";
			else if(renpin <= 40)
				context = "一般男生";
			else if(renpin <= 45)
				context = "非吾良配";
			else if(renpin <= 50)
				context = "三姑六婆都嫌弃";
			else if(renpin <= 55)
				context = "万里挑一";
			else if(renpin <= 60)
				context = "刚刚好的存在";
			else if(renpin <= 65)
				context = "熊熊吾爱";
			else if(renpin <= 70)
				context = "街坊四邻先进标兵";
			else if(renpin <= 75)
				context = "鼠鼠万岁";
			else if(renpin <= 80)
				context = "想把男神摆家里";
			else if(renpin <= 85)
				context = "独一无二";
			else if(renpin <= 90)
				context = "意气风发似人杰，妙笔丹青驻东华";
			else if(renpin <= 95)
				context = "天神下凡";
			else if(renpin <= 99)
				context = "高富帅";
			else if(renpin == 100)
				context = "必须是高富帅，凡人不可直视";

			return string.Format(@"{0}，{1}的人品今天是{2}点，{3}", name[0],  string.Join("", new string[name.Length]), renpin, context);
		}
	}
	/// <summary>
	/// 运势配置
	/// </summary>
	public class YuceConfig : BaseConfig
	{
		public YuceConfig()
		{
			this.Name = "运势";
			this.Command = @"^(运势)\s*(.+)$";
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
			var name = m.Groups[2].Value.Trim();
			// Each ';'-separated entry has four space-separated fields: its own number from 0 to
			// 99, a label, a second number and a second label. These fill the 运势签, 运势值, 签体 and 偈语
			// lines of the reply in that order.
			var array = "0 大凶 1 小吉;1 小吉 2 小凶;2 小吉 3 小凶;3 小吉 4 小凶;4 小吉 5 凶;5 小吉 6 小凶;6 小吉 7 小凶;7 小吉 8 小凶;8 大吉 9 凶;9 大吉 10 大凶;10 大吉 11 大凶;11 大吉 12 大凶;12 中吉 13 中凶;13 中吉 14 中凶;14 中吉 15 中凶;15 中吉 16 吉;16 小吉 17 大凶;17 中吉 18 凶;18 中吉 19 中凶;19 中吉 20 吉;20 中吉 21 凶;21 中吉 22 小凶;22 中吉 23 吉;23 中吉 24 凶;24 中吉 25 凶;25 中吉 26 吉;26 小吉 27 小凶;27 小吉 28 吉;28 小吉 29 凶;29 小吉 30 凶;30 吉 31 大凶;31 大吉 32 小凶;32 小吉 33 凶;33 小吉 34 小凶;34 小吉 35 小凶;35 中吉 36 凶;36 中吉 37 吉;37 小吉 38 小凶;38 中吉 39 凶;39 中吉 40 吉;40 小吉 41 凶;41 中吉 42 吉;42 小吉 43 吉;43 大吉 44 小凶;44 中吉 45 小凶;45 小吉 46 小凶;46 小吉 47 小凶;47 小吉 48 小凶;48 中吉 49 凶;49 中吉 50 吉;50 中吉 51 凶;51 小吉 52 凶;52 小吉 53 吉;53 小吉 54 凶;54 小吉 55 大吉;55 中吉 56 吉;56 小吉 57 小凶;57 小吉 58 吉;58 小吉 59 中凶;59 小吉 60 凶;60 中吉 61 小凶;61 小吉 62 小凶;62 中吉 63 吉;63 小吉 64 凶;64 小吉 65 吉;65 小吉 66 吉;66 中吉 67 大凶;67 中吉 68 凶;68 中吉 69 小凶;69 中吉 70 小凶;70 中吉 71 吉;71 小吉 72 凶;72 小吉 73 大吉;73 大吉 74 吉;74 中吉 75 凶;75 中吉 76 大凶;76 大吉 77 小凶;77 小吉 78 小凶;78 中吉 79 吉;79 小吉 80 小凶;80 小吉 81 中凶;81 中吉 82 凶;82 中吉 83 小吉;83 小吉 84 吉;84 中吉 85 凶;85 小吉 86 吉;86 小吉 87 小吉;87 大吉 88 小凶;88 大吉 89 中凶;89 中吉 90 凶;90 中吉 91 吉;91 大吉 92 凶;92 大吉 93 小凶;93 中吉 94 小凶;94 小吉 95 小凶;95 小吉 96 凶;96 小吉 97 小凶;97 小吉 98 小凶;98 中吉 99 凶;99 中吉 0 吉";

			string[] list = array.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			long num = 0;
			// Numeric input picks an entry directly. Other text uses the same code-point sum as
			// RenpinConfig, without the day offset, so a name always draws the same entry.
			if(!long.TryParse(name, out num))
			{
				for (int i = 0; i < name.Length; i++)
				{
					num += char.ConvertToUtf32(name, i);
					if (char.IsSurrogatePair(name, i)) i++;
				}
			}
			// Folds num into range even when it is negative: with 100 entries, input -3 gives -3 %
			// 100 = -3, then 97, then 97 again.
			num = ((num % list.Length) + list.Length) % list.Length;
			
			string[] strs = list[num].Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			
			// Only the label decides which verse is appended: 大凶 and 大吉 each have their own, and
			// every other label shares the default 中签 verse.
			switch(strs[1])
			{
				case "大凶" :
					strs[1] += " - 你今天的运势很遭糕，你已经快要去往西天极乐世界了，临走前一定要把这一点风水先留给自己 - 世界上最遥远的距离，不是生与死的距离，而是我挡住了全世界的光，却没能照亮你 - 剑走偏锋 - 下下下签";
					break;
				case "大吉" :
					strs[1] += " - 你今天的运势超乎寻常的好，简直要爆表了 - 友情的小船，说断线就断线...... - 小小的头骨里藏着一个人的一生 - 卿须怜我我怜卿 - 上上签";
					break;
				default :
					strs[1] += " - 天机不可泄露，泄露天机，你什么都不是 - 期待下一个十年再相遇，我岁月无忧你明媚如旧 - 酸葡萄心理 - 中签";
					break;
			}
			return string.Format(@"{0}，{1}的运势如下：

运势签：{2}
运势值：{3}
签体：{4}
签上偈语：{5}", name[0],  string.Join("", new string[name.Length]), strs[0], strs[1], strs[2], strs[3]);
		}
	}
	/// <summary>
	/// 彩票配置
	/// </summary>
	public class CaipiaoConfig : BaseConfig
	{
		public CaipiaoConfig()
		{
			this.Name = "彩票";
			this.Command = "彩票";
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
		    // Strips the keyword and the whitespace after it. A bare 彩票 has no whitespace to
		    // match, so it stays unchanged and selects the category list below.
		    string result = System.Text.RegularExpressions.Regex.Replace(Message, @"^彩票\s+", "");
		    
		    string value = string.Empty;
		    
			var config = Encoding.UTF8.GetString(new HttpWebClient().DownloadData("http://api.k780.com/?app=lottery.record&appkey=YOUR_APPKEY&sign=YOUR_SIGN&format=xml"));
			if(!string.IsNullOrWhiteSpace(config))
			{
				XmlDocument doc=new XmlDocument();
				doc.LoadXml(config);
				
				// Either the bare keyword or 分类 in any case lists every category; any other text
				// is looked up as an exact cpname.
				if(result == "彩票" || "分类".Equals(result,StringComparison.CurrentCultureIgnoreCase))
				{
					StringBuilder sb = new StringBuilder("以下是全国的彩票类别：");
					Array.ForEach(doc.SelectNodes("/xml/result/row").OfType<XmlNode>().ToArray(), node => {
						
						// Each row's first three child elements are read by position, so their
						// order in the response decides what lands in each slot.
						sb.AppendFormat(@"
【{0}】{1} - {2}"
						                , node.ChildNodes[0].InnerText
						                , node.ChildNodes[1].InnerText
						               	, node.ChildNodes[2].InnerText);
					});
					sb.AppendFormat(@"
发送【彩票 X】查询彩票游戏的开奖情况");
					
					value = sb.ToString();
				}
				else
				{
					// Takes the first row whose cpname child equals the text exactly; if none
					// matches, value stays empty.
					var node = doc.SelectSingleNode(string.Format("/xml/result/row[cpname=\"{0}\"]", result));
					
					if(node != null)
					{
						value = string.Format(@"{0}开奖啦～

开奖期数：{1}
领奖期限：{2}

开奖号码：{3} {4} {5} {6} {7}

奖池：{8}
开奖时间：{9}", node["cpname"].InnerText
						                    , node["expect"].InnerText
						                    , node["creward"].InnerText
						                    , node["result1"].InnerText
						                    , node["result2"].InnerText
						                    , node["result3"].InnerText
						                    , node["result4"].InnerText
						                    , node["result5"].InnerText
						                    , node["resbonus"].InnerText
						                    , node["time"].InnerText);
					}
				}
			}
			
			// An empty value, from a blank download or an unmatched name, hands the message back
			// to base.Process.
			if(!string.IsNullOrWhiteSpace(value))
				return value;
			
			return base.Process(Message);
		}
	}
}
