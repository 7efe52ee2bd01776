/*
 * A WinForms window for managing sign-in data, with three tabs: a settings tab, a group list and a
 * paged sign-in ranking. The settings tab reads and saves the admin-only-edit flag on
 * plugin.gConfig. The group list shows fixed rows for ids 1 and 0, each joined group, and stored
 * configs for groups not in the joined list. Its menu actions read and save ClusterConfig objects
 * through ClusterRepository and rewrite the status column text in place. The ranking tab loads
 * ClusterSign rows 50 per page, ordered by the where and order fields that column clicks change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Tallenor.Framework.Utils;
using Tallenor.Sign;
using ClusterStorage;
using SignConfigUI;
using System.Data;
using Dapper;

namespace ClusterSigning
{
    internal class ClusterSignForm : Form
    {
        /// <summary>
        /// Supplies the joined groups and gConfig, and is handed on to SignConfigForm.
        /// </summary>
        private SignPlugin plugin;
        private ClusterConfig config;
        /// <summary>
        /// Column name spliced into the ranking query's ORDER BY; starts as Id and is replaced on
        /// each column click.
        /// </summary>
        private string where;
        /// <summary>
        /// Sort direction for the ranking query, either ASC or DESC.
        /// </summary>
        private string order;

        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private TabPage tabRanking;
        private Label lblPage;
        private ComboBox cmbPage;
        private Label lblCount;
        private ListView lvRanking;
        private ColumnHeader chId;
        private ColumnHeader chExternalId;
        private ColumnHeader chQQ;
        private ColumnHeader chNick;
        private ColumnHeader chSignCount;
        private ColumnHeader chMonthSignCount;
        private ColumnHeader chContinue;
        private ColumnHeader chLastSignTime;
        private ColumnHeader chExtcredits;
        private ColumnHeader chAddTime;
        private ColumnHeader chLastSentTime;
        private ColumnHeader chSentCount;
        private ColumnHeader chMonthSentCount;
        private TabPage tabClusters;
        private ListView lvList;
        private ColumnHeader chListId;
        private ColumnHeader chListName;
        private ColumnHeader chListMembers;
        private ColumnHeader chListCreator;
        private ColumnHeader chListStatus;
        private ContextMenuStrip cmngln;
        private ToolStripMenuItem mSet;
        private ToolStripMenuItem mRSet;
        private Button btnPurge;
        private ToolStripMenuItem ccOpenMember;
        private TabPage tabSettings;
        private Button btnOnlyAE;
        private CheckBox mChkOnlyAE;
        private ToolStripMenuItem mBClear;

        /// <summary>
        /// The defaults are set before InitializeComponent, so the ranking sorts by Id ascending
        /// until a column header is clicked.
        /// </summary>
        public ClusterSignForm(SignPlugin c)
        {
            where = "Id";
            order = "ASC";
            plugin = c;
            InitializeComponent();
        }

        private void ClusterSignForm_Load(object sender, EventArgs e)
        {
            // The checkbox only mirrors the stored flag here; the change is saved only by
            // btnOnlyAE_Click.
            mChkOnlyAE.Checked = plugin.gConfig.OnlyAdminEdit;
            // init ui
            uint externalId = 1;
            // Id 1 gets its own fixed row; the status column reads as on only when a config exists
            // and its Status is true.
            ClusterConfig config = ClusterRepository.GetClusterConfigByExternalId(externalId);
            lvList.Items.Add(new ListViewItem(new string[] {
                    externalId.ToString(),
                    "主人",
                    "-", "-",
                    config != null && config.ConfigObj.Status ? "已开启" : "未开启"
                }));

            externalId = 0;
            config = ClusterRepository.GetClusterConfigByExternalId(externalId);
            lvList.Items.Add(new ListViewItem(new string[] {
                    externalId.ToString(),
                    "私信",
                    "-", "-",
                    config != null && config.ConfigObj.Status ? "已开启" : "未开启"
                }));

            // Joined group ids are gathered so the query below can find stored configs for groups
            // that are not in the joined list.
            List<long> ExternalIds = new List<long>();
            plugin.User.Clusters.ForEach(t =>
            {
                ExternalIds.Add(t.ExternalId);
                config = ClusterRepository.GetClusterConfigByExternalId(t.ExternalId);
                lvList.Items.Add(new ListViewItem(new string[] {
                        t.ExternalId.ToString(),
                        t.Name,
                        t.members.Count.ToString(),
                        t.Creator.ToString(),
                        config != null && config.ConfigObj.Status ? "已开启" : "未开启"
                    }));
            });
            // The ExternalId > 10000 test keeps the fixed rows 1 and 0 from being listed a second
            // time.
            ClusterRepository.clusterConfigs
                .Where(c1 => c1.ExternalId > 10000 && !ExternalIds.Contains(c1.ExternalId))
                .ToList()
                .ForEach(AddUnlistedConfigRow);
        }

        /// <summary>
        /// Takes a 1-based page number: page 3 becomes index 2 and offset 100, which returns rows
        /// 101 to 150.
        /// </summary>
        private void BindRanking(int index)
        {
            index -= 1;
            // Pages are built only while the combo is empty, so the total is not re-read until a
            // caller clears cmbPage.
            if (cmbPage.Items.Count == 0)
            {
                var count = ClusterRepository.GetSignCount();
                lblCount.Text = "总数：" + count.ToString();
                if (count == 0)
                {
                    // With no rows, the combo holds a single placeholder entry instead of page
                    // numbers.
                    cmbPage.Items.Add("无数据");
                }
                else
                {
                    // Rounds up to whole pages, for example 101 rows give ceil(2.02) = 3 pages.
                    int m_page = (int)Math.Ceiling((double)count / 50);
                    for (int i = 1; i <= m_page; i++)
                    {
                        cmbPage.Items.Add(i);
                    }
                }
                // Setting SelectedIndex raises cmbPage_SelectedIndexChanged, which loads page 1
                // through a nested call; the outer call then loads its own page, and that result
                // is what remains.
                cmbPage.SelectedIndex = 0;
            }
            var mList = new List<ClusterSign>();
            using (ClusterRepository db = new ClusterRepository())
            {
                // Uses the LIMIT offset,count form with 50 rows per page; the column and direction
                // come straight from the where and order fields.
                mList = db.Conn.Query<ClusterSign>(string.Format("SELECT * FROM ClusterSign ORDER BY {0} {1} LIMIT {2},50", where, order, index * 50)).ToList();
            }
            lvRanking.Items.Clear();
            mList.ForEach(AddRankingRow);
        }

        /// <summary>
        /// Builds the row for a stored config whose group is not in the joined list; member count
        /// and creator are unknown and shown as "-".
        /// </summary>
        private void AddUnlistedConfigRow(ClusterConfig c)
        {
            lvList.Items.Add(new ListViewItem(new string[] {
                    c.ExternalId.ToString(),
                    "未加入",
                    "-", "-",
                    c != null && c.ConfigObj.Status ? "已开启" : "未开启"
            }));
        }

        /// <summary>
        /// The combo index is 0-based, while BindRanking expects a 1-based page.
        /// </summary>
        private void cmbPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindRanking(cmbPage.SelectedIndex + 1);
        }

        /// <summary>
        /// Each column's Tag holds the direction for its next click, with null treated as true, so
        /// the first click sorts descending and the second ascending.
        /// </summary>
        private void lvRanking_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (lvRanking.Columns[e.Column].Tag == null)
            {
                lvRanking.Columns[e.Column].Tag = true;
            }
            if ((bool)lvRanking.Columns[e.Column].Tag)
            {
                order = "DESC";
                lvRanking.Columns[e.Column].Tag = false;
            }
            else
            {
                order = "ASC";
                lvRanking.Columns[e.Column].Tag = true;
            }
            where = new string[] { "Id", "ExternalId", "QQ", "Nick", "SignCount", "MonthSignCount", "Continue", "LastSignTime", "Extcredits", "AddTime", "LastSentTime", "SentCount", "MonthSentCount" }[e.Column];
            // The column index selects the database column name from the array above. Id and count
            // columns sort as values, 7 and 10 sort as DateTime, and Nick (3) and AddTime (9) sort
            // as strings.
            switch (e.Column)
            {
                case 0:
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                case 8:
                case 11:
                case 12:
                    lvRanking.ListViewItemSorter = new ListViewSort(e.Column, lvRanking.Columns[e.Column].Tag, SortType.Value);
                    break;
                case 7:
                case 10:
                    lvRanking.ListViewItemSorter = new ListViewSort(e.Column, lvRanking.Columns[e.Column].Tag, SortType.DateTime);
                    break;
                default:
                    lvRanking.ListViewItemSorter = new ListViewSort(e.Column, lvRanking.Columns[e.Column].Tag, SortType.String);
                    break;
            }
            // Reloads from the database with the new ORDER BY, keeping the current page number.
            BindRanking(cmbPage.SelectedIndex + 1);
        }

        /// <summary>
        /// For each selected row, creates a config with Status true when none exists, or switches
        /// an existing one on. The config is saved even when it was already on.
        /// </summary>
        private void OnSetClick(object sender, EventArgs e)
        {
            for (int i = 0; i < lvList.SelectedItems.Count; i++)
            {
                ListViewItem item = lvList.SelectedItems[i];
                // The first column holds the group id written by the Load handler.
                uint ExternalId = uint.Parse(item.SubItems[0].Text);
                ClusterConfig config = ClusterRepository.GetClusterConfigByExternalId(ExternalId);
                if (config == null)
                {
                    ConfigObj obj = new ConfigObj()
                    {
                        Status = true
                    };
                    config = new ClusterConfig()
                    {
                        ExternalId = ExternalId,
                        ConfigObj = obj
                    };
                }
                else if (!config.ConfigObj.Status)
                {
                    config.ConfigObj.Status = true;
                }
                ClusterRepository.SaveClusterConfig(config);
                item.SubItems[4].Text = "已开启";
            }
        }

        /// <summary>
        /// Saves only configs that exist and are on; rows without a config just get the label,
        /// because the Load handler already shows a missing config as off.
        /// </summary>
        private void OnRSetClick(object sender, EventArgs e)
        {
            for (int i = 0; i < lvList.SelectedItems.Count; i++)
            {
                ListViewItem item = lvList.SelectedItems[i];
                ClusterConfig config = ClusterRepository.GetClusterConfigByExternalId(uint.Parse(item.SubItems[0].Text));
                if (config != null && config.ConfigObj.Status == true)
                {
                    config.ConfigObj.Status = false;
                    ClusterRepository.SaveClusterConfig(config);
                }
                item.SubItems[4].Text = "未开启";
            }
        }

        private void btnPurge_Click(object sender, EventArgs e)
        {
            List<long> eids = new List<long>();
            plugin.User.Clusters.ForEach(t => eids.Add(t.ExternalId));
            var mList = new List<ClusterSign>();
            using (ClusterRepository db = new ClusterRepository())
            {
                mList = db.Conn.Query<ClusterSign>("SELECT * FROM ClusterSign WHERE ExternalId NOT IN @eids", new { eids }).ToList();
            }
            if (mList.Count > 0)
            {
                // The prompt shows the row count and the number of distinct groups affected, and
                // stops unless the user picks OK.
                if (MessageBox.Show(string.Format("将清理 {0} 条记录（{1}），是否继续？", mList.Count(), mList.GroupBy(c => c.ExternalId).Count()), "提示", MessageBoxButtons.OKCancel) != DialogResult.OK)
                {
                    return;
                }
                using (ClusterRepository db = new ClusterRepository())
                {
                    db.Conn.Execute("DELETE FROM ClusterSign WHERE ExternalId NOT IN @eids", new { eids });
                }
                MessageBox.Show("清理完成");
                // Clearing the combo makes BindRanking recount the rows and rebuild the pages
                // after the delete.
                cmbPage.Items.Clear();
                BindRanking(1);
                return;
            }
            MessageBox.Show("没有需要清理的数据");
        }

        private void AddRankingRow(ClusterSign c)
        {
            lvRanking.Items.Add(new ListViewItem(new string[] {
                    c.Id.ToString(),
                    c.ExternalId.ToString(),
                    c.QQ.ToString(),
                    c.Nick,
                    c.SignCount.ToString(),
                    c.MonthSignCount.ToString(),
                    c.Continue.ToString(),
                    c.LastSignTime.ToString(),
                    c.Extcredits.ToString(),
                    c.AddTime.ToString(),
                    c.LastSentTime.ToString(),
                    c.SentCount.ToString(),
                    c.MonthSentCount.ToString()
                }));
        }

        /// <summary>
        /// Each switch to the ranking tab reloads page 1, but the combo is kept, so the total shown
        /// is from the first build.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabRanking)
            {
                BindRanking(1);
            }
        }

        /// <summary>
        /// Turns on every selected row through OnSetClick first, so the config read next for the
        /// first selected row has been saved. That config is then opened in a modal dialog.
        /// </summary>
        private void ccOpenMember_Click(object sender, EventArgs e)
        {
            if(lvList.SelectedItems.Count > 0)
            {
                mSet.PerformClick();

                ListViewItem item = lvList.SelectedItems[0];
                ClusterConfig config = ClusterRepository.GetClusterConfigByExternalId(uint.Parse(item.SubItems[0].Text));
                item.SubItems[4].Text = "已开启";
                
                SignConfigForm wnd = new SignConfigForm(plugin, config);
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// With nothing selected, every item in the menu is hidden, though the menu itself still
        /// opens.
        /// </summary>
        private void cmngln_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(lvList.SelectedItems.Count > 0)
            {
                mSet.Visible = true;
                mRSet.Visible = true;
                ccOpenMember.Visible = true;
                mBClear.Visible = true;
            }
            else
            {
                mSet.Visible = false;
                mRSet.Visible = false;
                ccOpenMember.Visible = false;
                mBClear.Visible = false;
            }
        }

        /// <summary>
        /// Double-click goes through the same handler as the Configure menu item, which checks the
        /// selection itself.
        /// </summary>
        private void lvList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ccOpenMember.PerformClick();
        }

        /// <summary>
        /// Writes the checkbox state into gConfig and saves it.
        /// </summary>
        private void btnOnlyAE_Click(object sender, EventArgs e)
        {
            plugin.gConfig.OnlyAdminEdit = mChkOnlyAE.Checked;
            plugin.gConfig.Save();
            MessageBox.Show("配置保存成功");
        }

        /// <summary>
        /// After a Yes answer, removes the selected rows from the list and passes their ids to
        /// DeleteByExternalIds, then shows the count it returns.
        /// </summary>
        private void BtnClear_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(string.Format("确定要删除选中的 {0} 项吗？", lvList.SelectedItems.Count), "提示信息", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            List<long> eids = new List<long>();
            lvList.BeginUpdate();
            while (lvList.SelectedItems.Count > 0)
            {
                // Taking the last selected row each time works because Remove drops it from
                // SelectedItems, so the loop ends once none are left.
                ListViewItem i = lvList.SelectedItems[lvList.SelectedItems.Count - 1];
                eids.Add(long.Parse(i.SubItems[0].Text));
                i.Remove();
            }
            lvList.EndUpdate();

            var count = ClusterRepository.DeleteByExternalIds(eids);
            MessageBox.Show(string.Format("已删除 {0} 条记录", count));
        }

        /// <summary>
        /// Disposes the designer container, which holds the context menu, before the base form
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three tabs in the order settings, group list, ranking, and attaches every
        /// event handler, including Load. The settings tab is shown first, so ranking data loads
        /// only after a tab switch.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClusterSignForm));
            tabControl1 = new TabControl();
            tabSettings = new TabPage();
            btnOnlyAE = new Button();
            mChkOnlyAE = new CheckBox();
            tabClusters = new TabPage();
            lvList = new ListView();
            chListId = new ColumnHeader();
            chListName = new ColumnHeader();
            chListMembers = new ColumnHeader();
            chListCreator = new ColumnHeader();
            chListStatus = new ColumnHeader();
            cmngln = new ContextMenuStrip(components);
            mSet = new ToolStripMenuItem();
            mRSet = new ToolStripMenuItem();
            ccOpenMember = new ToolStripMenuItem();
            mBClear = new ToolStripMenuItem();
            tabRanking = new TabPage();
            btnPurge = new Button();
            lblCount = new Label();
            lblPage = new Label();
            cmbPage = new ComboBox();
            lvRanking = new ListView();
            chId = new ColumnHeader();
            chExternalId = new ColumnHeader();
            chQQ = new ColumnHeader();
            chNick = new ColumnHeader();
            chSignCount = new ColumnHeader();
            chMonthSignCount = new ColumnHeader();
            chContinue = new ColumnHeader();
            chLastSignTime = new ColumnHeader();
            chExtcredits = new ColumnHeader();
            chAddTime = new ColumnHeader();
            chLastSentTime = new ColumnHeader();
            chSentCount = new ColumnHeader();
            chMonthSentCount = new ColumnHeader();
            tabControl1.SuspendLayout();
            tabSettings.SuspendLayout();
            tabClusters.SuspendLayout();
            cmngln.SuspendLayout();
            tabRanking.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabSettings);
            tabControl1.Controls.Add(tabClusters);
            tabControl1.Controls.Add(tabRanking);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(783, 483);
            tabControl1.TabIndex = 0;
            tabControl1.SelectedIndexChanged += new EventHandler(tabControl1_SelectedIndexChanged);
            // 
            // tabSettings
            // 
            tabSettings.Controls.Add(btnOnlyAE);
            tabSettings.Controls.Add(mChkOnlyAE);
            tabSettings.Location = new System.Drawing.Point(4, 22);
            tabSettings.Name = "tabSettings";
            tabSettings.Size = new System.Drawing.Size(775, 457);
            tabSettings.TabIndex = 4;
            tabSettings.Text = "设置";
            tabSettings.UseVisualStyleBackColor = true;
            // 
            // btnOnlyAE
            // 
            btnOnlyAE.Location = new System.Drawing.Point(218, 16);
            btnOnlyAE.Name = "btnOnlyAE";
            btnOnlyAE.Size = new System.Drawing.Size(75, 23);
            btnOnlyAE.TabIndex = 1;
            btnOnlyAE.Text = "保存";
            btnOnlyAE.UseVisualStyleBackColor = true;
            btnOnlyAE.Click += new EventHandler(btnOnlyAE_Click);
            // 
            // mChkOnlyAE
            // 
            mChkOnlyAE.AutoSize = true;
            mChkOnlyAE.Location = new System.Drawing.Point(27, 20);
            mChkOnlyAE.Name = "mChkOnlyAE";
            mChkOnlyAE.Size = new System.Drawing.Size(168, 16);
            mChkOnlyAE.TabIndex = 0;
            mChkOnlyAE.Text = "仅管理员可修改配置";
            mChkOnlyAE.UseVisualStyleBackColor = true;
            // 
            // tabClusters
            // 
            tabClusters.Controls.Add(lvList);
            tabClusters.Location = new System.Drawing.Point(4, 22);
            tabClusters.Name = "tabClusters";
            tabClusters.Size = new System.Drawing.Size(775, 457);
            tabClusters.TabIndex = 3;
            tabClusters.Text = "群列表";
            tabClusters.UseVisualStyleBackColor = true;
            // 
            // lvList
            // 
            lvList.Columns.AddRange(new ColumnHeader[] { chListId, chListName, chListMembers, chListCreator, chListStatus });
            lvList.ContextMenuStrip = cmngln;
            lvList.Dock = DockStyle.Fill;
            lvList.FullRowSelect = true;
            lvList.GridLines = true;
            lvList.HideSelection = false;
            lvList.Location = new System.Drawing.Point(0, 0);
            lvList.Name = "lvList";
            lvList.Size = new System.Drawing.Size(775, 457);
            lvList.TabIndex = 0;
            lvList.UseCompatibleStateImageBehavior = false;
            lvList.View = View.Details;
            lvList.MouseDoubleClick += new MouseEventHandler(lvList_MouseDoubleClick);
            // 
            // chListId
            // 
            chListId.Text = "群号";
            chListId.Width = 118;
            // 
            // chListName
            // 
            chListName.Text = "群名称";
            chListName.Width = 125;
            // 
            // chListMembers
            // 
            chListMembers.Text = "成员数";
            // 
            // chListCreator
            // 
            chListCreator.Text = "创建者";
            chListCreator.Width = 131;
            // 
            // chListStatus
            // 
            chListStatus.Text = "状态";
            // 
            // cmngln
            // 
            cmngln.Items.AddRange(new ToolStripItem[] { mSet, mRSet, ccOpenMember, mBClear });
            cmngln.Name = "cmngln";
            cmngln.Size = new System.Drawing.Size(101, 92);
            cmngln.Opening += new System.ComponentModel.CancelEventHandler(cmngln_Opening);
            // 
            // mSet
            // 
            mSet.Name = "mSet";
            mSet.Size = new System.Drawing.Size(100, 22);
            mSet.Text = "已开启";
            mSet.Click += new EventHandler(OnSetClick);
            // 
            // mRSet
            // 
            mRSet.Name = "mRSet";
            mRSet.Size = new System.Drawing.Size(100, 22);
            mRSet.Text = "未开启";
            mRSet.Click += new EventHandler(OnRSetClick);
            // 
            // ccOpenMember
            // 
            ccOpenMember.Name = "ccOpenMember";
            ccOpenMember.Size = new System.Drawing.Size(100, 22);
            ccOpenMember.Text = "配置";
            ccOpenMember.Click += new EventHandler(ccOpenMember_Click);
            // 
            // mBClear
            // 
            mBClear.Name = "mBClear";
            mBClear.Size = new System.Drawing.Size(100, 22);
            mBClear.Text = "删除";
            mBClear.Click += new EventHandler(BtnClear_Click);
            // 
            // tabRanking
            // 
            tabRanking.Controls.Add(btnPurge);
            tabRanking.Controls.Add(lblCount);
            tabRanking.Controls.Add(lblPage);
            tabRanking.Controls.Add(cmbPage);
            tabRanking.Controls.Add(lvRanking);
            tabRanking.Location = new System.Drawing.Point(4, 22);
            tabRanking.Name = "tabRanking";
            tabRanking.Padding = new Padding(3);
            tabRanking.Size = new System.Drawing.Size(775, 457);
            tabRanking.TabIndex = 0;
            tabRanking.Text = "签到排行";
            tabRanking.UseVisualStyleBackColor = true;
            // 
            // btnPurge
            // 
            btnPurge.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnPurge.Location = new System.Drawing.Point(149, 429);
            btnPurge.Name = "btnPurge";
            btnPurge.Size = new System.Drawing.Size(151, 23);
            btnPurge.TabIndex = 4;
            btnPurge.Text = "清理已退出群数据";
            btnPurge.UseVisualStyleBackColor = true;
            btnPurge.Click += new EventHandler(btnPurge_Click);
            // 
            // lblCount
            // 
            lblCount.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblCount.AutoSize = true;
            lblCount.Location = new System.Drawing.Point(8, 434);
            lblCount.Name = "lblCount";
            lblCount.Size = new System.Drawing.Size(47, 12);
            lblCount.TabIndex = 3;
            lblCount.Text = "lblCount";
            // 
            // lblPage
            // 
            lblPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            lblPage.AutoSize = true;
            lblPage.Location = new System.Drawing.Point(581, 434);
            lblPage.Name = "lblPage";
            lblPage.Size = new System.Drawing.Size(41, 12);
            lblPage.TabIndex = 2;
            lblPage.Text = "页码：";
            // 
            // cmbPage
            // 
            cmbPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmbPage.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPage.FormattingEnabled = true;
            cmbPage.Location = new System.Drawing.Point(628, 431);
            cmbPage.Name = "cmbPage";
            cmbPage.Size = new System.Drawing.Size(121, 20);
            cmbPage.TabIndex = 1;
            cmbPage.SelectedIndexChanged += new EventHandler(cmbPage_SelectedIndexChanged);
            // 
            // lvRanking
            // 
            lvRanking.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvRanking.Columns.AddRange(new ColumnHeader[] { chId, chExternalId, chQQ, chNick, chSignCount, chMonthSignCount, chContinue, chLastSignTime, chExtcredits, chAddTime, chLastSentTime, chSentCount, chMonthSentCount });
            lvRanking.FullRowSelect = true;
            lvRanking.GridLines = true;
            lvRanking.Location = new System.Drawing.Point(3, 3);
            lvRanking.Name = "lvRanking";
            lvRanking.Size = new System.Drawing.Size(775, 422);
            lvRanking.TabIndex = 0;
            lvRanking.UseCompatibleStateImageBehavior = false;
            lvRanking.View = View.Details;
            lvRanking.ColumnClick += new ColumnClickEventHandler(lvRanking_ColumnClick);
            // 
            // chId
            // 
            chId.Text = "Id";
            chId.Width = 34;
            // 
            // chExternalId
            // 
            chExternalId.Text = "群号";
            chExternalId.Width = 76;
            // 
            // chQQ
            // 
            chQQ.Text = "QQ";
            chQQ.Width = 77;
            // 
            // chNick
            // 
            chNick.Text = "昵称";
            chNick.Width = 79;
            // 
            // chSignCount
            // 
            chSignCount.Text = "签到";
            chSignCount.Width = 49;
            // 
            // chMonthSignCount
            // 
            chMonthSignCount.Text = "月签到";
            chMonthSignCount.Width = 52;
            // 
            // chContinue
            // 
            chContinue.Text = "连续";
            // 
            // chLastSignTime
            // 
            chLastSignTime.Text = "最后签到";
            chLastSignTime.Width = 120;
            // 
            // chExtcredits
            // 
            chExtcredits.Text = "积分";
            // 
            // chAddTime
            // 
            chAddTime.Text = "加入时间";
            chAddTime.Width = 120;
            // 
            // chLastSentTime
            // 
            chLastSentTime.Text = "最后发言";
            chLastSentTime.Width = 120;
            // 
            // chSentCount
            // 
            chSentCount.Text = "发言";
            // 
            // chMonthSentCount
            // 
            chMonthSentCount.Text = "月发言";
            // 
            // ClusterSignForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(783, 483);
            this.Controls.Add(tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "ClusterSignForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "签到管理";
            this.Load += new EventHandler(ClusterSignForm_Load);
            tabControl1.ResumeLayout(false);
            tabSettings.ResumeLayout(false);
            tabSettings.PerformLayout();
            tabClusters.ResumeLayout(false);
            cmngln.ResumeLayout(false);
            tabRanking.ResumeLayout(false);
            tabRanking.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
