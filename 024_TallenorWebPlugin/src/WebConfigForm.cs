// The web bridge's settings window that ShowForm opens: a property grid over WebConfig; OK saves it.
using System.Windows.Forms;

namespace Tallenor.WebPlugin
{
    public class WebConfigForm : Form
    {
        public WebConfigForm(WebConfig config)
        {
            Text = "WebAPI插件设置";
            ClientSize = new System.Drawing.Size(420, 360);
            var ok = new Button { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => config.Save();
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = config });
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
