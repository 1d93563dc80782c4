using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Windows.Forms;
using Core;
using Progress;
using Resources;

namespace App.Data
{
    public partial class AttackTaskForm : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToOfficerList1(object sender, EventArgs e)
        {
            try
            {
                string[] keys = (string[])SplitString(Accounts, new char[] { ',' });
                if (keys.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61196));
                    return;
                }

                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, Accounts);
                ProfileLoader picker = new ProfileLoader(Accounts, false);
                int officerId = PickOfficerId(picker);
                if (picker.NonePicked)
                {
                    return;
                }
                if (ArrayListContains(info.OfficerIds1, officerId))
                {
                    return;
                }

                RequestContext context = (RequestContext)GetStoredContext(Accounts);
                Pages.ItemRecord officer = (Pages.ItemRecord)FindOfficer(context, officerId);
                ListViewItem row = (ListViewItem)AddListViewItem(GetListViewItems(OfficerList1), "");
                AddSubItem(GetListViewSubItems(row), ConcatObjectArray(new object[] { officer.Name, StringTable.GetString(61236), officer.Id, StringTable.GetString(61242) }));
                AddSubItem(GetListViewSubItems(row), ConcatObjects(officer.Level));
                if (officer.IsBound)
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61248));
                }
                else if (officer.ftq)
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61258));
                }
                else
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61268));
                }
                AddToArrayList(info.OfficerIds1, officerId);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToOfficerList2(object sender, EventArgs e)
        {
            try
            {
                string[] keys = (string[])SplitString(Accounts, new char[] { ',' });
                if (keys.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61276));
                    return;
                }

                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, Accounts);
                ProfileLoader picker = new ProfileLoader(Accounts, false);
                int officerId = PickOfficerId(picker);
                if (picker.NonePicked)
                {
                    return;
                }
                if (ArrayListContains(info.OfficerIds2, officerId))
                {
                    return;
                }

                RequestContext context = (RequestContext)GetStoredContext(Accounts);
                Pages.ItemRecord officer = (Pages.ItemRecord)FindOfficer(context, officerId);
                ListViewItem row = (ListViewItem)AddListViewItem(GetListViewItems(OfficerList2), "");
                AddSubItem(GetListViewSubItems(row), ConcatObjectArray(new object[] { officer.Name, StringTable.GetString(61316), officer.Id, StringTable.GetString(61322) }));
                AddSubItem(GetListViewSubItems(row), ConcatObjects(officer.Level));
                if (officer.IsBound)
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61328));
                }
                else if (officer.ftq)
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61338));
                }
                else
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61348));
                }
                AddToArrayList(info.OfficerIds2, officerId);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearFooterBox(object sender, EventArgs e)
        {
            foreach (string key in (string[])SplitString(Accounts, new char[] { ',' }))
            {
                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, key);
                ClearTable(info.fpt);
            }
            ClearListViewItems(GetListViewItems(FooterBox));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearOfficerList1(object sender, EventArgs e)
        {
            foreach (string key in (string[])SplitString(Accounts, new char[] { ',' }))
            {
                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, key);
                ClearList(info.OfficerIds1);
            }
            ClearListViewItems(GetListViewItems(OfficerList1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearOfficerList2(object sender, EventArgs e)
        {
            foreach (string key in (string[])SplitString(Accounts, new char[] { ',' }))
            {
                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, key);
                ClearList(info.OfficerIds2);
            }
            ClearListViewItems(GetListViewItems(OfficerList2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenOfficerPicker(object sender, EventArgs e)
        {
            try
            {
                string[] keys = (string[])SplitString(Accounts, new char[] { ',' });
                if (keys.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61356));
                    return;
                }

                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, Accounts);
                ProfileLoader picker = new ProfileLoader(Accounts, false);
                PickOfficerId(picker);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAttackTasks(object sender, EventArgs e)
        {
            try
            {
                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, Accounts);
                RequestContext context = (RequestContext)GetStoredContext(Accounts);
                ArrayList tasks = info.AttackTasks;
                ClearListViewItems(GetListViewItems(attackListView));
                for (int i = 0; i < GetArrayListCount(tasks); i++)
                {
                    net.zaltaro.game.logic.AttackTaskInfo task = (net.zaltaro.game.logic.AttackTaskInfo)GetListItemAt(tasks, i);
                    Pages.ItemRecord officer = (Pages.ItemRecord)FindOfficer(context, task.myfficerId);

                    ListViewItem row = (ListViewItem)AddListViewItem(GetListViewItems(attackListView), ConcatObjectArray(new object[] { officer.Name, StringTable.GetString(61396), officer.Id, StringTable.GetString(61402) }));
                    AddSubItem(GetListViewSubItems(row), ConcatPair(officer.Level, StringTable.GetString(61408)));
                    AddSubItem(GetListViewSubItems(row), ConcatObjectArray(new object[] { task.toUserId, StringTable.GetString(61414), task.toUserCityId, StringTable.GetString(61424) }));
                    AddSubItem(GetListViewSubItems(row), ConcatObjectArray(new object[] { StringTable.GetString(61430), task.myFootmanNum, StringTable.GetString(61438), task.myRidermanNum, StringTable.GetString(61448), task.myArchermanNum, StringTable.GetString(61458), task.mySpecialmanNum, StringTable.GetString(61468) }));
                    AddSubItem(GetListViewSubItems(row), ConcatObjectArray(new object[] { task.startHour, StringTable.GetString(61474), task.endHour, StringTable.GetString(61482) }));
                    if (task.needchangeOfficer)
                    {
                        AddSubItem(GetListViewSubItems(row), StringTable.GetString(61488));
                    }
                    else if (task.needWithdraw)
                    {
                        AddSubItem(GetListViewSubItems(row), StringTable.GetString(61524));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetAttackList(object sender, EventArgs e)
        {
            try
            {
                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, Accounts);
                GetStoredContext(Accounts);
                ClearList(info.AttackTasks);
                ClearListViewItems(GetListViewItems(attackListView));
                ShowMessage(StringTable.GetString(61552));
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenRecordWindow(object sender, EventArgs e)
        {
            try
            {
                RecordWindow form = new RecordWindow(Accounts);
                SetFormTopMost(form, true);
                ShowControl(form);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToOfficerList3(object sender, EventArgs e)
        {
            try
            {
                string[] keys = (string[])SplitString(Accounts, new char[] { ',' });
                if (keys.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61570));
                    return;
                }

                ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, Accounts);
                ProfileLoader picker = new ProfileLoader(Accounts, false);
                int officerId = PickOfficerId(picker);
                if (picker.NonePicked)
                {
                    return;
                }
                if (ArrayListContains(info.OfficerIds3, officerId))
                {
                    return;
                }

                RequestContext context = (RequestContext)GetStoredContext(Accounts);
                Pages.ItemRecord officer = (Pages.ItemRecord)FindOfficer(context, officerId);
                ListViewItem row = (ListViewItem)AddListViewItem(GetListViewItems(OfficerList3), "");
                AddSubItem(GetListViewSubItems(row), ConcatObjectArray(new object[] { officer.Name, StringTable.GetString(61610), officer.Id, StringTable.GetString(61616) }));
                AddSubItem(GetListViewSubItems(row), ConcatObjects(officer.Level));
                if (officer.IsBound)
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61622));
                }
                else if (officer.ftq)
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61632));
                }
                else
                {
                    AddSubItem(GetListViewSubItems(row), StringTable.GetString(61642));
                }
                AddToArrayList(info.OfficerIds3, officerId);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearTargetList(object sender, EventArgs e)
        {
            try
            {
                string[] keys = (string[])SplitString(Accounts, new char[] { ',' });
                for (int i = 0; i < keys.Length; i++)
                {
                    ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, keys[i]);
                    if (info == null)
                    {
                        ShowMessage(StringTable.GetString(61650));
                        return;
                    }
                    ClearList(info.fmv);
                    ClearListViewItems(GetListViewItems(TargetListView));
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearOfficerList3(object sender, EventArgs e)
        {
            try
            {
                string[] keys = (string[])SplitString(Accounts, new char[] { ',' });
                for (int i = 0; i < keys.Length; i++)
                {
                    ConnectionInfo info = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, keys[i]);
                    if (info == null)
                    {
                        ShowMessage(StringTable.GetString(61666));
                        return;
                    }
                    ClearList(info.OfficerIds3);
                    ClearListViewItems(GetListViewItems(OfficerList3));
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenMainWindow(object sender, EventArgs e)
        {
            ShowFormDialog(new MainWindowDialog());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    DisposeComponent(components);
                }
            }
            DisposeForm(this, disposing);
        }
    }
}
