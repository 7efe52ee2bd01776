/*
 * Shows every game config from the game database in a three-column list of name, a check-mark
 * status and description, and keeps each row's config object in its Tag. The settings menu item,
 * or a double-click, opens a settings dialog picked by the row's name text and then saves that
 * config. The status menu item flips Status on each selected row, redraws its check mark and saves
 * it. The plugin given to the constructor is passed on to the dialogs.
 */
using System;
using System.Windows.Forms;
using Tallenor.Yule;
using System.Drawing;
using System.Collections.Generic;

namespace PluginLauncher
{
    internal class ConfigListForm : Form
    {
        private YulePlugin plugin;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ContextMenuStrip cmsMenu;

        private System.Windows.Forms.ToolStripMenuItem tssMenuSetting;

        private System.Windows.Forms.ToolStripMenuItem tssMenu;

        private System.Windows.Forms.ListView lvData;

        private System.Windows.Forms.ColumnHeader clName;

        private System.Windows.Forms.ColumnHeader clStatus;

        private System.Windows.Forms.ColumnHeader clDescription;

        public ConfigListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the plugin is
        /// stored.
        /// </summary>
        public ConfigListForm(YulePlugin plugin) : this()
        {
            this.plugin = plugin;
        }

        private void ConfigListForm_Load(object sender, EventArgs e)
        {

               // Adds one row per config, in the order AllConfigs holds them.
               YuleStorage.GameDatabase.AllConfigs.ForEach(AddConfigItem);

        }

        private void tssMenuSetting_Click(object sender, EventArgs e)
        {
            // Only the first selected row is handled, even when several are selected.
            if(lvData.SelectedItems.Count > 0)
            {
                ListViewItem lviItem = lvData.SelectedItems[0];
                BaseConfig cConfig = lviItem.Tag as BaseConfig;
                // Column 0 holds config.Name, set by AddConfigItem. A name with no matching case
                // opens no dialog, but the config is still saved below.
                switch(lviItem.SubItems[0].Text)
                {
                    case "小花":
                        // If the Tag is not of the type a case expects, the as-cast hands the
                        // dialog null.
                        using (var form = new CreditPluginUi.SettingsForm(plugin, cConfig as XiaohuaConfig)) form.ShowDialog();
                        break;
                    case "一战到底1V1":
                        new YizhandaodiSettingsUi.YizhandaodiDialog(plugin, cConfig as YizhandaodiConfig).ShowDialog();
                        break;
                    case "抽签和解签":
                        using (var form = new App.Chouqian.Forms.ChouqianConfigForm(plugin, cConfig as ChouqianConfig)) form.ShowDialog();
                        break;
                    case "神猜数字":
                        using (var form = new BullsCowsSettingsUi.SettingsForm(plugin, cConfig as BullsCowsConfig)) form.ShowDialog();
                        break;
                    case "成语接龙":
                        using (var form = new ExtcreditsPlugin.SettingsForm(plugin, cConfig as ChengyujielongConfig)) form.ShowDialog();
                        break;
                    case "猜拳":
                        using (var form = new App.Caiquan.Forms.CaiquanConfigForm(plugin, cConfig as CaiquanConfig)) form.ShowDialog();
                        break;
                    case "三公":
                        using (var form = new App.Sangong.Forms.SangongSettingsForm(plugin, cConfig as SangongConfig)) form.ShowDialog();
                        break;
                    case "抢劫系统":
                        using (var form = new RobSettingsUi.RobConfigForm(plugin, cConfig as RobConfig)) form.ShowDialog();
                        break;
                    case "游玩乐园":
                        new Form道具(plugin, cConfig as PlayConfig).ShowDialog();
                        break;
                    case "骰宝":
                        new Form骰宝(plugin, cConfig as ToubaoConfig).ShowDialog();
                        break;
                    case "日常随机服务":
                        // This dialog gets only the plugin, not the row's config.
                        new Form看图(plugin).ShowDialog();
                        break;
                    case "红包功能":
                        new Form红包(plugin, cConfig as RedConfig).ShowDialog();
                        break;
                }
                YuleStorage.GameDatabase.SaveConfig(cConfig);
            }
        }

        private void tssMenu_Click(object sender, EventArgs e)
        {
            // Each selected row is flipped on its own. With one row on and one off selected, they
            // swap states rather than both ending the same.
            for(int i = 0; i < lvData.SelectedItems.Count; i++)
            {
                  ListViewItem lviItem = lvData.SelectedItems[i];
                  BaseConfig cConfig = lviItem.Tag as BaseConfig;
                  cConfig.Status = !cConfig.Status;
                  lviItem.SubItems[1].Text = cConfig.Status ? "√" : "";
                  // Saved to the same game_config row the dialogs above write.
                  YuleStorage.GameDatabase.SaveConfig(cConfig);
            }
        }

        private void lvData_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Routes to tssMenuSetting_Click, which does nothing when no row is selected.
            tssMenuSetting.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns cmsMenu, so disposing it also disposes the context menu.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tssMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.tssMenuSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.lvData = new System.Windows.Forms.ListView();
            this.clName = new System.Windows.Forms.ColumnHeader();
            this.clStatus = new System.Windows.Forms.ColumnHeader();
            this.clDescription = new System.Windows.Forms.ColumnHeader();
            this.cmsMenu.SuspendLayout();
            this.SuspendLayout();

            this.cmsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMenu,
            this.tssMenuSetting});
            this.cmsMenu.Name = "cmsMenu";
            this.cmsMenu.Size = new System.Drawing.Size(101, 48);

            this.tssMenu.Name = "tssMenu";
            this.tssMenu.Size = new System.Drawing.Size(100, 22);
            this.tssMenu.Text = "状态";
            this.tssMenu.Click += new System.EventHandler(this.tssMenu_Click);

            this.tssMenuSetting.Name = "tssAdd";
            this.tssMenuSetting.Size = new System.Drawing.Size(100, 22);
            this.tssMenuSetting.Text = "设置";
            this.tssMenuSetting.Click += new System.EventHandler(this.tssMenuSetting_Click);

            this.lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clName,
            this.clStatus,
            this.clDescription});
            this.lvData.ContextMenuStrip = this.cmsMenu;
            this.lvData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvData.FullRowSelect = true;
            this.lvData.GridLines = true;
            this.lvData.Location = new System.Drawing.Point(0, 0);
            this.lvData.Name = "lvData";
            this.lvData.Size = new System.Drawing.Size(720, 503);
            this.lvData.TabIndex = 1;
            this.lvData.UseCompatibleStateImageBehavior = false;
            this.lvData.View = System.Windows.Forms.View.Details;
            this.lvData.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvData_MouseDoubleClick);

            this.clName.Text = "游戏名称";
            this.clName.Width = 157;

            this.clStatus.Text = "状态";
            this.clStatus.Width = 43;

            this.clDescription.Text = "描述";
            this.clDescription.Width = 439;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 503);
            this.Controls.Add(this.lvData);
            this.Name = "游戏";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "游戏设置";
            this.Load += new System.EventHandler(this.ConfigListForm_Load);
            this.cmsMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void AddConfigItem(BaseConfig config)
        {
            // The order of these cells fixes the SubItems indices used above: 0 is the name that
            // picks the dialog and 1 is the status mark.
            string[] sText = new string[] { config.Name, config.Status ? "√" : "", config.Description };
            ListViewItem lviItem = new ListViewItem(sText);
            lviItem.Tag = config;
            lvData.Items.Add(lviItem);
        }
    }
}
