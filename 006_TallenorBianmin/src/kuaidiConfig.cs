/*
 * Handles parcel tracking. Several Chinese words are removed from the carrier token, and what is
 * left is mapped through a small fixed table. The tracking number is then sent to an
 * auto-detection endpoint, and its JSON reply is scanned with regular expressions. An unknown
 * carrier gets a fixed message at once, with no request. A matching reply yields the detected
 * carrier code, or a line per cName entry for one specific code. Anything else, including
 * exceptions, falls back to base.Process.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// kuaidi
    /// </summary>
    public class kuaidiConfig : BaseConfig
    {
        public kuaidiConfig()
        {
            this.Name = "kuaidi";
            // The command needs a keyword, a carrier token and an all-digit number. For "kd ems
            // 1150060889950", group 2 is "ems" and group 3 is the digits; "ems" is not a key in
            // the table below, so that input ends at the fixed message.
            this.Command = @"^(kd|kuaidi)\s+(\w+)\s+(\d+)$";
            this.Description = @"kd ems 1150060889950; 物流查询";
        }

        public override string Process(string Message)
        {
            try
            {
                var kuaidiName = m.Groups[2].Value;
                var kuaidiNo = m.Groups[3].Value;
                // Keys are the accepted carrier names and values the codes. Some keys share a
                // value: "bqcwl" and "anxindakuaixi" both map to "anxindakuaixi". The default
                // string comparer is ordinal and case-sensitive.
                var shortName = new Dictionary<string, string>()
                {
                    {"aae","aae" },
                    {"anjiekuaiyun","anjie" },
                    {"anxindakuaixi","anxindakuaixi" },
                    {"bqcwl","anxindakuaixi" },
                    {"candiaoyoujiyunshuxiangongsi","candiaowuliu" },
                    {"changtongkuaidi","changtong" },
                    {"chengshikuaiyun","chengshikuaiyun" },
                    {"chuanzhiwuliu","chuanzhi" },
                    {"chukouyi","chukouyi" },
                    {"cces","cces" },
                    {"coe","coe" },
                    {"debangwuliu","debangwuliu" }
                };

                // The words are removed before the lookup, so "debangwuliu物流" becomes the key
                // "debangwuliu".
                kuaidiName = kuaidiName.Replace("快递", "");
                kuaidiName = kuaidiName.Replace("包裹", "");
                kuaidiName = kuaidiName.Replace("物流", "");
                kuaidiName = kuaidiName.Replace("包邮", "");
                kuaidiName = kuaidiName.Replace("送", "");

                string code = null;
                if (shortName.ContainsKey(kuaidiName))
                {
                    code = shortName[kuaidiName];
                }
                else
                {
                    return "物流公司不明确";
                }
                
                // string.Format puts the tracking number into {1} and the current millisecond, 0
                // to 999, into {2}.
                var url = @"https://www.kuaidi100.com/autonumber/auto?num={1}&key=undefined&_={2}";

                var wc = new Tallenor.Framework.Utils.HttpWebClient();
                var data = wc.DownloadData(string.Format(url, code, kuaidiNo, DateTime.Now.Millisecond));

                var jsonString = Encoding.UTF8.GetString(data);


                // Needs the fields in exactly this order: comCode, noCount, lengthPre, cName, num.
                // Group 1 is the comCode of the first object that fits.
                Match result = Regex.Match(jsonString, "{\"comCode\":\"(\\w+)\",\"noCount\":\\d+,\"lengthPre\":\\d+,\"cName\":\".*?\",\"num\":\"\\d+\"}", RegexOptions.IgnoreCase);

                if (result.Success)
                {
                    // Collects every cName value in the whole reply, not only the one in the
                    // matched object.
                    var matches = new Regex("\"cName\":\"(.*?)\"").Matches(jsonString);

                    // The comparison ignores case, so "ytokegd" also takes this branch.
                    if ("YTOKEGD".Equals(result.Groups[1].Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var sb = new StringBuilder();

                        foreach (Match item in matches)
                        {
                            sb.AppendLine(string.Format("{0}({1})", item.Groups[1], item.Groups[2]));
                        }

                        return sb.ToString().Trim();
                    }


                    // In all other cases the reply is just the detected code text.
                    return result.Groups[1].Value;
                }


            }
            catch (Exception)
            {

            }

            return base.Process(Message);
        }
    }
}
