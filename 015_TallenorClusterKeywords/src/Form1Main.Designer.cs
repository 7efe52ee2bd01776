using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tallenor.ClusterKeywords
{
    public partial class Form1Main
    {
        private IContainer components = null;
        #region 依赖项
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtEmailList;
        private System.Windows.Forms.TextBox txtAdminUserQQ;
        private System.Windows.Forms.TextBox txtSavePath;
        private System.Windows.Forms.TextBox txtKeywords;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblAdminQQ;
        private System.Windows.Forms.Label lblSavePath;
        private System.Windows.Forms.Label lblSavePathHint;
        private System.Windows.Forms.Label lblAdminHint;
        private System.Windows.Forms.Label lblEmailHint;
        private System.Windows.Forms.Label lblKeywordsHint;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Button btnFind;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnFind = new System.Windows.Forms.Button();
            this.txtEmailList = new System.Windows.Forms.TextBox();
            this.txtAdminUserQQ = new System.Windows.Forms.TextBox();
            this.txtSavePath = new System.Windows.Forms.TextBox();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblAdminQQ = new System.Windows.Forms.Label();
            this.lblSavePath = new System.Windows.Forms.Label();
            this.lblSavePathHint = new System.Windows.Forms.Label();
            this.lblAdminHint = new System.Windows.Forms.Label();
            this.lblEmailHint = new System.Windows.Forms.Label();
            this.lblKeywordsHint = new System.Windows.Forms.Label();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnFind);
            this.groupBox1.Controls.Add(this.txtEmailList);
            this.groupBox1.Controls.Add(this.txtAdminUserQQ);
            this.groupBox1.Controls.Add(this.txtSavePath);
            this.groupBox1.Controls.Add(this.txtKeywords);
            this.groupBox1.Controls.Add(this.lblEmail);
            this.groupBox1.Controls.Add(this.lblAdminQQ);
            this.groupBox1.Controls.Add(this.lblSavePath);
            this.groupBox1.Controls.Add(this.lblSavePathHint);
            this.groupBox1.Controls.Add(this.lblAdminHint);
            this.groupBox1.Controls.Add(this.lblEmailHint);
            this.groupBox1.Controls.Add(this.lblKeywordsHint);
            this.groupBox1.Controls.Add(this.lblKeywords);
            this.groupBox1.Location = new System.Drawing.Point(12, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(560, 153);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "聊天记录保存设置";
            // 
            // btnFind
            // 
            this.btnFind.Location = new System.Drawing.Point(263, 49);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(64, 23);
            this.btnFind.TabIndex = 2;
            this.btnFind.Text = "选择";
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // txtEmailList
            // 
            this.txtEmailList.Location = new System.Drawing.Point(73, 114);
            this.txtEmailList.Name = "txtEmailList";
            this.txtEmailList.Size = new System.Drawing.Size(344, 21);
            this.txtEmailList.TabIndex = 1;
            // 
            // txtAdminUserQQ
            // 
            this.txtAdminUserQQ.Location = new System.Drawing.Point(73, 78);
            this.txtAdminUserQQ.Name = "txtAdminUserQQ";
            this.txtAdminUserQQ.Size = new System.Drawing.Size(344, 21);
            this.txtAdminUserQQ.TabIndex = 1;
            // 
            // txtSavePath
            // 
            this.txtSavePath.Location = new System.Drawing.Point(73, 49);
            this.txtSavePath.Name = "txtSavePath";
            this.txtSavePath.Size = new System.Drawing.Size(184, 21);
            this.txtSavePath.TabIndex = 1;
            // 
            // txtKeywords
            // 
            this.txtKeywords.Location = new System.Drawing.Point(73, 20);
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Size = new System.Drawing.Size(344, 21);
            this.txtKeywords.TabIndex = 1;
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Location = new System.Drawing.Point(23, 116);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(47, 12);
            this.lblEmail.TabIndex = 0;
            this.lblEmail.Text = "邮件：";
            // 
            // lblAdminQQ
            // 
            this.lblAdminQQ.AutoSize = true;
            this.lblAdminQQ.Location = new System.Drawing.Point(5, 82);
            this.lblAdminQQ.Name = "lblAdminQQ";
            this.lblAdminQQ.Size = new System.Drawing.Size(65, 12);
            this.lblAdminQQ.TabIndex = 0;
            this.lblAdminQQ.Text = "管理员QQ：";
            // 
            // lblSavePath
            // 
            this.lblSavePath.AutoSize = true;
            this.lblSavePath.Location = new System.Drawing.Point(17, 55);
            this.lblSavePath.Name = "lblSavePath";
            this.lblSavePath.Size = new System.Drawing.Size(53, 12);
            this.lblSavePath.TabIndex = 0;
            this.lblSavePath.Text = "保存目录：";
            // 
            // lblSavePathHint
            // 
            this.lblSavePathHint.AutoSize = true;
            this.lblSavePathHint.Location = new System.Drawing.Point(329, 55);
            this.lblSavePathHint.Name = "lblSavePathHint";
            this.lblSavePathHint.Size = new System.Drawing.Size(227, 12);
            this.lblSavePathHint.TabIndex = 0;
            this.lblSavePathHint.Text = "保存目录下创建 日期文件夹/聊天记录_uin.txt";
            // 
            // lblAdminHint
            // 
            this.lblAdminHint.AutoSize = true;
            this.lblAdminHint.Location = new System.Drawing.Point(417, 82);
            this.lblAdminHint.Name = "lblAdminHint";
            this.lblAdminHint.Size = new System.Drawing.Size(101, 12);
            this.lblAdminHint.TabIndex = 0;
            this.lblAdminHint.Text = "接收报警的QQ号";
            // 
            // lblEmailHint
            // 
            this.lblEmailHint.AutoSize = true;
            this.lblEmailHint.Location = new System.Drawing.Point(417, 117);
            this.lblEmailHint.Name = "lblEmailHint";
            this.lblEmailHint.Size = new System.Drawing.Size(137, 12);
            this.lblEmailHint.TabIndex = 0;
            this.lblEmailHint.Text = "每天会发送一次聊天记录";
            // 
            // lblKeywordsHint
            // 
            this.lblKeywordsHint.AutoSize = true;
            this.lblKeywordsHint.Location = new System.Drawing.Point(431, 28);
            this.lblKeywordsHint.Name = "lblKeywordsHint";
            this.lblKeywordsHint.Size = new System.Drawing.Size(125, 12);
            this.lblKeywordsHint.TabIndex = 0;
            this.lblKeywordsHint.Text = "多个关键词用逗号隔开";
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Location = new System.Drawing.Point(17, 28);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(53, 12);
            this.lblKeywords.TabIndex = 0;
            this.lblKeywords.Text = "关键词：";
            // 
            // Form1Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 194);
            this.Controls.Add(this.groupBox1);
            this.Name = "Form1Main";
            this.Text = "关键词报警";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1Main_FormClosing);
            this.Load += new System.EventHandler(this.Form1Main_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
