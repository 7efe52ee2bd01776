/*
 * Holds the posting settings edited in the property grid: the hours to post at, whether to post to
 * all groups or only listed ones, the group id list, the message entries and the rotation
 * position. The plugin advances and saves Index on each post, so the position persists between
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using ResourceStrings;

namespace Tallenor.DoYouKnow
{
	public class DYKConfig : PluginConfig
	{
		[DisplayName("发送时间")]
		[Category("设置")]
		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		[Description("只能整点发送，例如需要早晨8点晚上8点发送，填写：8,20，一行一个")]
		public List<int> Hours
		{
			get;
			set;
		}

		[DisplayName("发送所有群")]
		[Description("设置为True则发送所有的群，排除“例外”设置，设置为False则只发送给“例外”里的群号")]
		[Category("设置")]
		public bool SendAll
		{
			get;
			set;
		}

		[Description("发送所有群设置为true时，这里填写的群号码不发送。\r\n发送所有群设置为false时，只发送这里填写的号码。\r\n一行一个群号码")]
		[Category("设置")]
		[DisplayName("例外")]
		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		public List<uint> ExternalIds
		{
			get;
			set;
		}

		[DisplayName("发送内容")]
		[Category("设置")]
		[Description("每次发送1条，多条使用空行分隔，支持变量[换行]")]
		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		public List<string> Content
		{
			get;
			set;
		}

		[Category("设置")]
		[Description("从0开始，如果发送内容是#则取消发送，可实现夜间休眠防止骚扰群友\r\n如需整点报时，调整发送索引和当前时间“时”一致即可，从0-23")]
		[DisplayName("发送索引")]
		public int Index
		{
			get;
			set;
		}

		public DYKConfig()
		{
			Hours = new List<int>(new int[24]
			{
				0,
				1,
				2,
				3,
				4,
				5,
				6,
				7,
				8,
				9,
				10,
				11,
				12,
				13,
				14,
				15,
				16,
				17,
				18,
				19,
				20,
				21,
				22,
				23
			});
			SendAll = false;
			ExternalIds = new List<uint>();
			Content = Util.ToStringList(StringTable.GetString(0));
			// Starts at the current hour, so the next hour's post, advanced first, is that hour's
			// entry; the plugin wraps it to 0 when the increment reaches the entry count.
			Index = DateTime.Now.Hour;
		}
	}
}
