// Stand-in for the Lucene.Net 3.0.3 and PanGu members that 017_TallenorFaq calls; neither package is served.
// Each class keeps the 3.0.3 name and hands on to Lucene.Net 4.8.0-beta00017 (extern alias L48);
// the PanGu analyzer and word segmenter hand on to Lucene.Net.Analysis.SmartCn 4.8.0-beta00017.
extern alias L48;
using System;
using System.Collections.Generic;
using System.IO;
using L48Version = L48::Lucene.Net.Util.LuceneVersion;

namespace Lucene.Net.Util
{
	public enum Version { LUCENE_30 }
}

namespace Lucene.Net.Analysis
{
	public abstract class Analyzer
	{
		internal L48::Lucene.Net.Analysis.Analyzer Inner;
	}
}

namespace Lucene.Net.Analysis.PanGu
{
	/// <summary>PanGu analyzer stand-in: SmartCn's Chinese analyzer.</summary>
	public class PanGuAnalyzer : Analyzer
	{
		public PanGuAnalyzer()
		{
			Inner = new L48::Lucene.Net.Analysis.Cn.Smart.SmartChineseAnalyzer(L48Version.LUCENE_48);
		}
	}
}

namespace PanGu
{
	public class WordInfo
	{
		public string Word;
	}

	/// <summary>PanGu segmenter stand-in: the words SmartCn's analyzer finds in the text.</summary>
	public class Segment
	{
		private static L48::Lucene.Net.Analysis.Analyzer analyzer;

		public static void Init()
		{
			analyzer = new L48::Lucene.Net.Analysis.Cn.Smart.SmartChineseAnalyzer(L48Version.LUCENE_48);
		}

		public ICollection<WordInfo> DoSegment(string text)
		{
			var words = new List<WordInfo>();
			using (var ts = analyzer.GetTokenStream("", text))
			{
				var term = ts.AddAttribute<L48::Lucene.Net.Analysis.TokenAttributes.ICharTermAttribute>();
				ts.Reset();
				while (ts.IncrementToken())
					words.Add(new WordInfo { Word = term.ToString() });
				ts.End();
			}
			return words;
		}
	}
}

namespace Lucene.Net.Documents
{
	public class Field
	{
		public enum Store { YES, NO }
		public enum Index { NO, ANALYZED, NOT_ANALYZED }

		internal L48::Lucene.Net.Documents.Field Inner;

		public Field(string name, string value, Store store, Index index)
		{
			var s = store == Store.YES ? L48::Lucene.Net.Documents.Field.Store.YES : L48::Lucene.Net.Documents.Field.Store.NO;
			if (index == Index.ANALYZED)
				Inner = new L48::Lucene.Net.Documents.TextField(name, value, s);
			else if (index == Index.NOT_ANALYZED)
				Inner = new L48::Lucene.Net.Documents.StringField(name, value, s);
			else
				Inner = new L48::Lucene.Net.Documents.StoredField(name, value);
		}
	}

	public class Document
	{
		internal L48::Lucene.Net.Documents.Document Inner;

		public Document() : this(new L48::Lucene.Net.Documents.Document()) { }

		internal Document(L48::Lucene.Net.Documents.Document inner)
		{
			Inner = inner;
		}

		public void Add(Field field)
		{
			Inner.Add(field.Inner);
		}

		public string Get(string name)
		{
			return Inner.Get(name);
		}
	}
}

namespace Lucene.Net.Store
{
	public abstract class Directory
	{
		internal L48::Lucene.Net.Store.Directory Inner;
	}

	public class FSDirectory : Directory
	{
		public static FSDirectory Open(DirectoryInfo path)
		{
			return new FSDirectory { Inner = L48::Lucene.Net.Store.FSDirectory.Open(path) };
		}
	}
}

namespace Lucene.Net.Index
{
	using Lucene.Net.Analysis;
	using Lucene.Net.Documents;

	public class Term
	{
		internal L48::Lucene.Net.Index.Term Inner;

		public Term(string field, string text)
		{
			Inner = new L48::Lucene.Net.Index.Term(field, text);
		}
	}

	public class IndexWriter : IDisposable
	{
		/// <summary>At most this many terms of a field are indexed.</summary>
		public class MaxFieldLength
		{
			internal int Limit;

			public MaxFieldLength(int limit)
			{
				Limit = limit;
			}
		}

		private L48::Lucene.Net.Index.IndexWriter inner;

