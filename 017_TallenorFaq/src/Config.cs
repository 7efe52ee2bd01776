/*
 * Settings for the FAQ plugin, edited in a property grid and read by FaqPlugin.Reply to decide
 * which chats get answers, which group prefix triggers a lookup, and how replies and unanswered
 * questions are handled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;

namespace Tallenor.Faq
{
	public class Config : PluginConfig
	{
		private List<uint> _ExternalIds;
		private string _Prefix;
		private string _DefaultReply;
		private string _ReplyTemplate;
		private bool _SaveLog;

		/// <summary>
		/// Defaults enable all groups through the "0" entry, set a group prefix, use a template
		/// containing the [结果] placeholder, give a fallback reply and turn on logging of unanswered
		/// questions.
		/// </summary>
		public Config()
		{
			ExternalIds = Util.ToUintList("0");
			Prefix = "#问";
			ReplyTemplate = "#答[结果]";
			DefaultReply = "没有找到结果";
			SaveLog = true;
		}

		/// <summary>
		/// Ids 1, 2 and 3 stand for private, temporary and discussion chats. An entry of 0 only
		/// admits real group ids above 10000, so those three codes must be listed explicitly.
		/// </summary>
		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		[Category("设置")]
		[Description("一行一个群号\r\n0表示所有群\r\n1表示私聊\r\n2表示临时会话\r\n3表示讨论组\r\n其它群号")]
		[DisplayName("群号")]
		public List<uint> ExternalIds
		{
			get { return _ExternalIds; }
			set { _ExternalIds = value; }
		}

		[Category("设置")]
		[Description("群内加前缀，防止干扰群内正常聊天")]
		[DisplayName("群聊前缀")]
		public string Prefix
		{
			get { return _Prefix; }
			set { _Prefix = value; }
		}


		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		[DisplayName("默认回复")]
		[Description("没有找到匹配结果，默认回复语句")]
		[Category("设置")]
		public string DefaultReply
		{
			get { return _DefaultReply; }
			set { _DefaultReply = value; }
		}

		[Category("设置")]
		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		[DisplayName("回复模板")]
		[Description("支持变量：[结果]")]
		public string ReplyTemplate
		{
			get { return _ReplyTemplate; }
			set { _ReplyTemplate = value; }
		}

		[DisplayName("保存无法回复的问题")]
		[Category("设置")]
		[Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
		[Description("保存无法回复的问题，方便后期完善机器人问题库")]
		public bool SaveLog
		{
			get { return _SaveLog; }
			set { _SaveLog = value; }
		}
	}
}
