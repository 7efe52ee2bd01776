// The FAQ window that ShowForm opens: search the entries, add a question and answer, remove the selected entry.
using System;
using System.Windows.Forms;
using Tallenor.Faq;

namespace FaqManagement
{
	public class FaqManagerForm : Form
	{
		private FaqPlugin plugin;
		private TextBox txtQuestion = new TextBox { Dock = DockStyle.Top };
		private TextBox txtAnswer = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 60 };
		private ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

		public FaqManagerForm(FaqPlugin plugin)
		{
			this.plugin = plugin;
			Text = "问答管理";
			ClientSize = new System.Drawing.Size(500, 400);
			listView.Columns.Add("问题", 200);
			listView.Columns.Add("答案", 280);
			var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
			panel.Controls.Add(Button("查找", (s, e) => Search()));
			panel.Controls.Add(Button("添加", (s, e) =>
			{
				plugin.AddFaq(new Faq { Question = txtQuestion.Text.Trim(), Answer = txtAnswer.Text.Trim() });
				Search();
			}));
			panel.Controls.Add(Button("删除", (s, e) =>
			{
				foreach (ListViewItem item in listView.SelectedItems)
					plugin.DeleteFaq((string)item.Tag);
				Search();
			}));
			Controls.Add(listView);
			Controls.Add(txtAnswer);
			Controls.Add(txtQuestion);
			Controls.Add(panel);
		}

		private static Button Button(string text, EventHandler click)
		{
			var button = new Button { Text = text };
			button.Click += click;
			return button;
		}

		/// <summary>
		/// Lists the entries matching the question box.
		/// </summary>
		private void Search()
		{
			listView.Items.Clear();
			plugin.SearchDocuments(txtQuestion.Text).ForEach(d =>
				listView.Items.Add(new ListViewItem(new[] { d.Get("Question"), d.Get("Answer") }) { Tag = d.Get("Id") }));
		}
	}
}
