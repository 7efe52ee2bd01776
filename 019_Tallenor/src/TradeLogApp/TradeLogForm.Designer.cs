namespace TradeLogApp
{
    partial class TradeLogForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip mainMenu;
        private System.Windows.Forms.ContextMenuStrip contextMenuTrade;
        private System.Windows.Forms.ToolStripMenuItem menuCopy;
        private System.Windows.Forms.ContextMenuStrip contextMenuPlugins;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem menuConfig;
        private System.Windows.Forms.TabPage tabTrades;
        private System.Windows.Forms.Button bnSelect;
        private System.Windows.Forms.TextBox txtWhere;
        private System.Windows.Forms.ComboBox comboBoxWhere;
        private System.Windows.Forms.ComboBox combPageIndex;
        private System.Windows.Forms.Label labWhere;
        private System.Windows.Forms.Label labTotal;
        private System.Windows.Forms.ListView listViewTrade;
        private System.Windows.Forms.ColumnHeader colId;
        private System.Windows.Forms.ColumnHeader colTradeTime;
        private System.Windows.Forms.ColumnHeader colInfo;
        private System.Windows.Forms.ColumnHeader colTradeNo;
        private System.Windows.Forms.ColumnHeader colUserName;
        private System.Windows.Forms.ColumnHeader colUserId;
        private System.Windows.Forms.ColumnHeader colAmount;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ColumnHeader colPutStatus;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPlugins;
        private System.Windows.Forms.ListView listViewPlugins;
        private System.Windows.Forms.ColumnHeader colUserType;
        private System.Windows.Forms.ColumnHeader colPluginUserName;
        private System.Windows.Forms.ColumnHeader colAddTime;
        private System.Windows.Forms.ColumnHeader colOkCount;
        private System.Windows.Forms.ColumnHeader colErrorCount;
        private System.Windows.Forms.ToolStripMenuItem menuAdd;
        private System.Windows.Forms.ToolStripMenuItem menuAddLogin;
        private System.Windows.Forms.ToolStripMenuItem EditBtn;
        private System.Windows.Forms.ToolStripMenuItem menuDeleteTrade;
        private System.Windows.Forms.NumericUpDown numSize;
        private System.Windows.Forms.Label labSize;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TradeLogForm));
            this.contextMenuTrade = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDeleteTrade = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuPlugins = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.EditBtn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.menuAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.menuConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.tabTrades = new System.Windows.Forms.TabPage();
            this.numSize = new System.Windows.Forms.NumericUpDown();
            this.bnSelect = new System.Windows.Forms.Button();
            this.txtWhere = new System.Windows.Forms.TextBox();
            this.comboBoxWhere = new System.Windows.Forms.ComboBox();
            this.combPageIndex = new System.Windows.Forms.ComboBox();
            this.labWhere = new System.Windows.Forms.Label();
            this.labSize = new System.Windows.Forms.Label();
            this.labTotal = new System.Windows.Forms.Label();
            this.listViewTrade = new System.Windows.Forms.ListView();
            this.colId = new System.Windows.Forms.ColumnHeader();
            this.colTradeTime = new System.Windows.Forms.ColumnHeader();
            this.colInfo = new System.Windows.Forms.ColumnHeader();
            this.colTradeNo = new System.Windows.Forms.ColumnHeader();
            this.colUserName = new System.Windows.Forms.ColumnHeader();
            this.colUserId = new System.Windows.Forms.ColumnHeader();
            this.colAmount = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.colPutStatus = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPlugins = new System.Windows.Forms.TabPage();
            this.listViewPlugins = new System.Windows.Forms.ListView();
            this.colUserType = new System.Windows.Forms.ColumnHeader();
            this.colPluginUserName = new System.Windows.Forms.ColumnHeader();
            this.colAddTime = new System.Windows.Forms.ColumnHeader();
            this.colOkCount = new System.Windows.Forms.ColumnHeader();
            this.colErrorCount = new System.Windows.Forms.ColumnHeader();
            this.contextMenuTrade.SuspendLayout();
            this.contextMenuPlugins.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.tabTrades.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSize)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPlugins.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuTrade
            // 
            this.contextMenuTrade.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCopy,
            this.menuDeleteTrade});
            this.contextMenuTrade.Name = "contextMenuTrade";
            this.contextMenuTrade.Size = new System.Drawing.Size(101, 48);
            // 
            // menuCopy
            // 
            this.menuCopy.Name = "menuCopy";
            this.menuCopy.Size = new System.Drawing.Size(100, 22);
            this.menuCopy.Text = "复制";
            this.menuCopy.Click += new System.EventHandler(this.MenuCopyClick);
            // 
            // menuDeleteTrade
            // 
            this.menuDeleteTrade.Name = "menuDeleteTrade";
            this.menuDeleteTrade.Size = new System.Drawing.Size(100, 22);
            this.menuDeleteTrade.Text = "删除";
            this.menuDeleteTrade.Click += new System.EventHandler(this.MenuDeleteTradeClick);
            // 
            // contextMenuPlugins
            // 
            this.contextMenuPlugins.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EditBtn});
            this.contextMenuPlugins.Name = "contextMenuPlugins";
            this.contextMenuPlugins.Size = new System.Drawing.Size(101, 26);
            this.contextMenuPlugins.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuPluginsOpening);
            // 
            // EditBtn
            // 
            this.EditBtn.Name = "EditBtn";
            this.EditBtn.Size = new System.Drawing.Size(100, 22);
            this.EditBtn.Text = "删除";
            this.EditBtn.Click += new System.EventHandler(this.EditBtnClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(112, 22);
            this.toolStripMenuItem1.Text = "支付宝";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.BnAddZfbClick);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(32, 19);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAdd,
            this.menuConfig});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(956, 25);
            this.mainMenu.TabIndex = 2;
            this.mainMenu.Text = "mainMenu";
            // 
            // menuAdd
            // 
            this.menuAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAddLogin,
            this.toolStripMenuItem1});
            this.menuAdd.Name = "menuAdd";
            this.menuAdd.Size = new System.Drawing.Size(44, 21);
            this.menuAdd.Text = "添加";
            // 
            // menuAddLogin
            // 
            this.menuAddLogin.Name = "menuAddLogin";
            this.menuAddLogin.Size = new System.Drawing.Size(112, 22);
            this.menuAddLogin.Text = "商家后台";
            this.menuAddLogin.Click += new System.EventHandler(this.BnAddWeixinClick);
            // 
            // menuConfig
            // 
            this.menuConfig.Name = "menuConfig";
            this.menuConfig.Size = new System.Drawing.Size(44, 21);
            this.menuConfig.Text = "设置";
            this.menuConfig.Click += new System.EventHandler(this.MenuConfigClick);
            // 
            // tabTrades
            // 
            this.tabTrades.Controls.Add(this.numSize);
            this.tabTrades.Controls.Add(this.bnSelect);
            this.tabTrades.Controls.Add(this.txtWhere);
            this.tabTrades.Controls.Add(this.comboBoxWhere);
            this.tabTrades.Controls.Add(this.combPageIndex);
            this.tabTrades.Controls.Add(this.labWhere);
            this.tabTrades.Controls.Add(this.labSize);
            this.tabTrades.Controls.Add(this.labTotal);
            this.tabTrades.Controls.Add(this.listViewTrade);
            this.tabTrades.Location = new System.Drawing.Point(4, 22);
            this.tabTrades.Name = "tabTrades";
            this.tabTrades.Size = new System.Drawing.Size(948, 513);
            this.tabTrades.TabIndex = 2;
            this.tabTrades.Text = "交易记录";
            this.tabTrades.UseVisualStyleBackColor = true;
            // 
            // numSize
            // 
            this.numSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numSize.Location = new System.Drawing.Point(346, 478);
            this.numSize.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSize.Name = "numSize";
            this.numSize.Size = new System.Drawing.Size(89, 21);
            this.numSize.TabIndex = 6;
            this.numSize.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numSize.ValueChanged += new System.EventHandler(this.NumSizeValueChanged);
            // 
            // bnSelect
            // 
            this.bnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnSelect.Location = new System.Drawing.Point(740, 477);
            this.bnSelect.Name = "bnSelect";
            this.bnSelect.Size = new System.Drawing.Size(75, 23);
            this.bnSelect.TabIndex = 5;
            this.bnSelect.Text = "查询";
            this.bnSelect.UseVisualStyleBackColor = true;
            this.bnSelect.Click += new System.EventHandler(this.BnSelectClick);
            // 
            // txtWhere
            // 
            this.txtWhere.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtWhere.Location = new System.Drawing.Point(585, 478);
            this.txtWhere.Name = "txtWhere";
            this.txtWhere.Size = new System.Drawing.Size(149, 21);
            this.txtWhere.TabIndex = 4;
            this.txtWhere.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TxtWhereKeyUp);
            // 
            // comboBoxWhere
            // 
            this.comboBoxWhere.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxWhere.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWhere.FormattingEnabled = true;
            this.comboBoxWhere.Items.AddRange(new object[] {
            "全部",
            "编号",
            "时间",
            "信息",
            "交易号",
            "用户名",
            "用户ID",
            "金额",
            "状态",
            "到账状态",
            "类型"});
            this.comboBoxWhere.Location = new System.Drawing.Point(499, 478);
            this.comboBoxWhere.Name = "comboBoxWhere";
            this.comboBoxWhere.Size = new System.Drawing.Size(80, 20);
            this.comboBoxWhere.TabIndex = 3;
            this.comboBoxWhere.SelectedIndexChanged += new System.EventHandler(this.ComboBoxWhereSelectedIndexChanged);
            // 
            // combPageIndex
            // 
            this.combPageIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.combPageIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combPageIndex.FormattingEnabled = true;
            this.combPageIndex.Location = new System.Drawing.Point(215, 478);
            this.combPageIndex.Name = "combPageIndex";
            this.combPageIndex.Size = new System.Drawing.Size(78, 20);
            this.combPageIndex.TabIndex = 2;
            this.combPageIndex.SelectedIndexChanged += new System.EventHandler(this.CombPageIndexSelectedIndexChanged);
            // 
            // labWhere
            // 
            this.labWhere.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labWhere.AutoSize = true;
            this.labWhere.Location = new System.Drawing.Point(452, 482);
            this.labWhere.Name = "labWhere";
            this.labWhere.Size = new System.Drawing.Size(41, 12);
            this.labWhere.TabIndex = 1;
            this.labWhere.Text = "条件：";
            // 
            // labSize
            // 
            this.labSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labSize.AutoSize = true;
            this.labSize.Location = new System.Drawing.Point(299, 482);
            this.labSize.Name = "labSize";
            this.labSize.Size = new System.Drawing.Size(41, 12);
            this.labSize.TabIndex = 1;
            this.labSize.Text = "每页：";
            // 
            // labTotal
            // 
            this.labTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labTotal.AutoSize = true;
            this.labTotal.Location = new System.Drawing.Point(8, 482);
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(185, 12);
            this.labTotal.TabIndex = 1;
            this.labTotal.Text = "共计0笔记录,共0页";
            // 
            // listViewTrade
            // 
            this.listViewTrade.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewTrade.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colId,
            this.colTradeTime,
            this.colInfo,
            this.colTradeNo,
            this.colUserName,
            this.colUserId,
            this.colAmount,
            this.colStatus,
            this.colPutStatus,
            this.colType});
            this.listViewTrade.ContextMenuStrip = this.contextMenuTrade;
            this.listViewTrade.FullRowSelect = true;
            this.listViewTrade.GridLines = true;
            this.listViewTrade.Location = new System.Drawing.Point(0, 0);
            this.listViewTrade.Name = "listViewTrade";
            this.listViewTrade.Size = new System.Drawing.Size(948, 466);
            this.listViewTrade.TabIndex = 0;
            this.listViewTrade.UseCompatibleStateImageBehavior = false;
            this.listViewTrade.View = System.Windows.Forms.View.Details;
            this.listViewTrade.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListViewTradeColumnClick);
            // 
            // colId
            // 
            this.colId.Text = "编号";
            this.colId.Width = 47;
            // 
            // colTradeTime
            // 
            this.colTradeTime.Text = "时间";
            this.colTradeTime.Width = 130;
            // 
            // colInfo
            // 
            this.colInfo.Text = "信息";
            this.colInfo.Width = 155;
            // 
            // colTradeNo
            // 
            this.colTradeNo.Text = "交易号";
            this.colTradeNo.Width = 196;
            // 
            // colUserName
            // 
            this.colUserName.Text = "用户名";
            this.colUserName.Width = 55;
            // 
            // colUserId
            // 
            this.colUserId.Text = "用户ID";
            this.colUserId.Width = 51;
            // 
            // colAmount
            // 
            this.colAmount.Text = "金额";
            this.colAmount.Width = 54;
            // 
            // colStatus
            // 
            this.colStatus.Text = "状态";
            this.colStatus.Width = 65;
            // 
            // colPutStatus
            // 
            this.colPutStatus.Text = "到账状态";
            // 
            // colType
            // 
            this.colType.Text = "类型";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabTrades);
            this.tabControl.Controls.Add(this.tabPlugins);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 25);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(956, 539);
            this.tabControl.TabIndex = 0;
            // 
            // tabPlugins
            // 
            this.tabPlugins.Controls.Add(this.listViewPlugins);
            this.tabPlugins.Location = new System.Drawing.Point(4, 22);
            this.tabPlugins.Name = "tabPlugins";
            this.tabPlugins.Size = new System.Drawing.Size(948, 513);
            this.tabPlugins.TabIndex = 5;
            this.tabPlugins.Text = "商家后台";
            this.tabPlugins.UseVisualStyleBackColor = true;
            // 
            // listViewPlugins
            // 
            this.listViewPlugins.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colUserType,
            this.colPluginUserName,
            this.colAddTime,
            this.colOkCount,
            this.colErrorCount});
            this.listViewPlugins.ContextMenuStrip = this.contextMenuPlugins;
            this.listViewPlugins.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewPlugins.FullRowSelect = true;
            this.listViewPlugins.GridLines = true;
            this.listViewPlugins.Location = new System.Drawing.Point(0, 0);
            this.listViewPlugins.MultiSelect = false;
            this.listViewPlugins.Name = "listViewPlugins";
            this.listViewPlugins.Size = new System.Drawing.Size(948, 513);
            this.listViewPlugins.TabIndex = 4;
            this.listViewPlugins.UseCompatibleStateImageBehavior = false;
            this.listViewPlugins.View = System.Windows.Forms.View.Details;
            // 
            // colUserType
            // 
            this.colUserType.Text = "类型";
            this.colUserType.Width = 75;
            // 
            // colPluginUserName
            // 
            this.colPluginUserName.Text = "账号";
            this.colPluginUserName.Width = 145;
            // 
            // colAddTime
            // 
            this.colAddTime.Text = "添加时间";
            this.colAddTime.Width = 130;
            // 
            // colOkCount
            // 
            this.colOkCount.Text = "成功";
            // 
            // colErrorCount
            // 
            this.colErrorCount.Text = "失败";
            // 
            // TradeLogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(956, 564);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.mainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(730, 300);
            this.Name = "TradeLogForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "交易记录";
            this.Load += new System.EventHandler(this.TradeLogForm_Load);
            this.contextMenuTrade.ResumeLayout(false);
            this.contextMenuPlugins.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.tabTrades.ResumeLayout(false);
            this.tabTrades.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSize)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPlugins.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
