using Tallenor.Framework.Entities;

namespace Tallenor.Yule
{
    public class ToubaoPlayer
    {
        public ClusterMember Member { get; set; }

        public string input { get; set; }

        /// <summary>
        /// Compared verbatim against the bet patterns in Toubao.Winner.
        /// </summary>
        public string Cmd { get; set; }

        public long Point { get; set; }

        public int Winner { get; set; }

        // 管理员改骰时的报数 (YulePlugin.BuildReply): qq, the player's three picked numbers and how many of them show.
        public uint qq { get { return Member.QQ; } }
        public int a { get; set; }
        public int b { get; set; }
        public int c { get; set; }
        public int count { get; set; }
    }
}
