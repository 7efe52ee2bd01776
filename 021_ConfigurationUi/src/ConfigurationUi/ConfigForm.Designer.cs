namespace ConfigurationUi
{
    partial class ConfigForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cb_allMessage = new System.Windows.Forms.CheckBox();
            this.cb_key = new System.Windows.Forms.CheckBox();
            this.cb_exitCluster = new System.Windows.Forms.CheckBox();
            this.cb_joinCluster = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(370, 293);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cb_allMessage);
            this.tabPage1.Controls.Add(this.cb_key);
            this.tabPage1.Controls.Add(this.cb_exitCluster);
            this.tabPage1.Controls.Add(this.cb_joinCluster);
            this.tabPage1.Controls.Add(this.button1);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.textBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(362, 267);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "配置";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cb_allMessage
            // 
            this.cb_allMessage.AutoSize = true;
            this.cb_allMessage.Location = new System.Drawing.Point(28, 64);
            this.cb_allMessage.Name = "cb_allMessage";
            this.cb_allMessage.Size = new System.Drawing.Size(306, 16);
            this.cb_allMessage.TabIndex = 3;
            this.cb_allMessage.Text = "自动发送所有群消息日志，每天 00:00 发送前一天日志";
            this.cb_allMessage.UseVisualStyleBackColor = true;
            // 
            // cb_key
            // 
            this.cb_key.AutoSize = true;
            this.cb_key.Location = new System.Drawing.Point(28, 86);
            this.cb_key.Name = "cb_key";
            this.cb_key.Size = new System.Drawing.Size(192, 16);
            this.cb_key.TabIndex = 2;
            this.cb_key.Text = "自动推送包含关键字的群消息";
            this.cb_key.UseVisualStyleBackColor = true;
            // 
            // cb_exitCluster
            // 
            this.cb_exitCluster.AutoSize = true;
            this.cb_exitCluster.Location = new System.Drawing.Point(28, 42);
            this.cb_exitCluster.Name = "cb_exitCluster";
            this.cb_exitCluster.Size = new System.Drawing.Size(186, 16);
            this.cb_exitCluster.TabIndex = 1;
            this.cb_exitCluster.Text = "当有成员退出群或被移出群时";
            this.cb_exitCluster.UseVisualStyleBackColor = true;
            // 
            // cb_joinCluster
            // 
            this.cb_joinCluster.AutoSize = true;
            this.cb_joinCluster.Location = new System.Drawing.Point(28, 20);
            this.cb_joinCluster.Name = "cb_joinCluster";
            this.cb_joinCluster.Size = new System.Drawing.Size(180, 16);
            this.cb_joinCluster.TabIndex = 0;
            this.cb_joinCluster.Text = "当有成员被加进群或邀请进群时";
            this.cb_joinCluster.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(145, 225);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "保 存";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(137, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "关键字正则表达式：";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(28, 144);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(306, 72);
            this.textBox1.TabIndex = 5;
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 293);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "嵌入欢迎";
            this.Load += new System.EventHandler(this.ConfigForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.CheckBox cb_key;
        private System.Windows.Forms.CheckBox cb_exitCluster;
        private System.Windows.Forms.CheckBox cb_joinCluster;
        private System.Windows.Forms.CheckBox cb_allMessage;
    }
}
