/*
 * Constructor, layout and fields of the attack-task window, and the helpers its handlers call that
 * MainForm's wrappers do not have. The window is opened for the selected accounts, Accounts being
 * their keys joined by commas. Six lists stand in a 3 x 2 grid, each with the buttons of its
 * handlers under it; the handlers that belong to no list are in the menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core;

namespace App.Data
{
    public partial class AttackTaskForm : Form
    {
        private string Accounts;
        internal ListView OfficerList1, OfficerList2, OfficerList3, FooterBox, TargetListView, attackListView;
        // The designer's component container; this layout makes no components, so it stays null.
        private IContainer components;

        public AttackTaskForm(string accounts)
        {
            InitializeGlobalState();
            Accounts = accounts;
            TableLayoutPanel grid = new TableLayoutPanel();
            grid.ColumnCount = 3;
            grid.RowCount = 2;
            for (int i = 0; i < 3; i++)
            {
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
            }
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            SetControlDock(grid, DockStyle.Fill);
            string[] officer = { "", "Officer", "Level", "State" };
            OfficerList1 = AddList(grid, "Officers 1", officer, "Add officer", new EventHandler(AddToOfficerList1), "Clear", new EventHandler(ClearOfficerList1));
            OfficerList2 = AddList(grid, "Officers 2", officer, "Add officer", new EventHandler(AddToOfficerList2), "Clear", new EventHandler(ClearOfficerList2));
            OfficerList3 = AddList(grid, "Officers 3", officer, "Add officer", new EventHandler(AddToOfficerList3), "Clear", new EventHandler(ClearOfficerList3));
            // Nothing adds rows to these two, so they have no columns.
            FooterBox = AddList(grid, "Details", new string[0], "Clear", new EventHandler(ClearFooterBox));
            TargetListView = AddList(grid, "Targets", new string[0], "Clear", new EventHandler(ClearTargetList));
            attackListView = AddList(grid, "Attack tasks", new string[] { "Officer", "Level", "Target", "Troops", "Hours", "Flag" }, "Show", new EventHandler(ShowAttackTasks), "Reset", new EventHandler(ResetAttackList));
            MenuStrip menu = new MenuStrip();
            menu.Items.Add("Pick officer", null, OpenOfficerPicker);
            menu.Items.Add("Export record", null, OpenRecordWindow);
            menu.Items.Add("Open window", null, OpenMainWindow);
            AddChildControl(GetChildControls(this), grid);
            AddChildControl(GetChildControls(this), menu);
            SetFormMainMenuStrip(this, menu);
            SetFormClientSize(this, new Size(1100, 560));
            Text = accounts;
        }

        // A group box holding the list (details view) and, under it, one button per caption and handler pair.
        private static ListView AddList(object grid, string caption, string[] columns, params object[] buttons)
        {
            GroupBox box = new GroupBox();
            ListView list = new ListView();
            FlowLayoutPanel bar = new FlowLayoutPanel();
            box.Text = caption;
            SetControlDock(box, DockStyle.Fill);
            SetControlDock(list, DockStyle.Fill);
            SetListViewMode(list, View.Details);
            SetListFullRowSelect(list, true);
            foreach (string column in columns)
            {
                SetColumnHeaderWidth(((ListView.ColumnHeaderCollection)GetListViewColumns(list)).Add(column), column == "" ? 20 : 90);
            }
            SetControlDock(bar, DockStyle.Bottom);
            SetControlAutoSize(bar, true);
            for (int i = 0; i < buttons.Length; i += 2)
            {
                Button button = new Button();
                button.Text = (string)buttons[i];
                SetControlAutoSize(button, true);
                AddControlClickHandler(button, buttons[i + 1]);
                AddChildControl(GetChildControls(bar), button);
            }
            AddChildControl(GetChildControls(box), list);
            AddChildControl(GetChildControls(box), bar);
            AddChildControl(GetChildControls(grid), box);
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object text, object separators)
        {
            return ((string)text).Split((char[])separators);
        }

        /// <summary>
        /// Shows the officer picker modally and returns the id of the officer picked; when none was
        /// picked the picker's NonePicked is set and the value means nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int PickOfficerId(object picker)
        {
            ShowFormDialog(picker);
            DisposeComponent(picker);
            return ((ProfileLoader)picker).OfficerId;
        }


        /// <summary>
        /// The officer of the context with the id, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindOfficer(object context, int id)
        {
            foreach (Pages.ItemRecord item in ((RequestContext)context).Items)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearListViewItems(object items)
        {
            ((ListView.ListViewItemCollection)items).Clear();
        }


        // The instance's base Dispose can be called only from the instance, so this is not static;
        // form is always this.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeForm(object form, bool disposing)
        {
            base.Dispose(disposing);
        }

    }
}
