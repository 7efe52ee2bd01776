using System.Windows.Forms;
using System;
namespace Tallenor.Bianmin
{
    public partial class FormMain : Form
    {
        private Button buttonSave;
        private ComboBox comboBoxNCType;
        private Label lbReply;
        private NumericUpDown numericUpDownFee;
        private Label lbFee;
        private TextBox textBoxReply;
        private TabControl tabControlNC;
        private TabPage tabPageNCNeed;
        private TabPage tabPageNC;
        private DataGridView dataGridViewNC;
        private DataGridViewCheckBoxColumn columnCheck;
        private DataGridViewTextBoxColumn columnState;
        private DataGridViewTextBoxColumn columnDescription;
        private DataGridViewTextBoxColumn columnCommand;
        private DataGridViewTextBoxColumn columnData;
        private System.ComponentModel.IContainer components = null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FormMain()
        {
            InitializeComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.tabControlNC = new System.Windows.Forms.TabControl();
            this.tabPageNCNeed = new System.Windows.Forms.TabPage();
            this.buttonSave = new System.Windows.Forms.Button();
            this.textBoxReply = new System.Windows.Forms.TextBox();
            this.lbReply = new System.Windows.Forms.Label();
            this.comboBoxNCType = new System.Windows.Forms.ComboBox();
            this.numericUpDownFee = new System.Windows.Forms.NumericUpDown();
            this.lbFee = new System.Windows.Forms.Label();
            this.tabPageNC = new System.Windows.Forms.TabPage();
            this.dataGridViewNC = new System.Windows.Forms.DataGridView();
            this.columnCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCommand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabControlNC.SuspendLayout();
            this.tabPageNCNeed.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFee)).BeginInit();
            this.tabPageNC.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewNC)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlNC
            // 
            this.tabControlNC.Controls.Add(this.tabPageNCNeed);
            this.tabControlNC.Controls.Add(this.tabPageNC);
            this.tabControlNC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlNC.Location = new System.Drawing.Point(0, 0);
            this.tabControlNC.Name = "tabControlNC";
            this.tabControlNC.SelectedIndex = 0;
            this.tabControlNC.Size = new System.Drawing.Size(762, 544);
            this.tabControlNC.TabIndex = 0;
            // 
            // tabPageNCNeed
            // 
            this.tabPageNCNeed.Controls.Add(this.buttonSave);
            this.tabPageNCNeed.Controls.Add(this.textBoxReply);
            this.tabPageNCNeed.Controls.Add(this.lbReply);
            this.tabPageNCNeed.Controls.Add(this.comboBoxNCType);
            this.tabPageNCNeed.Controls.Add(this.numericUpDownFee);
            this.tabPageNCNeed.Controls.Add(this.lbFee);
            this.tabPageNCNeed.Location = new System.Drawing.Point(4, 22);
            this.tabPageNCNeed.Name = "tabPageNCNeed";
            this.tabPageNCNeed.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageNCNeed.Size = new System.Drawing.Size(754, 518);
            this.tabPageNCNeed.TabIndex = 0;
            this.tabPageNCNeed.Text = "基本设置";
            this.tabPageNCNeed.UseVisualStyleBackColor = true;
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(22, 185);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 42;
            this.buttonSave.Text = "保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // textBoxReply
            // 
            this.textBoxReply.Location = new System.Drawing.Point(20, 70);
            this.textBoxReply.Multiline = true;
            this.textBoxReply.Name = "textBoxReply";
            this.textBoxReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxReply.Size = new System.Drawing.Size(490, 96);
            this.textBoxReply.TabIndex = 41;
            
            // 
            // lbReply
            // 
            this.lbReply.AutoSize = true;
            this.lbReply.Location = new System.Drawing.Point(20, 48);
            this.lbReply.Name = "lbReply";
            this.lbReply.Size = new System.Drawing.Size(89, 12);
            this.lbReply.TabIndex = 40;
            this.lbReply.Text = "回复模板";
            // 
            // comboBoxNCType
            // 
            this.comboBoxNCType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNCType.FormattingEnabled = true;
            this.comboBoxNCType.Location = new System.Drawing.Point(169, 13);
            this.comboBoxNCType.Name = "comboBoxNCType";
            this.comboBoxNCType.Size = new System.Drawing.Size(95, 20);
            this.comboBoxNCType.TabIndex = 39;
            // 
            // numericUpDownFee
            // 
            this.numericUpDownFee.Location = new System.Drawing.Point(109, 13);
            this.numericUpDownFee.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownFee.Name = "numericUpDownFee";
            this.numericUpDownFee.Size = new System.Drawing.Size(54, 21);
            this.numericUpDownFee.TabIndex = 38;
            // 
            // lbFee
            // 
            this.lbFee.AutoSize = true;
            this.lbFee.Location = new System.Drawing.Point(21, 17);
            this.lbFee.Name = "lbFee";
            this.lbFee.Size = new System.Drawing.Size(89, 12);
            this.lbFee.TabIndex = 0;
            this.lbFee.Text = "每次收费";
            // 
            // tabPageNC
            // 
            this.tabPageNC.Controls.Add(this.dataGridViewNC);
            this.tabPageNC.Location = new System.Drawing.Point(4, 22);
            this.tabPageNC.Name = "tabPageNC";
            this.tabPageNC.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageNC.Size = new System.Drawing.Size(754, 518);
            this.tabPageNC.TabIndex = 1;
            this.tabPageNC.Text = "功能设置";
            this.tabPageNC.UseVisualStyleBackColor = true;
            // 
            // dataGridViewNC
            // 
            this.dataGridViewNC.AllowUserToAddRows = false;
            this.dataGridViewNC.AllowUserToDeleteRows = false;
            this.dataGridViewNC.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewNC.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnCheck,
            this.columnState,
            this.columnDescription,
            this.columnCommand,
            this.columnData});
            this.dataGridViewNC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewNC.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewNC.Name = "dataGridViewNC";
            this.dataGridViewNC.Size = new System.Drawing.Size(748, 512);
            this.dataGridViewNC.TabIndex = 0;
            this.dataGridViewNC.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewNC_CellEndEdit);
            // 
            // columnCheck
            // 
            this.columnCheck.HeaderText = "Check";
            this.columnCheck.Name = "Check";
            this.columnCheck.Width = 40;
            // 
            // columnState
            // 
            this.columnState.HeaderText = "名称";
            this.columnState.Name = "State";
            this.columnState.ReadOnly = true;
            // 
            // columnDescription
            // 
            this.columnDescription.HeaderText = "说明";
            this.columnDescription.Name = "Description";
            this.columnDescription.ReadOnly = true;
            this.columnDescription.Width = 300;
            // 
            // columnCommand
            // 
            this.columnCommand.HeaderText = "指令";
            this.columnCommand.Name = "Command";
            this.columnCommand.Width = 200;
            // 
            // columnData
            // 
            this.columnData.HeaderText = "数据";
            this.columnData.Name = "Data";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(762, 544);
            this.Controls.Add(this.tabControlNC);
            this.Name = "FormNCNeed";
            this.Text = "编闽源创";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.tabControlNC.ResumeLayout(false);
            this.tabPageNCNeed.ResumeLayout(false);
            this.tabPageNCNeed.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFee)).EndInit();
            this.tabPageNC.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewNC)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