		public IndexWriter(Lucene.Net.Store.Directory d, Analyzer a, bool create, MaxFieldLength mfl)
		{
			var limited = new L48::Lucene.Net.Analysis.Miscellaneous.LimitTokenCountAnalyzer(a.Inner, mfl.Limit);
			var conf = new L48::Lucene.Net.Index.IndexWriterConfig(L48Version.LUCENE_48, limited)
			{
				OpenMode = create ? L48::Lucene.Net.Index.OpenMode.CREATE : L48::Lucene.Net.Index.OpenMode.APPEND
			};
			inner = new L48::Lucene.Net.Index.IndexWriter(d.Inner, conf);
			// 3.0.3 writes the empty index at once, so a searcher can open it before the first document.
			if (create)
				inner.Commit();
		}

		public int NumDocs() { return inner.NumDocs; }

		public void AddDocument(Document doc) { inner.AddDocument(doc.Inner); }

		public void UpdateDocument(Term term, Document doc) { inner.UpdateDocument(term.Inner, doc.Inner); }

		public void DeleteDocuments(Term term) { inner.DeleteDocuments(term.Inner); }

		public void DeleteAll() { inner.DeleteAll(); }

		public void Commit() { inner.Commit(); }

		public void Optimize() { inner.ForceMerge(1); }

		public void Dispose() { inner.Dispose(); }
	}
}

namespace Lucene.Net.Search
{
	using Lucene.Net.Documents;

	public class Query
	{
		internal L48::Lucene.Net.Search.Query Inner;
	}

	public class Filter
	{
		internal L48::Lucene.Net.Search.Filter Inner;
	}

	/// <summary>A Sort with no fields sorts by relevance.</summary>
	public class Sort
	{
		internal L48::Lucene.Net.Search.Sort Inner = L48::Lucene.Net.Search.Sort.RELEVANCE;
	}

	public class ScoreDoc
	{
		public int Doc;
		public float Score;
	}

	public class TopDocs
	{
		public int TotalHits;
		public ScoreDoc[] ScoreDocs;
	}

	public class TopFieldDocs : TopDocs { }

	public class IndexSearcher : IDisposable
	{
		private L48::Lucene.Net.Index.DirectoryReader reader;
		private L48::Lucene.Net.Search.IndexSearcher inner;

		public IndexSearcher(Lucene.Net.Store.Directory d, bool readOnly)
		{
			reader = L48::Lucene.Net.Index.DirectoryReader.Open(d.Inner);
			inner = new L48::Lucene.Net.Search.IndexSearcher(reader);
		}

		public TopFieldDocs Search(Query query, Filter filter, int n, Sort sort)
		{
			var docs = inner.Search(query.Inner, filter == null ? null : filter.Inner, n, sort.Inner);
			var result = new TopFieldDocs { TotalHits = docs.TotalHits, ScoreDocs = new ScoreDoc[docs.ScoreDocs.Length] };
			for (int i = 0; i < docs.ScoreDocs.Length; i++)
				result.ScoreDocs[i] = new ScoreDoc { Doc = docs.ScoreDocs[i].Doc, Score = docs.ScoreDocs[i].Score };
			return result;
		}

		public Document Doc(int i)
		{
			return new Document(inner.Doc(i));
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}

namespace Lucene.Net.QueryParsers
{
	using Lucene.Net.Analysis;
	using Lucene.Net.Search;

	public class QueryParser
	{
		public enum Operator { OR, AND }

		private L48::Lucene.Net.QueryParsers.Classic.QueryParser inner;

		public QueryParser(Lucene.Net.Util.Version version, string field, Analyzer a)
		{
			inner = new L48::Lucene.Net.QueryParsers.Classic.QueryParser(L48Version.LUCENE_48, field, a.Inner);
		}

		public Operator DefaultOperator
		{
			get { return inner.DefaultOperator == L48::Lucene.Net.QueryParsers.Classic.Operator.AND ? Operator.AND : Operator.OR; }
			set { inner.DefaultOperator = value == Operator.AND ? L48::Lucene.Net.QueryParsers.Classic.Operator.AND : L48::Lucene.Net.QueryParsers.Classic.Operator.OR; }
		}

		public Query Parse(string text)
		{
			return new Query { Inner = inner.Parse(text) };
		}

		public static string Escape(string text)
		{
			return L48::Lucene.Net.QueryParsers.Classic.QueryParserBase.Escape(text);
		}
	}
}
