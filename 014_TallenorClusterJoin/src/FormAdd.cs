/*
 * A window that shows one forwarding rule in a property grid. The grid edits the passed rule
 * object in place, so changes land on that same instance without any save step here.
 */
using System;
using System.Windows.Forms;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using System.ComponentModel;
using Tallenor.Framework.SDK;

namespace Tallenor.ClusterJoin
{
    /// <summary>
    /// 转发规则窗口
    /// </summary>
    public class FormAdd : Form
    {
        private ClusterJoin join;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 设置对象
        /// </summary>
        private PropertyGrid propertyGrid;

        /// <summary>
        /// 转发规则窗口
        /// </summary>
        /// <param name="join">一个转发规则</param>
        public FormAdd(ClusterJoin join)
        {
            this.join = join;
            this.InitializeComponent();
        }


        // 加载配置
        private void FormAdd_Load(object sender, EventArgs e)
        {
            // Binding happens on Load, after InitializeComponent has created the grid.
            propertyGrid.SelectedObject = join;
        }

        #region 自动生成代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only if it was created; the grid is a child control and is
            // released through the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化窗口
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
            this.propertyGrid.Size = new System.Drawing.Size(417, 341);
            this.propertyGrid.TabIndex = 0;
            // 
            // FormAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(417, 341);
            this.Controls.Add(this.propertyGrid);
            this.Name = "FormLogSetting";
            this.Text = "加群转发设置";
            this.Load += new System.EventHandler(this.FormAdd_Load);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
