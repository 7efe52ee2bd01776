/*
 * Shows each of the user's clusters as a list row and lets the user enable, disable or configure
 * the ClusterConfig bound to it. On load, a row's Tag holds the matching config from
 * plugin.configs, or stays null when none exists, and State reads Enable only for a config with
 * Off false. Both menu handlers insert a default config into a row with a null Tag, so later
 * actions on that row update it instead.
 */
namespace Tallenor.ChangeCard
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	#endregion

	public class FormMain : System.Windows.Forms.Form
	{
		// Fields
		ChangeCardPlugin plugin;
		#region UI Declare...

		internal System.ComponentModel.IContainer components;
				 
		internal System.Windows.Forms.ListView lst_bind;
		internal System.Windows.Forms.ColumnHeader chd_extid;
		internal System.Windows.Forms.ColumnHeader chd_name;
		internal System.Windows.Forms.ColumnHeader chd_creator;
		internal System.Windows.Forms.ColumnHeader chd_members;
		internal System.Windows.Forms.ColumnHeader chd_state;
		internal System.Windows.Forms.StatusStrip st_tips;
		internal System.Windows.Forms.ContextMenuStrip mn_bind;
		internal System.Windows.Forms.ToolStripMenuItem mi_switch;
		internal System.Windows.Forms.ToolStripMenuItem mi_config;
		#endregion
		// Methods

		public FormMain(ChangeCardPlugin plugin)
		{
			this.plugin = plugin;
			InitializeComponent();
		}
		
		private void Main_Load(object sender, EventArgs e)
		{	this.plugin.User.Clusters.ForEach(c=> {
		        ClusterConfig t = plugin.configs.FirstOrDefault(cn=>cn.ExternalId == c.ExternalId);
		        var item = new ListViewItem(
		            new string[]{
		                c.ExternalId.ToString(),c.Name,c.Creator.ToString(),c.members.Count.ToString(),
		                t!=null && !t.Off ? "Enable" : "Disable"
		            }
		        );
		        if(t != null)
		            item.Tag = t;
		        lst_bind.Items.Add(item);
    		});
		}

		private void mn_bind_Opening(object sender, CancelEventArgs e)
		{
		}

		private void mi_switch_Click(object sender, EventArgs e)
		{
			// Acts only on exactly one selected row; otherwise the click does nothing.
			if(lst_bind.SelectedItems.Count == 1)
			{
				var item = lst_bind.SelectedItems[0];
				var cc = item.Tag as ClusterConfig;
				if(cc!=null){
					cc.Off=!cc.Off;
					plugin.Update(cc);
				}
				else {
					// Column 0 holds the ExternalId text; the new config starts with Off false, so
					// the first click on an unconfigured row enables it.
					cc = new ClusterConfig {ExternalId=uint.Parse(item.SubItems[0].Text),Off=false,Cmd="true",Kickout=String.Empty,Warn=String.Empty,WhiteList=String.Empty};
					plugin.Insert(cc);
					item.Tag = cc;
				}
				// Index 4 is the State column, fifth in the column order set in
				// InitializeComponent.
				item.SubItems[4].Text = cc.Off ? "Disable" : "Enable";
			}
		}

		private void mi_config_Click(object sender, EventArgs e)
		{
			if(lst_bind.SelectedItems.Count == 1)
			{
				var item = lst_bind.SelectedItems[0];
				var cc = item.Tag as ClusterConfig;
				if(cc==null){
					cc = new ClusterConfig {ExternalId=uint.Parse(item.SubItems[0].Text),Off=false,Cmd="true",Kickout=String.Empty,Warn=String.Empty,WhiteList=String.Empty};
					plugin.Insert(cc);
					item.Tag = cc;
				}
				var fc = new FormConfig(plugin.User.Clusters.FirstOrDefault(t=>t.ExternalId == cc.ExternalId),cc);
				fc.ShowDialog();
				// Update runs whatever the dialog result, saving any change made to cc while it
				// was open.
				plugin.Update(cc);
				item.SubItems[4].Text = cc.Off ? "Disable" : "Enable";
			}
		}
		
		private void lst_bind_MouseDoubleClick(object sender, MouseEventArgs e)
		{
		    // A double-click runs the Configure handler on the current selection.
		    mi_config.PerformClick();
		}

		#region UI Code...

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lst_bind = new System.Windows.Forms.ListView();
			this.chd_extid = new System.Windows.Forms.ColumnHeader();
			this.chd_name = new System.Windows.Forms.ColumnHeader();
			this.chd_creator = new System.Windows.Forms.ColumnHeader();
			this.chd_members = new System.Windows.Forms.ColumnHeader();
			this.chd_state = new System.Windows.Forms.ColumnHeader();
			this.mn_bind = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mi_switch = new System.Windows.Forms.ToolStripMenuItem();
			this.mi_config = new System.Windows.Forms.ToolStripMenuItem();
			this.st_tips = new System.Windows.Forms.StatusStrip();
			this.mn_bind.SuspendLayout();
			this.SuspendLayout();
			// 
			// lst_bind
			// 
			this.lst_bind.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.chd_extid,
									this.chd_name,
									this.chd_creator,
									this.chd_members,
									this.chd_state});
			this.lst_bind.ContextMenuStrip = this.mn_bind;
			this.lst_bind.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lst_bind.FullRowSelect = true;
			this.lst_bind.GridLines = true;
			this.lst_bind.Location = new System.Drawing.Point(0, 0);
			this.lst_bind.Name = "lst_bind";
			this.lst_bind.Size = new System.Drawing.Size(605, 383);
			this.lst_bind.TabIndex = 0;
			this.lst_bind.View = System.Windows.Forms.View.Details;
			this.lst_bind.UseCompatibleStateImageBehavior = false;
			this.lst_bind.MouseDoubleClick+=new MouseEventHandler(this.lst_bind_MouseDoubleClick);
			// 
			// chd_extid
			// 
			this.chd_extid.Text = "External ID";
			this.chd_extid.Width = 120;
			// 
			// chd_name
			// 
			this.chd_name.Text = "Name";
			this.chd_name.Width = 122;
			// 
			// chd_creator
			// 
			this.chd_creator.Text = "Creator";
			this.chd_creator.Width = 103;
			// 
			// chd_members
			// 
			this.chd_members.Text = "Members";
			// 
			// chd_state
			// 
			this.chd_state.Text = "State";
			// 
			// mn_bind
			// 
			this.mn_bind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.mi_switch,
									this.mi_config});
			this.mn_bind.Name = "mn_bind";
			this.mn_bind.Size = new System.Drawing.Size(130, 48);
			this.mn_bind.Opening += new System.ComponentModel.CancelEventHandler(this.mn_bind_Opening);
			// 
			// mi_switch
			// 
			this.mi_switch.Name = "mi_switch";
			this.mi_switch.Size = new System.Drawing.Size(129, 22);
			this.mi_switch.Text = "Enable/Disable";
			this.mi_switch.Click += new System.EventHandler(this.mi_switch_Click);
			// 
			// mi_config
			// 
			this.mi_config.Name = "mi_config";
			this.mi_config.Size = new System.Drawing.Size(129, 22);
			this.mi_config.Text = "Configure...";
			this.mi_config.Click += new System.EventHandler(this.mi_config_Click);
			// 
			// st_tips
			// 
			this.st_tips.Location = new System.Drawing.Point(0, 383);
			this.st_tips.Name = "st_tips";
			this.st_tips.Size = new System.Drawing.Size(605, 22);
			this.st_tips.TabIndex = 1;
			this.st_tips.Text = "st_tips";
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(605, 405);
			this.Controls.Add(this.lst_bind);
			this.Controls.Add(this.st_tips);
			this.Name = "Main";
			this.Text = "Card Change Plugin";
			this.Load += new System.EventHandler(this.Main_Load);
			this.mn_bind.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
