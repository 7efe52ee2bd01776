/*
 * Turns a download link into three alternative link forms, with no network access. Each form is
 * Base64 over Encoding.Default bytes, placed into a fixed text template.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Text;

    public class xiazaidizhiConfig : BaseConfig
    {
        public xiazaidizhiConfig()
        {
            this.Name = "xiazaidizhi";
            // Group 2 must start with ed2k, magnet or thunder. The lazy .*? anchored by $ still
            // takes the rest of the message.
            this.Command = @"^(eMule|asd|thunder)\s+((?:ed2k|magnet|thunder).*?)$";
            this.Description = @"thunder ed2k://|file|杀破狼2.HD1080P国语中英双字.mkv|8188813134|D308B7FE6ECC29F0805002CA36970E97|/; 链接转换";
        }

        public override string Process(string Message)
        {
            var url = m.Groups[2].Value;

            // {0} is the link wrapped in ed2k file syntax, {1} is the link inside the second
            // wrapped form, and {2} is the raw link. All three are Base64 encoded, and {0} is used
            // twice in the template. This method has no try/catch.
            return string.Format(@"
eMule:
ed2k://|file|{0}|/{1}/

ASD Resource:
https://www.asd.com/play?url={0}

坐等迅雷去开发静默下载的功能，然后........

迅雷:
thunder://{2}
",
                 Convert.ToBase64String(Encoding.Default.GetBytes(string.Format(@"ed2k://|file|{0}|/", url))),
                Convert.ToBase64String(Encoding.Default.GetBytes(string.Format(@"ed2k://|file|http://www.asd.com/play?url={0}|/", url))),
                Convert.ToBase64String(Encoding.Default.GetBytes(url))
                );


        }
    }
}
