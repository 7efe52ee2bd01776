using System;
using System.Windows.Forms;
using Tallenor.Framework.Utils;
using System.Linq;

namespace Tallenor.ClusterKeywords
{
    public partial class Form1Main : Form
    {
        private ClusterKeywordsPlugin plugin;
        public Form1Main(ClusterKeywordsPlugin plugin)
        {
            this.plugin = plugin;
            this.InitializeComponent();
        }
        private void Form1Main_Load(object sender, EventArgs e)
        {
            this.txtAdminUserQQ.Text = string.Join(",", this.plugin.config.Admins);
            this.txtEmailList.Text = string.Join(",", this.plugin.config.Emails);
            this.txtKeywords.Text = string.Join(",", this.plugin.config.Keywords);
            this.txtSavePath.Text = this.plugin.config.SavePath;
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            var fbd = new FolderBrowserDialog();
            fbd.Description = "选择聊天记录保存目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                this.txtSavePath.Text = fbd.SelectedPath;
            }
        }

        private void Form1Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.plugin.config.Admins = this.txtAdminUserQQ.Text.ToUintList();
            this.plugin.config.Emails = this.txtEmailList.Text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            this.plugin.config.Keywords = this.txtKeywords.Text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            this.plugin.config.SavePath = this.txtSavePath.Text.Trim();
            this.plugin.config.Save();
        }

    }
}
