namespace SignConfigUI {
    partial class SignConfigForm {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows 窗体设计器生成的代码
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignConfigForm));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.signTabPage = new System.Windows.Forms.TabPage();
            this.grpRandom = new System.Windows.Forms.GroupBox();
            this.numRandom = new System.Windows.Forms.NumericUpDown();
            this.numRndMax = new System.Windows.Forms.NumericUpDown();
            this.lblRndRange = new System.Windows.Forms.Label();
            this.lblRandom = new System.Windows.Forms.Label();
            this.lblRndTo = new System.Windows.Forms.Label();
            this.numRndMin = new System.Windows.Forms.NumericUpDown();
            this.cboRndType = new System.Windows.Forms.ComboBox();
            this.lblRndTypeName = new System.Windows.Forms.Label();
            this.grpSignTime = new System.Windows.Forms.GroupBox();
            this.txtSignTime = new System.Windows.Forms.TextBox();
            this.lblTop = new System.Windows.Forms.Label();
            this.grpRepeat = new System.Windows.Forms.GroupBox();
            this.numRepeatMax = new System.Windows.Forms.NumericUpDown();
            this.lblRepeatRange = new System.Windows.Forms.Label();
            this.lblRepeatTo = new System.Windows.Forms.Label();
            this.numRepeatMin = new System.Windows.Forms.NumericUpDown();
            this.grpCredits = new System.Windows.Forms.GroupBox();
            this.chkFirstSign = new System.Windows.Forms.CheckBox();
            this.txtCmd = new System.Windows.Forms.TextBox();
            this.btnCalc = new System.Windows.Forms.Button();
            this.numBeginExtCredits = new System.Windows.Forms.NumericUpDown();
            this.numBegin = new System.Windows.Forms.NumericUpDown();
            this.numAdd = new System.Windows.Forms.NumericUpDown();
            this.numMax = new System.Windows.Forms.NumericUpDown();
            this.numMin = new System.Windows.Forms.NumericUpDown();
            this.lblBeginExtCredits = new System.Windows.Forms.Label();
            this.cboType = new System.Windows.Forms.ComboBox();
            this.lblTimes = new System.Windows.Forms.Label();
            this.lblAddSuffix = new System.Windows.Forms.Label();
            this.lblBeginPrefix = new System.Windows.Forms.Label();
            this.lblAdd = new System.Windows.Forms.Label();
            this.lblTo = new System.Windows.Forms.Label();
            this.lblRange = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.lblTypeName = new System.Windows.Forms.Label();
            this.numTop = new System.Windows.Forms.NumericUpDown();
            this.txtHellos = new System.Windows.Forms.TextBox();
            this.lblHellos = new System.Windows.Forms.Label();
            this.txtLevels = new System.Windows.Forms.TextBox();
            this.lblLevels = new System.Windows.Forms.Label();
            this.txtDays = new System.Windows.Forms.TextBox();
            this.lblDays = new System.Windows.Forms.Label();
            this.lblHint = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.signTabPage.SuspendLayout();
            this.grpRandom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRandom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRndMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRndMin)).BeginInit();
            this.grpSignTime.SuspendLayout();
            this.grpRepeat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRepeatMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRepeatMin)).BeginInit();
            this.grpCredits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBeginExtCredits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBegin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.signTabPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(805, 463);
            this.tabControl.TabIndex = 0;
            // 
            // signTabPage
            // 
            this.signTabPage.Controls.Add(this.grpRandom);
            this.signTabPage.Controls.Add(this.grpSignTime);
            this.signTabPage.Controls.Add(this.lblTop);
            this.signTabPage.Controls.Add(this.grpRepeat);
            this.signTabPage.Controls.Add(this.grpCredits);
            this.signTabPage.Controls.Add(this.numTop);
            this.signTabPage.Controls.Add(this.txtHellos);
            this.signTabPage.Controls.Add(this.lblHellos);
            this.signTabPage.Controls.Add(this.txtLevels);
            this.signTabPage.Controls.Add(this.lblLevels);
            this.signTabPage.Controls.Add(this.txtDays);
            this.signTabPage.Controls.Add(this.lblDays);
            this.signTabPage.Controls.Add(this.lblHint);
            this.signTabPage.Location = new System.Drawing.Point(4, 22);
            this.signTabPage.Name = "MainTab";
            this.signTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.signTabPage.Size = new System.Drawing.Size(797, 437);
            this.signTabPage.TabIndex = 0;
            this.signTabPage.Text = "签到";
            this.signTabPage.UseVisualStyleBackColor = true;
            // 
            // grpRandom
            // 
            this.grpRandom.Controls.Add(this.numRandom);
            this.grpRandom.Controls.Add(this.numRndMax);
            this.grpRandom.Controls.Add(this.lblRndRange);
            this.grpRandom.Controls.Add(this.lblRandom);
            this.grpRandom.Controls.Add(this.lblRndTo);
            this.grpRandom.Controls.Add(this.numRndMin);
            this.grpRandom.Controls.Add(this.cboRndType);
            this.grpRandom.Controls.Add(this.lblRndTypeName);
            this.grpRandom.Location = new System.Drawing.Point(437, 279);
            this.grpRandom.Name = "grpRandom";
            this.grpRandom.Size = new System.Drawing.Size(352, 92);
            this.grpRandom.TabIndex = 18;
            this.grpRandom.TabStop = false;
            this.grpRandom.Text = "额外积分随机";
            // 
            // numRandom
            // 
            this.numRandom.Location = new System.Drawing.Point(91, 27);
            this.numRandom.Maximum = new decimal(new int[] {
                                            1000,
                                            0,
                                            0,
                                            0});
            this.numRandom.Name = "test2";
            this.numRandom.Size = new System.Drawing.Size(48, 21);
            this.numRandom.TabIndex = 2;
            // 
            // numRndMax
            // 
            this.numRndMax.Location = new System.Drawing.Point(164, 58);
            this.numRndMax.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numRndMax.Name = "test4";
            this.numRndMax.Size = new System.Drawing.Size(48, 21);
            this.numRndMax.TabIndex = 2;
            // 
            // lblRndRange
            // 
            this.lblRndRange.AutoSize = true;
            this.lblRndRange.Location = new System.Drawing.Point(25, 62);
            this.lblRndRange.Name = "lblRndRange";
            this.lblRndRange.Size = new System.Drawing.Size(65, 12);
            this.lblRndRange.TabIndex = 0;
            this.lblRndRange.Text = "随机范围:";
            // 
            // lblRandom
            // 
            this.lblRandom.AutoSize = true;
            this.lblRandom.Location = new System.Drawing.Point(13, 31);
            this.lblRandom.Name = "lblRandom";
            this.lblRandom.Size = new System.Drawing.Size(77, 12);
            this.lblRandom.TabIndex = 0;
            this.lblRandom.Text = "随机积分类型:";
            // 
            // lblRndTo
            // 
            this.lblRndTo.AutoSize = true;
            this.lblRndTo.Location = new System.Drawing.Point(145, 62);
            this.lblRndTo.Name = "lblRndTo";
            this.lblRndTo.Size = new System.Drawing.Size(17, 12);
            this.lblRndTo.TabIndex = 0;
            this.lblRndTo.Text = "至";
            // 
            // numRndMin
            // 
            this.numRndMin.Location = new System.Drawing.Point(91, 58);
            this.numRndMin.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numRndMin.Name = "test3";
            this.numRndMin.Size = new System.Drawing.Size(48, 21);
            this.numRndMin.TabIndex = 2;
            // 
            // cboRndType
            // 
            this.cboRndType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRndType.FormattingEnabled = true;
            this.cboRndType.Location = new System.Drawing.Point(207, 27);
            this.cboRndType.Name = "test1";
            this.cboRndType.Size = new System.Drawing.Size(63, 20);
            this.cboRndType.TabIndex = 1;
            // 
            // lblRndTypeName
            // 
            this.lblRndTypeName.AutoSize = true;
            this.lblRndTypeName.Location = new System.Drawing.Point(147, 31);
            this.lblRndTypeName.Name = "lblRndTypeName";
            this.lblRndTypeName.Size = new System.Drawing.Size(65, 12);
            this.lblRndTypeName.TabIndex = 0;
            this.lblRndTypeName.Text = "积分名称:";
            // 
            // grpSignTime
            // 
            this.grpSignTime.Controls.Add(this.txtSignTime);
            this.grpSignTime.Location = new System.Drawing.Point(437, 214);
            this.grpSignTime.Name = "grpSignTime";
            this.grpSignTime.Size = new System.Drawing.Size(352, 59);
            this.grpSignTime.TabIndex = 15;
            this.grpSignTime.TabStop = false;
            this.grpSignTime.Text = "时间 (HH:mm:ss,HH:mm:ss)";
            // 
            // txtSignTime
            // 
            this.txtSignTime.Location = new System.Drawing.Point(13, 20);
            this.txtSignTime.Name = "txtSignTime";
            this.txtSignTime.Size = new System.Drawing.Size(300, 21);
            this.txtSignTime.TabIndex = 5;
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.Location = new System.Drawing.Point(438, 388);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(77, 12);
            this.lblTop.TabIndex = 6;
            this.lblTop.Text = "滚动最大距离:";
            // 
            // grpRepeat
            // 
            this.grpRepeat.Controls.Add(this.numRepeatMax);
            this.grpRepeat.Controls.Add(this.lblRepeatRange);
            this.grpRepeat.Controls.Add(this.lblRepeatTo);
            this.grpRepeat.Controls.Add(this.numRepeatMin);
            this.grpRepeat.Location = new System.Drawing.Point(437, 155);
            this.grpRepeat.Name = "grpRepeat";
            this.grpRepeat.Size = new System.Drawing.Size(353, 53);
            this.grpRepeat.TabIndex = 16;
            this.grpRepeat.TabStop = false;
            this.grpRepeat.Text = "连续签到加积分(每日)";
            // 
            // numRepeatMax
            // 
            this.numRepeatMax.Location = new System.Drawing.Point(151, 20);
            this.numRepeatMax.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numRepeatMax.Name = "numRepeatMax";
            this.numRepeatMax.Size = new System.Drawing.Size(48, 21);
            this.numRepeatMax.TabIndex = 2;
            // 
            // lblRepeatRange
            // 
            this.lblRepeatRange.AutoSize = true;
            this.lblRepeatRange.Location = new System.Drawing.Point(9, 24);
            this.lblRepeatRange.Name = "lblRepeatRange";
            this.lblRepeatRange.Size = new System.Drawing.Size(65, 12);
            this.lblRepeatRange.TabIndex = 0;
            this.lblRepeatRange.Text = "随机范围:";
            // 
            // lblRepeatTo
            // 
            this.lblRepeatTo.AutoSize = true;
            this.lblRepeatTo.Location = new System.Drawing.Point(132, 24);
            this.lblRepeatTo.Name = "lblRepeatTo";
            this.lblRepeatTo.Size = new System.Drawing.Size(17, 12);
            this.lblRepeatTo.TabIndex = 0;
            this.lblRepeatTo.Text = "至";
            // 
            // numRepeatMin
            // 
            this.numRepeatMin.Location = new System.Drawing.Point(78, 20);
            this.numRepeatMin.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numRepeatMin.Name = "numRepeatMin";
            this.numRepeatMin.Size = new System.Drawing.Size(48, 21);
            this.numRepeatMin.TabIndex = 2;
            // 
            // grpCredits
            // 
            this.grpCredits.Controls.Add(this.chkFirstSign);
            this.grpCredits.Controls.Add(this.txtCmd);
            this.grpCredits.Controls.Add(this.btnCalc);
            this.grpCredits.Controls.Add(this.numBeginExtCredits);
            this.grpCredits.Controls.Add(this.numBegin);
            this.grpCredits.Controls.Add(this.numAdd);
            this.grpCredits.Controls.Add(this.numMax);
            this.grpCredits.Controls.Add(this.numMin);
            this.grpCredits.Controls.Add(this.lblBeginExtCredits);
            this.grpCredits.Controls.Add(this.cboType);
            this.grpCredits.Controls.Add(this.lblTimes);
            this.grpCredits.Controls.Add(this.lblAddSuffix);
            this.grpCredits.Controls.Add(this.lblBeginPrefix);
            this.grpCredits.Controls.Add(this.lblAdd);
            this.grpCredits.Controls.Add(this.lblTo);
            this.grpCredits.Controls.Add(this.lblRange);
            this.grpCredits.Controls.Add(this.lblType);
            this.grpCredits.Controls.Add(this.lblTypeName);
            this.grpCredits.Location = new System.Drawing.Point(436, 11);
            this.grpCredits.Name = "grpCredits";
            this.grpCredits.Size = new System.Drawing.Size(353, 138);
            this.grpCredits.TabIndex = 13;
            this.grpCredits.TabStop = false;
            this.grpCredits.Text = "签到积分";
            // 
            // chkFirstSign
            // 
            this.chkFirstSign.AutoSize = true;
            this.chkFirstSign.Location = new System.Drawing.Point(216, 50);
            this.chkFirstSign.Name = "chkFirstSign";
            this.chkFirstSign.Size = new System.Drawing.Size(120, 16);
            this.chkFirstSign.TabIndex = 5;
            this.chkFirstSign.Text = "作为第一个签到者";
            this.chkFirstSign.UseVisualStyleBackColor = true;
            // 
            // txtCmd
            // 
            this.txtCmd.Location = new System.Drawing.Point(101, 17);
            this.txtCmd.Name = "txtCmd";
            this.txtCmd.Size = new System.Drawing.Size(58, 21);
            this.txtCmd.TabIndex = 4;
            // 
            // btnCalc
            // 
            this.btnCalc.Location = new System.Drawing.Point(213, 75);
            this.btnCalc.Name = "btnCalc";
            this.btnCalc.Size = new System.Drawing.Size(90, 23);
            this.btnCalc.TabIndex = 3;
            this.btnCalc.Text = "计算签到积分";
            this.btnCalc.UseVisualStyleBackColor = true;
            this.btnCalc.Click += new System.EventHandler(this.btnCalc_Click);
            // 
            // numBeginExtCredits
            // 
            this.numBeginExtCredits.Location = new System.Drawing.Point(196, 106);
            this.numBeginExtCredits.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numBeginExtCredits.Name = "numBeginExtCredits";
            this.numBeginExtCredits.Size = new System.Drawing.Size(48, 21);
            this.numBeginExtCredits.TabIndex = 2;
            // 
            // numBegin
            // 
            this.numBegin.Location = new System.Drawing.Point(34, 107);
            this.numBegin.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numBegin.Name = "numBegin";
            this.numBegin.Size = new System.Drawing.Size(48, 21);
            this.numBegin.TabIndex = 2;
            // 
            // numAdd
            // 
            this.numAdd.Location = new System.Drawing.Point(127, 78);
            this.numAdd.Name = "numAdd";
            this.numAdd.Size = new System.Drawing.Size(48, 21);
            this.numAdd.TabIndex = 2;
            // 
            // numMax
            // 
            this.numMax.Location = new System.Drawing.Point(147, 47);
            this.numMax.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numMax.Name = "numMax";
            this.numMax.Size = new System.Drawing.Size(48, 21);
            this.numMax.TabIndex = 2;
            // 
            // numMin
            // 
            this.numMin.Location = new System.Drawing.Point(74, 47);
            this.numMin.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numMin.Name = "numMin";
            this.numMin.Size = new System.Drawing.Size(48, 21);
            this.numMin.TabIndex = 2;
            // 
            // lblBeginExtCredits
            // 
            this.lblBeginExtCredits.AutoSize = true;
            this.lblBeginExtCredits.Location = new System.Drawing.Point(89, 111);
            this.lblBeginExtCredits.Name = "lblBeginExtCredits";
            this.lblBeginExtCredits.Size = new System.Drawing.Size(101, 12);
            this.lblBeginExtCredits.TabIndex = 0;
            this.lblBeginExtCredits.Text = "起始额外积分次数:";
            // 
            // cboType
            // 
            this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboType.FormattingEnabled = true;
            this.cboType.Location = new System.Drawing.Point(231, 17);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(63, 20);
            this.cboType.TabIndex = 1;
            // 
            // lblTimes
            // 
            this.lblTimes.AutoSize = true;
            this.lblTimes.Location = new System.Drawing.Point(250, 111);
            this.lblTimes.Name = "lblTimes";
            this.lblTimes.Size = new System.Drawing.Size(17, 12);
            this.lblTimes.TabIndex = 0;
            this.lblTimes.Text = "次";
            // 
            // lblAddSuffix
            // 
            this.lblAddSuffix.AutoSize = true;
            this.lblAddSuffix.Location = new System.Drawing.Point(177, 82);
            this.lblAddSuffix.Name = "lblAddSuffix";
            this.lblAddSuffix.Size = new System.Drawing.Size(35, 12);
            this.lblAddSuffix.TabIndex = 0;
            this.lblAddSuffix.Text = "次累加";
            // 
            // lblBeginPrefix
            // 
            this.lblBeginPrefix.AutoSize = true;
            this.lblBeginPrefix.Location = new System.Drawing.Point(14, 111);
            this.lblBeginPrefix.Name = "lblBeginPrefix";
            this.lblBeginPrefix.Size = new System.Drawing.Size(17, 12);
            this.lblBeginPrefix.TabIndex = 0;
            this.lblBeginPrefix.Text = "加";
            // 
            // lblAdd
            // 
            this.lblAdd.AutoSize = true;
            this.lblAdd.Location = new System.Drawing.Point(14, 82);
            this.lblAdd.Name = "lblAdd";
            this.lblAdd.Size = new System.Drawing.Size(113, 12);
            this.lblAdd.TabIndex = 0;
            this.lblAdd.Text = "每增加一次签到加";
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(128, 51);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(17, 12);
            this.lblTo.TabIndex = 0;
            this.lblTo.Text = "至";
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(14, 51);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(65, 12);
            this.lblRange.TabIndex = 0;
            this.lblRange.Text = "随机范围:";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(13, 23);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(89, 12);
            this.lblType.TabIndex = 0;
            this.lblType.Text = "签到积分类型:";
            // 
            // lblTypeName
            // 
            this.lblTypeName.AutoSize = true;
            this.lblTypeName.Location = new System.Drawing.Point(171, 21);
            this.lblTypeName.Name = "lblTypeName";
            this.lblTypeName.Size = new System.Drawing.Size(65, 12);
            this.lblTypeName.TabIndex = 0;
            this.lblTypeName.Text = "积分名称:";
            // 
            // numTop
            // 
            this.numTop.Location = new System.Drawing.Point(522, 383);
            this.numTop.Maximum = new decimal(new int[] {
                                            10000,
                                            0,
                                            0,
                                            0});
            this.numTop.Name = "numTop";
            this.numTop.Size = new System.Drawing.Size(48, 21);
            this.numTop.TabIndex = 14;
            // 
            // txtHellos
            // 
            this.txtHellos.Location = new System.Drawing.Point(218, 40);
            this.txtHellos.Multiline = true;
            this.txtHellos.Name = "txtHellos";
            this.txtHellos.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtHellos.Size = new System.Drawing.Size(202, 331);
            this.txtHellos.TabIndex = 10;
            // 
            // lblHellos
            // 
            this.lblHellos.AutoSize = true;
            this.lblHellos.Location = new System.Drawing.Point(226, 20);
            this.lblHellos.Name = "lblHellos";
            this.lblHellos.Size = new System.Drawing.Size(89, 12);
            this.lblHellos.TabIndex = 7;
            this.lblHellos.Text = "\r\n"
               + "请输入举手用语";
            // 
            // txtLevels
            // 
            this.txtLevels.Location = new System.Drawing.Point(90, 40);
            this.txtLevels.Multiline = true;
            this.txtLevels.Name = "txtLevels";
            this.txtLevels.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLevels.Size = new System.Drawing.Size(122, 331);
            this.txtLevels.TabIndex = 11;
            // 
            // lblLevels
            // 
            this.lblLevels.AutoSize = true;
            this.lblLevels.Location = new System.Drawing.Point(90, 20);
            this.lblLevels.Name = "lblLevels";
            this.lblLevels.Size = new System.Drawing.Size(53, 12);
            this.lblLevels.TabIndex = 8;
            this.lblLevels.Text = "举手用语";
            // 
            // txtDays
            // 
            this.txtDays.Location = new System.Drawing.Point(8, 40);
            this.txtDays.Multiline = true;
            this.txtDays.Name = "txtDays";
            this.txtDays.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDays.Size = new System.Drawing.Size(76, 331);
            this.txtDays.TabIndex = 12;
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new System.Drawing.Point(7, 20);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(77, 12);
            this.lblDays.TabIndex = 9;
            this.lblDays.Text = "每月签到日期";
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.Location = new System.Drawing.Point(8, 383);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(305, 24);
            this.lblHint.TabIndex = 0;
            this.lblHint.Text = "用户发送括号内的文字进行签到,0为每月1号签到";
            // 
            // HyperForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(805, 463);
            this.Controls.Add(this.tabControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HyperForm";
            this.Text = "签到配置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SignConfigForm_FormClosing);
            this.Load += new System.EventHandler(this.SignConfigForm_Load);
            this.tabControl.ResumeLayout(false);
            this.signTabPage.ResumeLayout(false);
            this.signTabPage.PerformLayout();
            this.grpRandom.ResumeLayout(false);
            this.grpRandom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRandom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRndMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRndMin)).EndInit();
            this.grpSignTime.ResumeLayout(false);
            this.grpSignTime.PerformLayout();
            this.grpRepeat.ResumeLayout(false);
            this.grpRepeat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRepeatMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRepeatMin)).EndInit();
            this.grpCredits.ResumeLayout(false);
            this.grpCredits.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBeginExtCredits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBegin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage signTabPage;
        private System.Windows.Forms.GroupBox grpRandom;
        private System.Windows.Forms.NumericUpDown numRandom;
        private System.Windows.Forms.NumericUpDown numRndMax;
        private System.Windows.Forms.Label lblRndRange;
        private System.Windows.Forms.Label lblRandom;
        private System.Windows.Forms.Label lblRndTo;
        private System.Windows.Forms.NumericUpDown numRndMin;
        private System.Windows.Forms.ComboBox cboRndType;
        private System.Windows.Forms.Label lblRndTypeName;
        private System.Windows.Forms.GroupBox grpSignTime;
        private System.Windows.Forms.TextBox txtSignTime;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.GroupBox grpRepeat;
        private System.Windows.Forms.NumericUpDown numRepeatMax;
        private System.Windows.Forms.Label lblRepeatRange;
        private System.Windows.Forms.Label lblRepeatTo;
        private System.Windows.Forms.NumericUpDown numRepeatMin;
        private System.Windows.Forms.GroupBox grpCredits;
        private System.Windows.Forms.TextBox txtCmd;
        private System.Windows.Forms.Button btnCalc;
        private System.Windows.Forms.NumericUpDown numBeginExtCredits;
        private System.Windows.Forms.NumericUpDown numBegin;
        private System.Windows.Forms.NumericUpDown numAdd;
        private System.Windows.Forms.NumericUpDown numMax;
        private System.Windows.Forms.NumericUpDown numMin;
        private System.Windows.Forms.Label lblBeginExtCredits;
        private System.Windows.Forms.ComboBox cboType;
        private System.Windows.Forms.Label lblTimes;
        private System.Windows.Forms.Label lblAddSuffix;
        private System.Windows.Forms.Label lblBeginPrefix;
        private System.Windows.Forms.Label lblAdd;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblTypeName;
        private System.Windows.Forms.NumericUpDown numTop;
        private System.Windows.Forms.TextBox txtHellos;
        private System.Windows.Forms.Label lblHellos;
        private System.Windows.Forms.TextBox txtLevels;
        private System.Windows.Forms.Label lblLevels;
        private System.Windows.Forms.TextBox txtDays;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.CheckBox chkFirstSign;
        private System.Windows.Forms.Label lblHint;
    }
}
