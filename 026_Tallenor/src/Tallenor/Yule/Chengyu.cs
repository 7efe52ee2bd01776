/*
 * Row type for one idiom record, read and written through Dapper; apart from the two long
 * identifiers every column is a string, and the class holds no logic.
 */
using Dapper;

namespace Tallenor.Yule
{
    public class Chengyu
    {
        /// <summary>
        /// The Key attribute makes Id the primary key for Dapper-based mapping; CID is a separate
        /// value and carries no such mark.
        /// </summary>
        [Key]
        public long Id { get; set; }

        public long CID { get; set; }

        public string Name { get; set; }

        public string Pinyin { get; set; }

        public string Prefix { get; set; }

        public string Prefix1 { get; set; }

        public string Last { get; set; }

        public string Explicate { get; set; }

        public string Reference { get; set; }

        public string Fanti { get; set; }

        public string Changyong { get; set; }

        public string Ganqingsecai { get; set; }

        public string Yongfa { get; set; }

        public string Jiegou { get; set; }

        public string Niandai { get; set; }

        public string Jinyici { get; set; }

        public string Fanyici { get; set; }

        public string Liju { get; set; }

        public string Tags { get; set; }
    }
}
