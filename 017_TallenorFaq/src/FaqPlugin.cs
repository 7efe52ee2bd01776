/*
 * Answers chat messages from a Lucene index of question-answer pairs. Start loads Config,
 * initialises the PanGu segmenter and opens one shared IndexWriter before hooking four message
 * events; Stop optimises and releases it. Each event maps its chat to an id (the group id, or 1,
 * 2, 3 for private, temporary and discussion chats) and calls Reply. Reply runs admin commands,
 * applies the id and prefix filters, then returns the best-matching question's answer. Writes
 * commit at once because each search opens a fresh searcher on the index directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using Tallenor;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using FaqManagement;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Lucene.Net.Search;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.PanGu;
using Lucene.Net.QueryParsers;
using PanGu;

namespace Tallenor.Faq
{
	public class FaqPlugin : Plugin
	{
		public Config config;
		/// <summary>
		/// Serialises AddFaq and UpdateFaq on the shared writer; because it is static, it is shared
		/// by every plugin instance.
		/// </summary>
		static readonly object objAdd = new object();

		private Segment PanGuSeg;
		private string locDir;

		/// <summary>
		/// Used both for indexing the Question field and for parsing queries, so stored and
		/// searched terms are split the same way.
		/// </summary>
		private PanGuAnalyzer QuestionAnalyzer;
		private IndexWriter IndexWriter;

		public FaqPlugin()
		{
			locDir = Util.MapPath(@"Data\Faq", false);
			QuestionAnalyzer = new PanGuAnalyzer();

			this.PluginName = "自动应答服务";
			this.Description = "提供机器人自动应答服务,支持群聊，私聊，临时会话，讨论组消息";
		}

		public override bool ShowForm()
		{
			using (var form = new FaqManagerForm(this)) form.ShowDialog();
			return base.ShowForm();
		}

		public override bool Start()
		{
			// Without the Dict folder the user must complete the download dialog; any other result
			// aborts the start.
			if (!System.IO.Directory.Exists(Util.MapPath(@"Dict", false)))
			{
				var dlg = new FormDownload();
				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
			}
			config = PluginConfig.Init<Config>("");

			Segment.Init();
			PanGuSeg = new Segment();
			LoadIndex();

			ReceiveClusterIM += FaqPlugin_ReceiveClusterIM;
			ReceiveNormalIM += FaqPlugin_ReceiveNormalIM;
			ReceiveTempIM += FaqPlugin_ReceiveTempIM;
			ReceiveSubjectIM += FaqPlugin_ReceiveSubjectIM;
			return base.Start();
		}

		private void FaqPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
		{
			var msg = Reply(e.Cluster.ExternalId, e.ClusterMember.QQ, e.Message);
			if (!string.IsNullOrWhiteSpace(msg))
			{
				Reply(e, msg);
			}
		}

		private void FaqPlugin_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
		{
			var msg = Reply(1, e.QQ, e.Message);
			if (!string.IsNullOrWhiteSpace(msg))
			{
				Reply(e, msg);
			}
		}

		private void FaqPlugin_ReceiveTempIM(object sender, ReceiveTempIMQQEventArgs e)
		{
			var msg = Reply(2, e.QQ, e.Message);
			if (!string.IsNullOrWhiteSpace(msg))
			{
				SendTempMessage(e.ExternalId, e.QQ, msg);
				e.Cancel = true;
			}
		}

		private void FaqPlugin_ReceiveSubjectIM(object sender, ReceiveSubjectIMQQEventArgs e)
		{
			var msg = Reply(3, e.QQ, e.Message);
			if (!string.IsNullOrWhiteSpace(msg))
			{
				SendSubjectMessage(e.ClusterId, msg);
				e.Cancel = true;
			}
		}

		public override bool Stop()
		{
			UnloadIndex();
			return base.Stop();
		}

		private void LoadIndex()
		{
			try
			{
				var dir = new DirectoryInfo(locDir);
				if (IndexWriter == null)
				{
					// A new index is created only when the directory is missing; otherwise
					// documents are appended to the existing index. MaxFieldLength(32) caps the
					// terms indexed per field at 32.
					IndexWriter = new IndexWriter(FSDirectory.Open(dir), QuestionAnalyzer, !dir.Exists, new IndexWriter.MaxFieldLength(32));
				}

				this.OnLog("初始化索引完成{0}", IndexWriter.NumDocs());
			}
			catch (Exception ex)
			{
				this.OnLog("初始化索引失败{0}{1}", ex.Message, ex.StackTrace);
			}
		}

		private void UnloadIndex()
		{
			try
			{
				if (IndexWriter != null)
				{
					IndexWriter.Optimize();
					IndexWriter.Dispose();
					// Setting the field to null lets a later Start reopen the index, because
					// LoadIndex only builds a writer when none exists.
					IndexWriter = null;
				}
			}
			catch (Exception ex)
			{
				this.OnLog("初始化索引失败{0}{1}", ex.Message, ex.StackTrace);
			}
		}
		internal void ClearIndex()
		{
			IndexWriter.DeleteAll();
			IndexWriter.Commit();
		}

		internal void AddFaq(Faq info)
		{
			try
			{
				lock (objAdd)
				{
					var my_document = new Document();
					// Id is indexed untokenised so Term lookups in DeleteFaq and UpdateFaq match
					// it exactly; only Question is analysed for search, while Answer is kept
					// whole.
					my_document.Add(new Field("Id", info.Id, Field.Store.YES, Field.Index.NOT_ANALYZED));
					my_document.Add(new Field("Question", info.Question, Field.Store.YES, Field.Index.ANALYZED));
					my_document.Add(new Field("Answer", info.Answer, Field.Store.YES, Field.Index.NOT_ANALYZED));
					IndexWriter.AddDocument(my_document);
					// Committing each document makes it visible to the searcher that
					// SearchDocuments opens next.
					IndexWriter.Commit();
				}
			}
			catch (Exception ex)
			{
				this.OnLog("添加索引失败。{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		internal void DeleteFaq(string id)
		{
			try
			{
				IndexWriter.DeleteDocuments(new Term("Id", id));
				IndexWriter.Commit();
			}
			catch (Exception ex)
			{
				this.OnLog("删除索引失败。{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		internal void UpdateFaq(Faq info)
		{
			try
			{
				lock (objAdd)
				{
					var my_document = new Document();
					my_document.Add(new Field("Id", info.Id, Field.Store.YES, Field.Index.NOT_ANALYZED));
					my_document.Add(new Field("Question", info.Question, Field.Store.YES, Field.Index.ANALYZED));
					my_document.Add(new Field("Answer", info.Answer, Field.Store.YES, Field.Index.NOT_ANALYZED));
					IndexWriter.UpdateDocument(new Term("Id", info.Id), my_document);
					IndexWriter.Commit();
				}
			}
			catch (Exception ex)
			{
				this.OnLog("修改索引失败。{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		static readonly object objLog = new object();
		internal void SaveMessage(uint externalId, uint qq, string msg)
		{
			lock (objLog)
			{
				File.AppendAllText(Path.Combine(Util.MapPath(@"Data/Faq/Log"), "log.txt"), string.Format("时间:{0}\t群:{1}\tQQ:{2}\r\n{3}\r\n\r\n", DateTime.Now, externalId, qq, msg));
			}
		}

		internal string SegmentText(string text)
		{
			var sb = new StringBuilder();
			// Query-syntax characters are escaped before segmenting. Each word is followed by a
			// comma, so words A and B give "A,B,", and Trim leaves that trailing comma in place.
			PanGuSeg.DoSegment(QueryParser.Escape(text)).ToList().ForEach(t =>
			{
				sb.AppendFormat(@"{0},", t.Word);
			});
			return sb.ToString().Trim();
		}

		internal List<Document> SearchDocuments(string text)
		{
			var list = new List<Document>();
			try
			{
				// A fresh read-only searcher per call sees every commit made so far.
				var searcher = new IndexSearcher(FSDirectory.Open(new DirectoryInfo(locDir)), true);
				text = SegmentText(text);
				if (string.IsNullOrWhiteSpace(text))
				{
					return list;
				}
				var parser = new QueryParser(Lucene.Net.Util.Version.LUCENE_30, "Question", QuestionAnalyzer)
				{
					DefaultOperator = QueryParser.Operator.OR
				};

				var q = parser.Parse(text);
				// At most 100 hits are returned; new Sort() orders them by relevance, so index 0
				// is the best match.
				var docs = searcher.Search(q, null, 100, new Sort());

				for (int i = 0; i < docs.ScoreDocs.Length; i++)
				{
					var doc = searcher.Doc(docs.ScoreDocs[i].Doc);
					list.Add(doc);
				}
				searcher.Dispose();
			}
			catch (Exception ex)
			{
				this.OnLog("搜索结果失败。{0}{1}", ex.Message, ex.StackTrace);
			}

			return list;
		}

		internal string GetAnswer(string text)
		{
			var list = SearchDocuments(text);
			if (list.Count > 0)
			{
				return list[0].Get("Answer");
			}
			return null;
		}

		internal string Reply(uint ExternalId, uint QQ, string Message)
		{
			// Admin commands are checked before the chat filter, so admins can use them in any
			// chat, including unlisted ones.
			if (base.Config.AdminQQs.Contains(QQ))
			{
				if (Message.StartsWith("+群"))
				{
					int count = 0;
					// Ids are taken from the message text; if it holds none, the current chat's id
					// is used.
					var list = Util.ToUintList(Message);
					if (list.Count == 0)
					{
						list.Add(ExternalId);
					}
					list.ForEach(t =>
					{
						// While 0 is listed, real group ids above 10000 are skipped as already
						// covered. For example, with [0], "+群 123456" adds nothing and reports 0.
						if (t <= 10000 || !config.ExternalIds.Contains(0))
						{
							if (!config.ExternalIds.Contains(t))
							{
								config.ExternalIds.Add(t);
								count++;
							}
						}
					});
					config.Save();
					return string.Format("添加{0}群成功", count);
				}
				if (Message.StartsWith("-群"))
				{
					int count = 0;
					var list = Util.ToUintList(Message);
					if (list.Count == 0)
					{
						list.Add(ExternalId);
					}
					list.ForEach(t =>
					{
						if (config.ExternalIds.Contains(t))
						{
							config.ExternalIds.Remove(t);
							count++;
						}
					});
					config.Save();
					return string.Format("删除{0}群成功", count);
				}
				if (Message.StartsWith("+答"))
				{
					int count = 0;
					// Strips the two-character command; only entries that split into exactly two
					// parts become a question and an answer.
					var list = Util.ToStringArrList(Message.Substring(2));
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] != null && list[i].Length == 2)
						{
							Faq f = new Faq();
							f.Question = list[i][0].Trim();
							f.Answer = list[i][1].Trim();
							AddFaq(f);
							count++;
						}
					}
					// Media in the command message is fetched only for private chats (1) and real
					// groups; temporary and discussion chats skip it.
					if (ExternalId == 1)
					{
						DownloadQQImages(QQ, Message);
						DownloadQQAudios(QQ, Message);
					}
					else if (ExternalId > 10000)
					{
						DownloadClusterImages(ExternalId, Message);
						DownloadClusterAudios(ExternalId, Message);
					}
					return string.Format("添加{0}条问答成功", count);
				}
				if (Message.StartsWith("-答"))
				{
					var list = SearchDocuments(Message.Substring(2));
					if (list != null && list.Count > 0)
					{
						DeleteFaq(list[0].Get("Id"));
						return string.Format("删除问题【{0}】的答案成功。{1}", list[0].Get("Question"), list[0].Get("Answer"));
					}
					return "没有找到匹配结果，未删除";
				}

			}
			// An unlisted id passes only when it is a real group above 10000 and 0 is listed. For
			// example, with [0], a private message (id 1) gets no reply.
			if (!config.ExternalIds.Contains(ExternalId))
			{
				if (ExternalId <= 10000 || !config.ExternalIds.Contains(0))
				{
					return null;
				}
			}
			if (ExternalId > 10000)
			{
				// Groups need the prefix when one is set; it is cut off before searching, and an
				// empty or null prefix removes nothing.
				if (!string.IsNullOrWhiteSpace(config.Prefix) && !Message.StartsWith(config.Prefix))
				{
					return null;
				}
				Message = Message.Substring((config.Prefix ?? "").Length);
			}

			var msg = GetAnswer(Message);

			if (!string.IsNullOrWhiteSpace(msg))
			{
				msg = config.ReplyTemplate.Replace("[结果]", msg);
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(config.DefaultReply))
				{
					msg = config.DefaultReply;
				}
				if (config.SaveLog)
				{
					// The unanswered question is logged on a background task so the reply is not
					// delayed.
					Task.Factory.StartNew(() =>
					{
						SaveMessage(ExternalId, QQ, Message);
					});
				}
			}
			return msg;
		}
	}
}
