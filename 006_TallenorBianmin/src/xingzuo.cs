/*
 * Reports a daily horoscope. It downloads an array of per-sign records as JSON and picks the
 * record whose astro equals the captured sign name. It then joins that record's name, day summary
 * and every fortune type/content pair into one text. xzret and fortune are the shapes the JSON is
 * read into. If no sign matches, or any step throws, it falls back to base.Process.
 */
namespace Tallenor.Bianmin
{
    using Tallenor.Framework.Utils;
    using System;
    using System.Linq;
    using System.Net;
    using System.Text;

    /// <summary>
    /// One per-sign record of the reply. Process reads astro, day and fortune; updatetime is never
    /// read.
    /// </summary>
    public class xzret
    {
        /// <summary>
        /// 星座名字
        /// </summary>
        public string astro { get; set; }

        /// <summary>
        /// 星座運勢
        /// </summary>
        public fortune[] fortune { get; set; }

        /// <summary>
        /// 今日簡評
        /// </summary>
        public string day { get; set; }

        /// <summary>
        /// 更新時間
        /// </summary>
        public string updatetime { get; set; }
    }

    /// <summary>
    /// One entry in a record's fortune list, written out as "type:content".
    /// </summary>
    public class fortune
    {
        /// <summary>
        /// 運勢類型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 運勢描述內容
        /// </summary>
        public string content { get; set; }
    }

    /// <summary>
    /// star
    /// </summary>
    public class xingzuoConfig : BaseConfig
    {
        public xingzuoConfig()
        {
            this.Name = "xingzuo";
            // The sign is compared with astro by exact string equality, so "xingzuo 双鱼座" works
            // only if the reply spells the name the same way.
            this.Command = @"^(xingzuo)\s+(\S+)$";
            this.Description = @"xingzuo 双鱼座; 星座运势";
        }

        public override string Process(string Message)
        {
            try
            {
                WebClient client = new WebClient();

                var html = client.DownloadString("http://api.jisuapi.com/astro/fortune?appkey=YOUR_APPKEY");
                // The whole array is fetched on each call. FirstOrDefault returns null when no
                // record matches, which leads to the fallback.
                var result = Tallenor.Framework.Utils.JSON.Deserialize<xzret[]>(html).FirstOrDefault(c => c.astro == m.Groups[2].Value);

                if (result != null)
                {
                    // The builder starts with the name, and AppendLine adds the day text right
                    // after it. For astro "A" and day "D", the text so far is "AD" followed by a
                    // newline.
                    var sb = new StringBuilder(result.astro);

                    sb.AppendLine(result.day);

                    // AppendFormat adds no separator, so the pairs run together as "t1:c1t2:c2". A
                    // null fortune array throws here, and the catch handles it.
                    result.fortune.ToList().ForEach(f => sb.AppendFormat("{0}:{1}", f.type, f.content));

                    return sb.ToString();
                }


            }
            catch (Exception ex)
            {

            }
            return base.Process(Message);
        }
    }
}
