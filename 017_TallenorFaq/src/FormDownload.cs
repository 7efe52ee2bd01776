// The word dictionary download window that Start opens when the Dict folder is missing (after 026's
// FormDownload): fetches the dictionary zip, unpacks it beside Tallenor.exe and closes with OK.
using System;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using Tallenor.Framework.Utils;

namespace Tallenor.Faq
{
	public class FormDownload : Form
	{
		private ProgressBar progressBar1;
		private string temp;

		public FormDownload()
		{
			progressBar1 = new ProgressBar { Dock = DockStyle.Fill };
			Controls.Add(progressBar1);
			ClientSize = new System.Drawing.Size(360, 30);
			Text = "下载词库";
			Load += FormDownload_Load;
		}

		private void FormDownload_Load(object sender, EventArgs e)
		{
			temp = System.IO.Path.GetTempFileName();
			var client = new WebClient();
			client.DownloadProgressChanged += (s, a) => BeginInvoke(new Action(() => progressBar1.Value = a.ProgressPercentage));
			client.DownloadFileCompleted += FormDownload_DownloadFileCompleted;
			client.DownloadFileAsync(new Uri("http://www.plugins.example/Plugins/Faq/Dict/latest.zip"), temp);
		}

		private void FormDownload_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action(() => FormDownload_DownloadFileCompleted(sender, e)));
				return;
			}
			DialogResult = DialogResult.Cancel;
			if (e.Error == null)
			{
				using (var zip = ZipFile.Read(temp, new ReadOptions { Encoding = Encoding.Default }))
				{
					zip.ExtractAll(Util.MapPath(), ExtractExistingFileAction.OverwriteSilently);
				}
				DialogResult = DialogResult.OK;
			}
			Close();
		}
	}
}
