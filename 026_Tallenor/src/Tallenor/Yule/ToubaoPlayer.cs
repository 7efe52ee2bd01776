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
    }
}
