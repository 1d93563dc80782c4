/*
 * MainForm's own part: the main window that joins the program's jobs. It lists the logged-in
 * accounts (key, level, name) in a Details list that the clicked column sorts, and its menu opens
 * the login windows, the sync window, the attack-task window for the selected accounts and the
 * browser for the selected account. As the login windows' ILoginListener it reads a newly
 * registered account's state from the game server and lists it, or shows why the read failed and
 * drops the account again. Some of its steps go through the wrappers of MainForm.cs and
 * MainForm.Wrappers.cs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using net.zaltaro.common.ui;

namespace App
{
    public partial class MainForm : ILoginListener
    {
        internal ListView accountList = new ListView();
        private ListColumnSorter sorter = new ListColumnSorter();
        private MenuStrip menu = new MenuStrip();

        public MainForm()
        {
            InitializeGlobalState();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ColumnHeader[] headers = { new ColumnHeader(), new ColumnHeader(), new ColumnHeader() };
            string[] captions = { "Account", "Level", "Name" };
            for (int i = 0; i < headers.Length; i++)
            {
                SetColumnHeaderText(headers[i], captions[i]);
                SetColumnHeaderWidth(headers[i], 150);
            }
            AddColumnHeaders(GetListViewColumns(accountList), headers);
            SetListViewMode(accountList, View.Details);
            SetListFullRowSelect(accountList, true);
            SetListGridLines(accountList, true);
            SetControlDock(accountList, DockStyle.Fill);
            SetSortOrder(sorter, SortOrder.Ascending);
            SetListViewSorter(accountList, sorter);
            AddColumnClickHandler(accountList, new ColumnClickEventHandler(SortByColumn));
            menu.Items.Add(new ToolStripMenuItem("Log in", null, ShowLogin));
            menu.Items.Add(new ToolStripMenuItem("Log in several", null, ShowMultiLogin));
            menu.Items.Add(new ToolStripMenuItem("Sync", null, ShowSync));
            menu.Items.Add(new ToolStripMenuItem("Attack tasks", null, ShowAttackTask));
            menu.Items.Add(new ToolStripMenuItem("Browser", null, ShowBrowser));
            // The list is added first so that the menu, added last, takes the top edge before the
            // list fills the rest.
            AddChildControl(GetChildControls(this), accountList);
            AddChildControl(GetChildControls(this), menu);
            SetFormMainMenuStrip(this, menu);
            SetFormClientSize(this, new Size(480, 300));
            SetFormStartPosition(this, FormStartPosition.CenterScreen);
            Text = "Accounts";
            ResumeLayoutOnce(this, false);
            RunLayoutOnce(this);
        }

        /// <summary>
        /// A click on the sorted column turns the order round; a click on another column sorts by
        /// it in ascending order.
        /// </summary>
        private void SortByColumn(object sender, ColumnClickEventArgs e)
        {
            int column = GetClickedColumn(e);
            if (column == GetSortColumn(sorter))
            {
                SetSortOrder(sorter, GetSortOrder(sorter) == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
            }
            else
            {
                SetSortColumn(sorter, column);
                SetSortOrder(sorter, SortOrder.Ascending);
            }
            SortListView(accountList);
        }

        private void ShowLogin(object sender, EventArgs e)
        {
            LoginForm form = new LoginForm();
            RegisterLoginListener(form, this);
            ShowOwnedForm(form, this);
        }

        private void ShowMultiLogin(object sender, EventArgs e)
        {
            MultiLoginForm form = new MultiLoginForm();
            RegisterMultiLoginListener(form, this);
            ShowOwnedForm(form, this);
        }

        private void ShowSync(object sender, EventArgs e)
        {
            ShowOwnedForm(new App.Options.SyncForm(), this);
        }

        /// <summary>
        /// The attack-task window takes the selected account keys joined by commas; without a
        /// selection nothing opens.
        /// </summary>
        private void ShowAttackTask(object sender, EventArgs e)
        {
            ArrayList keys = SelectedKeys();
            if (GetArrayListCount(keys) > 0)
            {
                ShowOwnedForm(new App.Data.AttackTaskForm(string.Join(",", (string[])keys.ToArray(typeof(string)))), this);
            }
        }

        /// <summary>
        /// The browser opens for the first selected account; without a selection nothing opens.
        /// </summary>
        private void ShowBrowser(object sender, EventArgs e)
        {
            ArrayList keys = SelectedKeys();
            if (GetArrayListCount(keys) > 0)
            {
                ShowOwnedForm(new WebBrowserHost.BrowserForm((string)GetListItemAt(keys, 0)), this);
            }
        }

        private ArrayList SelectedKeys()
        {
            ArrayList keys = new ArrayList();
            object items = GetSelectedItems(accountList);
            for (int i = 0; i < GetSelectedItemCount(items); i++)
            {
                AddToArrayList(keys, ((ListViewItem)GetSelectedItemAt(items, i)).Name);
            }
            return keys;
        }

        /// <summary>
        /// Told by a login window once the account is registered: its state is read from the game
        /// server, then it is listed with its level and name, replacing an earlier row of the same
        /// key. When the read fails, its message is shown and the key is not listed (an earlier row
        /// goes with the tables the failed read dropped).
        /// </summary>
        public void loggedIn(string key)
        {
            object error = ReadAccount(key);
            accountList.Items.RemoveByKey(key);
            if (error != null)
            {
                ShowMessageWithOwnerText(this, error);
                return;
            }
            Core.RequestContext context = (Core.RequestContext)GetStoredContext(key);
            ListViewItem item = new ListViewItem(new string[] { key, (string)ConcatObjects(context.Level), context.DisplayName() });
            item.Name = key;
            accountList.Items.Add(item);
        }

        /// <summary>
        /// Reads a registered account's state: the login reply through FillRecord into the stored
        /// context, then ReadAmfResponse refills that context. Returns null, or, when either read
        /// throws, the exception's message (the string-table text FillRecord and ReadAmfResponse
        /// throw for a reply without its marker) after dropping the account from the tables.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadAccount(object key)
        {
            try
            {
                App.Remoting.AmfRemotingClient.FillLoginReply(key);
                App.Remoting.AmfRemotingClient.ReadAmfResponse(key, 0, 0, false);
                return null;
            }
            catch (Exception ex)
            {
                LoginForm.unregister((string)key);
                return GetExceptionMessage(ex);
            }
        }
    }
}
