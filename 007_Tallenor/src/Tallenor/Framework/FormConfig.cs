/*
 * Lets the user edit a plugin configuration object in a property grid that fills the window, then
 * saves it. The constructor stores the config and the window title, Load shows them, and closing
 * the window calls Save on the same object the grid edited.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tallenor.Framework
{
    /// <summary>
    /// 设置窗口
    /// </summary>
    public class FormConfig : Form
    {
        private string windowname;
        private SDK.PluginConfig _config;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="config"></param>
        public FormConfig(SDK.PluginConfig config, string name = "设置")
        {
            this._config = config;
            this.windowname = name;
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormConfig_Load(object sender, EventArgs e)
        {
            // Replaces the designer's default title with the name passed to the constructor.
            this.Text = this.windowname;
            // The grid writes each edited value straight into this config instance, which is the
            // object the closing handler later saves.
            this.propertyGrid.SelectedObject = this._config;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, so grid edits are saved without a separate confirm step.
            this._config.Save();
        }

        #region 设计器代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PropertyGrid propertyGrid;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(428, 315);
            this.propertyGrid.TabIndex = 0;
            // 
            // FormConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(428, 315);
            this.Controls.Add(this.propertyGrid);
            this.Name = "FormConfig";
            this.Text = "设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormConfig_FormClosing);
            this.Load += new System.EventHandler(this.FormConfig_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
