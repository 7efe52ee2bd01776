/*
 * Shows a paged, sortable, filterable list of trade records and a list of merchant-backend
 * accounts kept in the shared config. The trade list is filled only by LoadTradesData, which reads
 * one page through TradeRepository using the filter, page size and sort column and direction held
 * in fields. Filtering, sorting, resizing and deleting each clear the page combo so the page list
 * and total label are rebuilt, then reload page 1. Account rows and User objects point at each
 * other through their Tag properties, which lets a replacement or delete find the matching row.
 * Adding or deleting an account writes the config back with _Config.Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Tallenor.Pay;
using LoginBrowser;
using Persistence;
using SessionBrowser;

namespace TradeLogApp
{
    partial class TradeLogForm : Form
    {
        /// <summary>
        /// Shared with FormConfig. Its Users list backs the account tab.
        /// </summary>
        private Tallenor.Pay.Config _Config;

        /// <summary>
        /// Passed by ref to QueryPage so that call can set it, and it feeds GetPageCount and the
        /// total label. It starts at -1 and is set back to -1 before page 1 is reloaded whenever
        /// the filter, sort or rows change.
        /// </summary>
        private long _TradeCount;

        /// <summary>
        /// 当前排序的列名
        /// </summary>
        private string _OrderColName;

        /// <summary>
        /// 当前排序的方式
        /// </summary>
        private string _OrderBy;

        /// <summary>
        /// 查询的条件
        /// </summary>
        private string _TradeWhere;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="config"></param>
        public TradeLogForm(Tallenor.Pay.Config config)
        {
            // The first load uses no filter and sorts by Id descending.
            _TradeCount = -1;
            _OrderColName = "Id";
            _OrderBy = "DESC";
            _TradeWhere = string.Empty;
            this._Config = config;

            InitializeComponent();
        }

        /// <summary>
        /// 载入事务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TradeLogForm_Load(object sender, EventArgs e)
        {
            // 页面加载，默认显示第一页数据
            LoadTradesData(1);

            // 更新商家后台列表
            _Config.Users.ForEach(AddUserToList);
        }

        /// <summary>
        /// 打开配置编辑窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuConfigClick(object sender, EventArgs e)
        {
            Tallenor.Framework.FormConfig form = new Tallenor.Framework.FormConfig(_Config);
            form.ShowDialog();
        }

        /// <summary>
        /// 加载刷新订单数据
        /// </summary>
        /// <param name="page"></param>
        private void LoadTradesData(int page)
        {
            // The page size comes from numSize. Its designer range of 1 to 100000 keeps the int
            // cast positive.
            List<Trade> tradeList = TradeRepository.QueryPage<Trade>(ref _TradeCount, _TradeWhere, page, (int)numSize.Value, _OrderColName, _OrderBy);

            // An empty page combo is the signal to rebuild paging. Callers clear it whenever the
            // row set or page size changes, while plain page switches leave it filled so only the
            // rows are redrawn.
            if (combPageIndex.Items.Count == 0)
            {
                //获取分页数量
                long pageCount = TradeRepository.GetPageCount(_TradeCount, (int)numSize.Value);
                labTotal.Text = string.Format("共计{0}笔记录,共{1}页", this._TradeCount, pageCount);

                // Items are the 1-based page numbers, so a pageCount of 3 gives 1, 2, 3, and combo
                // index i stands for page i+1.
                for (int i = 0; i < pageCount; i++)
                {
                    combPageIndex.Items.Add(i + 1);
                }

                // Setting the index raises SelectedIndexChanged, which calls this method again for
                // the same page. The combo is filled by then, so that nested call only reloads the
                // rows.
                combPageIndex.SelectedIndex = page - 1;
            }

            //清空数据
            listViewTrade.Items.Clear();

            //按照显示数据
            tradeList.ForEach(t =>
            {
                // Subitems follow the designer's column order, which ListViewTradeColumnClick's
                // name array also follows. The Trade itself is kept in Tag for copying.
                ListViewItem item = new ListViewItem(t.Id.ToString());
                item.SubItems.Add(t.TradeTime.ToString());
                item.SubItems.Add(t.Info);
                item.SubItems.Add(t.TradeNo);
                item.SubItems.Add(t.UserName);
                item.SubItems.Add(t.UserId);
                item.SubItems.Add(t.Amount.ToString());
                item.SubItems.Add(t.Status);
                item.SubItems.Add(t.PutStatus);
                item.SubItems.Add(t.Type);

                item.Tag = t;
                listViewTrade.Items.Add(item);

            });

        }

        /// <summary>
        /// 分页改变事件
        /// 重新加载当前列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CombPageIndexSelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is page 1.
            LoadTradesData(combPageIndex.SelectedIndex + 1);
        }

        /// <summary>
        /// 需要进行重绘的方法
        /// 当每页显示的数量改变后需要重新绘制
        /// 各个模块的数量使得ui混乱。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumSizeValueChanged(object sender, EventArgs e)
        {
            // Clearing the combo makes LoadTradesData recompute the page count for the new size.
            // The filter and sort are kept, and the view returns to page 1.
            combPageIndex.Items.Clear();
            LoadTradesData(1);
        }

        /// <summary>
        /// 下拉框活动事件
        /// 将文本框设置为默认查询条件便于记忆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxWhereSelectedIndexChanged(object sender, EventArgs e)
        {
            //下拉控件
            if (comboBoxWhere.Text == "时间")
            {
                // Prefills a yesterday,today range in the comma-separated form that the time case
                // of BnSelectClick splits and parses.
                txtWhere.Text = string.Format("{0},{1}", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"));
            }
            else if (comboBoxWhere.Text == "状态")
            {
                txtWhere.Text = string.Empty;
            }
        }

        /// <summary>
        /// 个性化查询事件
        /// 按所选的字段拼接查询条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BnSelectClick(object sender, EventArgs e)
        {
            // The condition is rebuilt from scratch on each query. The "全部" choice leaves it
            // empty, so all records are loaded.
            _TradeWhere = string.Empty;

            //判断下列表
            switch (comboBoxWhere.Text)
            {
                case "全部":
                    break;
                case "编号":
                    _TradeWhere += "[Id]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "时间":
                    // Empty pieces are dropped, so "a,,b" still yields two parts.
                    string[] times = txtWhere.Text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (times == null || times.Length != 2)
                    {
                        // A wrong part count or an unparsable date breaks out with the condition
                        // still empty, so the reload shows all records rather than none.
                        break;
                    }
                    DateTime beginTime = DateTime.Now;
                    DateTime endTime = DateTime.Now;
                    if (!DateTime.TryParse(times[0], out beginTime) || !DateTime.TryParse(times[1], out endTime))
                    {
                        break;
                    }
                    // Both ends keep only the day part in yyyy-MM-dd form, so any time of day
                    // typed in is dropped; the end is the next day's start, so the end day counts.
                    _TradeWhere = "[TradeTime] BETWEEN '" + beginTime.ToString("yyyy-MM-dd") + "' AND '" + endTime.AddDays(1).ToString("yyyy-MM-dd") + "'";
                    break;
                case "信息":
                    _TradeWhere += "[Info]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "交易号":
                    _TradeWhere += "[TradeNo]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "用户名":
                    _TradeWhere += "[UserName]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "用户ID":
                    _TradeWhere += "[UserId]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "金额":
                    _TradeWhere += "[Amount]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "状态":
                    _TradeWhere += "[Status]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                case "到账状态":
                    // Unlike the other fields, this one matches a substring: the text "ok" matches
                    // any PutStatus that contains "ok".
                    _TradeWhere += "[PutStatus] Like '%" + EscapeSql(txtWhere.Text.Trim()) + "%'";
                    break;
                case "类型":
                    _TradeWhere += "[Type]='" + EscapeSql(txtWhere.Text.Trim()) + "'";
                    break;
                default:
                    // Reached only when no choice is selected, because a DropDownList's Text is
                    // then empty. The method returns without resetting the count or reloading.
                    return;
            }
            _TradeCount = -1;
            combPageIndex.Items.Clear();
            LoadTradesData(1);

        }

        /// <summary>
        /// 转义查询条件中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Each single quote becomes two so the value stays inside its quoted literal, e.g.
            // it's becomes it''s. A null value passes through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 列头排序
        /// 动态排序将语句拼接起来
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewTradeColumnClick(object sender, ColumnClickEventArgs e)
        {
            //获取当前点击的列名
            string[] colArry = new string[] { 
                "Id",
                "TradeTime",
                "Info",
                "TradeNo",
                "UserName",
                "UserId",
                "Amount",
                "Status",
                "PutStatus",
                "Type"
            };
            // e.Column indexes this array, so the array must keep the designer's column order.
            string colName = colArry[e.Column];

            //列名相同调整升降
            if (_OrderColName == colName)
            {
                //做升降序
                if (_OrderBy == "DESC")
                {
                    _OrderBy = "ASC";
                }
                else
                {
                    _OrderBy = "DESC";
                }
            }
            else
            {
                //赋值新的列
                _OrderColName = colName;
            }

            combPageIndex.Items.Clear();
            _TradeCount = -1;
            LoadTradesData(1);
        }

        /// <summary>
        /// 在条件输入框中按回车执行查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtWhereKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter runs the same query path as the button.
                bnSelect.PerformClick();
            }
        }

        /// <summary>
        /// 右键删除选中的订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuDeleteTradeClick(object sender, EventArgs e)
        {

            if (MessageBox.Show("您确定要删除吗？", "提示", MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            List<long> lids = new List<long>();
            listViewTrade.BeginUpdate();
            // The last selected item is taken on each pass because Remove shrinks SelectedItems.
            // BeginUpdate holds redraws until all selected items are gone.
            while (listViewTrade.SelectedItems.Count > 0)
            {
                ListViewItem item = listViewTrade.SelectedItems[listViewTrade.SelectedItems.Count - 1];
                // The first column holds the Id text, which is parsed back to long for the
                // repository call.
                lids.Add(long.Parse(item.SubItems[0].Text));
                item.Remove();
            }
            listViewTrade.EndUpdate();

            // Rows leave the view before DeleteTrades runs. The message shows the count that call
            // returns, and then paging and the total are rebuilt from page 1.
            if (lids.Count > 0)
            {
                long count = TradeRepository.DeleteTrades(lids);
                MessageBox.Show(string.Format("{0}行被受影响。", count));

                combPageIndex.Items.Clear();
                _TradeCount = -1;
                LoadTradesData(1);
            }
        }

        /// <summary>
        /// 复制选中订单到剪贴板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuCopyClick(object sender, EventArgs e)
        {
            if (this.listViewTrade.SelectedItems.Count == 0)
            {
                return;
            }

            // Only the first selected row is copied. Its values come from the Trade in Tag rather
            // than the cell text and are joined by tabs.
            Trade trade = this.listViewTrade.SelectedItems[0].Tag as Trade;

            Clipboard.SetText(string.Join("\t", new object[] { 

                trade.Id,
                trade.TradeTime,
                trade.Info,
                trade.TradeNo,
                trade.UserName,
                trade.UserId,
                trade.Amount,
                trade.Status,
                trade.Type,
                trade.PutStatus
            }));
        }


        /// <summary>
        /// 核心方法，将用户写入配置中，如果已经存在则删除原本的重新添加一个。
        /// </summary>
        /// <param name="user"></param>
        private void InsertArryToList(User user)
        {
            // Users with a blank name are ignored, which also covers a dialog that hands back
            // null.
            if (user == null || string.IsNullOrWhiteSpace(user.UserName))
                return;

            // An account is identified by UserType plus UserName. A matching account is replaced,
            // and its row is found through the old user's Tag.
            var oldUser = _Config.Users.FirstOrDefault(t => t.UserType == user.UserType && t.UserName == user.UserName);
            if (oldUser != null)
            {
                //移除先存在的配置
                this.listViewPlugins.Items.Remove(oldUser.Tag as ListViewItem);
                _Config.Users.Remove(oldUser);
            }

            //写入新的配置
            _Config.Users.Add(user);

            // The third column shows the time the row is built, not a stored value.
            ListViewItem item = new ListViewItem(new string[] { 
                user.UserType ,
                user.UserName ,
                DateTime.Now.ToString(),
                user.OKCount.ToString(),
                user.ErrorCount.ToString() });
            item.Tag = user;
            // This sets a two-way link: the row points to the user for deleting, and the user
            // points to the row for replacement.
            user.Tag = item;
            listViewPlugins.Items.Add(item);

            //保存当前的配置文件。
            _Config.Save();
        }

        /// <summary>
        /// 将已保存的用户显示到列表中
        /// </summary>
        /// <param name="user"></param>
        private void AddUserToList(User user)
        {
            // Used at load for users already in the config, so unlike InsertArryToList it neither
            // checks for duplicates nor saves.
            if (user == null || string.IsNullOrWhiteSpace(user.UserName))
                return;

            ListViewItem item = new ListViewItem(new string[] { 
                user.UserType ,
                user.UserName ,
                DateTime.Now.ToString(),
                user.OKCount.ToString(),
                user.ErrorCount.ToString() });
            item.Tag = user;
            user.Tag = item;
            listViewPlugins.Items.Add(item);
        }

        /// <summary>
        /// 通过登录窗口添加一个商家后台账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BnAddWeixinClick(object sender, EventArgs e)
        {
            // Cookie files are cleared and cookie settings refreshed before the dialog opens. Only
            // an OK result hands the returned user to InsertArryToList.
            BrowserCookieTools.BrowserCookieCleaner.ClearCookieFiles();
            BrowserCookieTools.BrowserCookieCleaner.RefreshCookieSettings();
            using (LoginBrowserForm wf = new LoginBrowserForm())
            {
                if (wf.ShowDialog() == DialogResult.OK)
                {
                    InsertArryToList(wf.GetToken());
                }
            }
        }

        /// <summary>
        /// 通过会话窗口添加一个商家后台账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BnAddZfbClick(object sender, EventArgs e)
        {
            // Same flow as BnAddWeixinClick, except the user comes from the session dialog's
            // GetSession.
            BrowserCookieTools.BrowserCookieCleaner.ClearCookieFiles();
            BrowserCookieTools.BrowserCookieCleaner.RefreshCookieSettings();
            using (SessionBrowserForm wf = new SessionBrowserForm())
            {
                if (wf.ShowDialog() == DialogResult.OK)
                {
                    InsertArryToList(wf.GetSession());
                }
            }
        }

        /// <summary>
        /// 右键菜单删除选中的商家后台账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditBtnClick(object sender, EventArgs e)
        {
            // Assumes a row is selected, since the opening handler hides this item otherwise.
            // MultiSelect is off, so index 0 is the only selected row. The user is then removed
            // from the config, which is saved at once.
            ListViewItem item = listViewPlugins.SelectedItems[0];
            item.Remove();
            User user = item.Tag as User;
            _Config.Users.Remove(user);
            _Config.Save();
        }

        /// <summary>
        /// 针对编辑菜单的上下文事件，加入当前是否选中的逻辑
        /// 没有选中的不显示编辑菜单。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuPluginsOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This keeps the delete item from showing when no account row is selected, which is
            // what EditBtnClick depends on.
            if (this.listViewPlugins.SelectedItems.Count > 0)
            {
                EditBtn.Visible = true;
            }
            else
            {
                EditBtn.Visible = false;
            }
        }

    }

}
