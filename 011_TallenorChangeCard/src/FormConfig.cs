/*
 * A dialog that edits one group's ClusterConfig in place. Load copies its fields into the
 * controls, and FormClosing copies them back and rebuilds White. Nothing is written to the
 * database, so the caller must save cc.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;

namespace Tallenor.ChangeCard
{
    public class FormConfig : System.Windows.Forms.Form
    {
        private Cluster Cluster;
        private ClusterConfig cc;
        /// <summary>
        /// Both arguments are kept as references, so the caller's cc object is the one changed.
        /// </summary>
        public FormConfig(Cluster c, ClusterConfig cc)
        {
            Cluster = c;
            this.cc = cc;
            InitializeComponent();
        }

        //事件处理                   
        //窗体加载处理子过程          
        private void FormConfig_Load(object sender, EventArgs e)
        {
            this.Text = Cluster.ToString();
            chkOff.Checked = cc.Off;
            txtCmd.Text = cc.Cmd;
            txtDefaultCard.Text = cc.DefaultCard;
            txtWarn.Text = cc.Warn;
            txtKickout.Text = cc.Kickout;
            txtWhiteList.Text = cc.WhiteList;
        }

        /// <summary>
        /// Runs on any close, since the form has no OK or Cancel button. White is rebuilt because
        /// the card-change check reads it rather than WhiteList.
        /// </summary>
        void FormConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            cc.Off = chkOff.Checked;
            cc.Cmd = txtCmd.Text;
            cc.DefaultCard = txtDefaultCard.Text;
            cc.Warn = txtWarn.Text;
            cc.Kickout = txtKickout.Text;
            cc.WhiteList = txtWhiteList.Text;
            cc.White = Util.StrToHashSet(cc.WhiteList);
        }
        IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //以下为过程内容       
        void InitializeComponent()
        {
            this.chkOff = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtCmd = new System.Windows.Forms.TextBox();
            this.txtDefaultCard = new System.Windows.Forms.TextBox();
            this.txtWarn = new System.Windows.Forms.TextBox();
            this.txtWhiteList = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtKickout = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // chkOff
            //
            this.chkOff.AutoSize = true;
            this.chkOff.Location = new System.Drawing.Point(133, 36);
            this.chkOff.Name = "chkOff";
            this.chkOff.Size = new System.Drawing.Size(48, 16);
            this.chkOff.TabIndex = 0;
            // 文本
            this.chkOff.Text = "禁用";
            this.chkOff.UseVisualStyleBackColor = true;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(50, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 1;
            // 文本
            this.label1.Text = "锁定名片指令:";
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(38, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 2;
            // 文本
            this.label2.Text = "缺省锁定名片:";
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 123);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 12);
            this.label3.TabIndex = 2;
            // 文本
            this.label3.Text = "违规警告消息:";
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(74, 258);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 2;
            // 文本
            this.label6.Text = "白名单:";
            //
            // txtCmd
            //
            this.txtCmd.Location = new System.Drawing.Point(133, 58);
            this.txtCmd.Name = "txtCmd";
            this.txtCmd.Size = new System.Drawing.Size(100, 21);
            this.txtCmd.TabIndex = 3;
            //
            // txtDefaultCard
            //
            this.txtDefaultCard.Location = new System.Drawing.Point(133, 88);
            this.txtDefaultCard.Name = "txtDefaultCard";
            this.txtDefaultCard.Size = new System.Drawing.Size(100, 21);
            this.txtDefaultCard.TabIndex = 3;
            //
            // txtWarn
            //
            this.txtWarn.Location = new System.Drawing.Point(133, 120);
            this.txtWarn.Multiline = true;
            this.txtWarn.Name = "txtWarn";
            this.txtWarn.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtWarn.Size = new System.Drawing.Size(282, 51);
            this.txtWarn.TabIndex = 3;
            //
            // txtWhiteList
            //
            this.txtWhiteList.Location = new System.Drawing.Point(133, 258);
            this.txtWhiteList.Multiline = true;
            this.txtWhiteList.Name = "txtWhiteList";
            this.txtWhiteList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtWhiteList.Size = new System.Drawing.Size(282, 57);
            this.txtWhiteList.TabIndex = 3;
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 189);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(113, 12);
            this.label4.TabIndex = 2;
            // 文本
            this.label4.Text = "违规踢出消息:";
            //
            // txtKickout
            //
            this.txtKickout.Location = new System.Drawing.Point(133, 186);
            this.txtKickout.Multiline = true;
            this.txtKickout.Name = "txtKickout";
            this.txtKickout.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKickout.Size = new System.Drawing.Size(282, 51);
            this.txtKickout.TabIndex = 3;
            // FormConfig
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 327);
            this.Controls.Add(this.txtWhiteList);
            this.Controls.Add(this.txtKickout);
            this.Controls.Add(this.txtWarn);
            this.Controls.Add(this.txtDefaultCard);
            this.Controls.Add(this.txtCmd);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkOff);
            this.Name = "FormConfig";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormConfig_FormClosing);
            this.Load += new System.EventHandler(this.FormConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CheckBox chkOff;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label6;
        private TextBox txtCmd;
        private TextBox txtDefaultCard;
        private TextBox txtWarn;
        private TextBox txtWhiteList;
        private Label label4;
        private TextBox txtKickout;
    }
}
