/*
 * One question-answer pair, keyed by a new GUID string that index updates and deletes match on.
 */
using System;

namespace Tallenor.Faq
{
	public class Faq
	{
		public Faq()
		{
			Id = Guid.NewGuid().ToString();
		}
		public string Id { get; set; }
		public string Question { get; set; }
		public string Answer { get; set; }
	}
}
