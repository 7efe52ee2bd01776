using System.Collections.Generic;

namespace Tallenor.ClusterKeywords
{
    public class ClusterKeywordsConfig : Tallenor.Framework.SDK.PluginConfig
    {
        public List<string> Keywords { get; set; }

        public string SavePath { get; set; }

        public List<uint> Admins { get; set; }

        public List<string> Emails { get; set; }

        public ClusterKeywordsConfig()
        {
            this.Keywords = new List<string>();
            this.SavePath = "logs";
            this.Admins = new List<uint>();
            this.Emails = new List<string>();
        }
    }
}
