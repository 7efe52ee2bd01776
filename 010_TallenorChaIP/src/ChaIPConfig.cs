/*
 * Holds the plugin's single editable setting, a reply template filled by string.Format, with a
 * default value set in the constructor and edited in a property grid through a rich-text editor.
 */
using Tallenor.Framework.SDK;
using System.ComponentModel;
using System.Drawing.Design;

namespace Tallenor.ChaIP
{
    public class ChaIPConfig : PluginConfig
    {
        public ChaIPConfig()
        {
            // Used as a string.Format template whose argument {0} is the scraped result block.
            XML = "<index><url>" +
                  "</url>" +
                  "<data><![CDATA[<p>Hello, ChaIP!</p>{0}]]></data>" +
                  "</index>";
        }

        [DisplayName("统计代码")]
        [Description("不懂请勿修改，切勿修改{0}变量，否则无法工作")]
        [Category("设置")]
        [Editor(typeof(Framework.Utils.PropertyGridRichText), typeof(UITypeEditor))]
        public string XML { get; set; }
    }
}
