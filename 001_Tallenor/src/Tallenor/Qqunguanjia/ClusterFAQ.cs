namespace Tallenor.Qqunguanjia
{
    /// <summary>
    /// One FAQ entry per row: a question and its answer, tied to a group and a QQ.
    /// </summary>
    public class ClusterFAQ
    {
        /// <summary>
        /// Marks Id as the row key Dapper uses for Get, Update and Insert.
        /// </summary>
        [Dapper.Key]
        public long Id { get; set; }

        public long ExternalId { get; set; }

        /// <summary>
        /// 问题
        /// </summary>
        public string Question { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public string Answer { get; set; }

        /// <summary>
        /// 绑定QQ
        /// </summary>
        public long QQ { get; set; }
    }
}
