/*
 * Mutable state for one idiom-chain session: the cluster and member involved, the current and next
 * idiom, a sort string, a history of strings and a deadline.
 */
using Tallenor.Framework.Entities;

using System.Collections.Generic;

namespace Tallenor.Yule
{
    /// <summary>
    /// 成语接龙会话类
    /// </summary>
    public class ChengyujielongSession
    {
        public Cluster Cluster { get; set; }

        public ClusterMember Member { get; set; }

        /// <summary>
        /// 排序顺序。
        /// </summary>
        public string Sort { get; set; }

        public Chengyu Chengyu { get; set; }

        /// <summary>
        /// 下一个成语
        /// </summary>
        public Chengyu Next { get; set; }
        /// <summary>
        /// 成语历史
        /// </summary>
        public readonly List<string> History;

        /// <summary>
        /// Creating History here keeps it non-null; as it is readonly the list can't be replaced,
        /// though its entries can still change.
        /// </summary>
        public ChengyujielongSession()
        {
            History = new List<string>();
        }

        /// <summary>
        /// 接龙截止时间
        /// </summary>
        public System.DateTime EndTime { get; set; }
    }
}
