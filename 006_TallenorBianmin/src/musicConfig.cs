/*
 * Searches an audio API for the captured keyword. It returns a link built from the first <a>
 * element of the XML reply. Any failure, such as no results or malformed XML, is swallowed and
 * falls back to base.Process.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Xml;

    /// <summary>
    /// music 蓝莲花
    /// </summary>
    public class musicConfig : BaseConfig
    {
        public musicConfig()
        {
            this.Name = "music";
            this.Command = @"^(music|歌曲)\s+(\S+)$";
            this.Description = @"music 蓝莲花";
        }

        public override string Process(string Message)
        {
            try
            {

                var key = m.Groups[2].Value.Trim();

                var url = @"http://www.lizhi.fm/audioapi/s/0/1/50/0/{0}/0/";


                var wc = new Tallenor.Framework.Utils.HttpWebClient();

                // The template has only {0}, so the extra empty argument is ignored by
                // string.Format.
                var result = wc.DownloadString(string.Format(url, key, ""));


                XmlDocument doc = new XmlDocument();
                doc.LoadXml(result);
                // If there is no <a> element, the indexer yields null and the next line throws.
                // The catch then leads to the fallback.
                XmlNode target = doc.GetElementsByTagName(@"a")[0];

                var server = target.ChildNodes[0].InnerText;
                var path = target.ChildNodes[1].InnerText;

                server = server.Substring(0, server.LastIndexOf('/') + 1);

                return server + path;
            }
            catch (Exception ex)
            {
            }
            return base.Process(Message);
        }
    }
}
