/*
 * Downloads an archive to a temporary file in the background, shows its progress in the bar, then
 * unpacks it next to the given path and closes the dialog. The load handler starts the download on
 * a task, and either WebClient event may arrive off the UI thread, so each handler re-posts itself
 * through BeginInvoke before it touches controls. The dialog result is set to OK only after every
 * entry has been extracted.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using Ionic.Zip;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Tallenor.Yule
{
    public partial class FormDownload : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only the directory part of this path is used, as the extraction target.
        /// </summary>
        string path;
        /// <summary>
        /// Set on the background task before the download starts and read back by the completion
        /// handler.
        /// </summary>
        string temp;
        public FormDownload()
        {
            InitializeComponent();
        }

        public FormDownload(string path) : this()
        {
            this.path = path;
        }


        private void FormDownload_Load(object sender, EventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                temp = System.IO.Path.GetTempFileName();
                WebClient client = new WebClient();
                client.DownloadFileCompleted += FormDownload_DownloadFileCompleted;
                client.DownloadProgressChanged += FormDownload_DownloadProgressChanged;
                client.DownloadFileAsync(new Uri("http://www.plugins.example/Plugins/Yule/Yule/latest.zip"), temp);
            });
        }

        private void FormDownload_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Re-enters this same handler on the UI thread, where InvokeRequired is false, so
                // the second pass falls through to the update.
                this.BeginInvoke(new System.Threading.ThreadStart(() =>
                {
                    FormDownload_DownloadProgressChanged(sender, e);
                }));
                return;
            }
            this.progressBar1.Value = e.ProgressPercentage;
        }

        private void FormDownload_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Threading.ThreadStart(() =>
                {
                    FormDownload_DownloadFileCompleted(sender, e);
                }));
                return;
            }
            if (e.Error != null)
            {
                // A failed download leaves no zip: the dialog ends without OK, so Start returns false.
                this.Close();
                return;
            }
            string fileName = temp;
            // Entry names are read with Encoding.Default instead of the library's default name
            // encoding.
            using (ZipFile zip = ZipFile.Read(fileName, new ReadOptions { Encoding = Encoding.Default }))
            {
                foreach (ZipEntry entry in zip.Entries)
                {
                    // For a path such as a\b\c.dll the files land in a\b, overwriting any existing
                    // file of the same name.
                    entry.Extract(System.IO.Path.GetDirectoryName(path), ExtractExistingFileAction.OverwriteSilently);
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
