/*
 * Row of the Qiushibaike table, mapped by Dapper attributes with Id as key. ToString joins qid,
 * PubTime, Content and Picture with colons.
 */
using System;
using Dapper;

namespace Tallenor.Qiushibaike
{
    [Table("Qiushibaike")]
    public class Qiushi
    {
        [Key]
        public long Id { get; set; }

        public long qid { get; set; }

        public long SendCount { get; set; }

        public string Content { get; set; }
        public string Picture { get; set; }
        public DateTime PubTime { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2}:{3}", qid, PubTime, Content, Picture);
        }
    }
}
