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
        private void AddToOfficerList1(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(Accounts, csv);
                if (aik.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61196));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, Accounts);
                ProfileLoader i = new ProfileLoader((string)Accounts, false);
                int key = PickOfficerId(i);
                if (i.NonePicked)
                {
                    return;
                }
                if (ArrayListContains(fe.OfficerIds1, key))
                {
                    return;
                }

                RequestContext ai = (RequestContext)GetStoredContext(Accounts);
                Pages.ItemRecord j = (Pages.ItemRecord)FindOfficer(ai, key);
                ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(OfficerList1), "");
                AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61236), j.Id, StringTable.GetString(61242) }));
                AddSubItem(GetListViewSubItems(lv), ConcatObjects(j.Level));
                if (j.IsBound)
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61248));
                }
                else if (j.ftq)
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61258));
                }
                else
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61268));
                }
                AddToArrayList(fe.OfficerIds1, key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToOfficerList2(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(Accounts, csv);
                if (aik.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61276));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, Accounts);
                ProfileLoader i = new ProfileLoader((string)Accounts, false);
                int key = PickOfficerId(i);
                if (i.NonePicked)
                {
                    return;
                }
                if (ArrayListContains(fe.OfficerIds2, key))
                {
                    return;
                }

                RequestContext ai = (RequestContext)GetStoredContext(Accounts);
                Pages.ItemRecord j = (Pages.ItemRecord)FindOfficer(ai, key);
                ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(OfficerList2), "");
                AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61316), j.Id, StringTable.GetString(61322) }));
                AddSubItem(GetListViewSubItems(lv), ConcatObjects(j.Level));
                if (j.IsBound)
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61328));
                }
                else if (j.ftq)
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61338));
                }
                else
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61348));
                }
                AddToArrayList(fe.OfficerIds2, key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearFooterBox(object a, EventArgs b)
        {
            foreach (string key in (string[])SplitString(Accounts, new char[] { ',' }))
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, key);
                ClearTable(fe.fpt);
            }
            ClearListViewItems(GetListViewItems(FooterBox));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearOfficerList1(object a, EventArgs b)
        {
            foreach (string key in (string[])SplitString(Accounts, new char[] { ',' }))
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, key);
                ClearList(fe.OfficerIds1);
            }
            ClearListViewItems(GetListViewItems(OfficerList1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearOfficerList2(object a, EventArgs b)
        {
            foreach (string key in (string[])SplitString(Accounts, new char[] { ',' }))
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, key);
                ClearList(fe.OfficerIds2);
            }
            ClearListViewItems(GetListViewItems(OfficerList2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenOfficerPicker(object a, EventArgs b)
        {
            try
            {
                char[] c_point = new char[] { ',' };
                string[] locations = (string[])SplitString(Accounts, c_point);
                if (locations.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61356));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, Accounts);
                ProfileLoader im = new ProfileLoader((string)Accounts, false);
                PickOfficerId(im);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAttackTasks(object a, EventArgs b)
        {
            try
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, Accounts);
                RequestContext i = (RequestContext)GetStoredContext(Accounts);
                ArrayList al = (ArrayList)fe.AttackTasks;
                ClearListViewItems(GetListViewItems(attackListView));
                for (int aat = 0; aat < GetArrayListCount(al); aat++)
                {
                    net.zaltaro.game.logic.AttackTaskInfo ai = (net.zaltaro.game.logic.AttackTaskInfo)GetListItemAt(al, aat);
                    Pages.ItemRecord j = (Pages.ItemRecord)FindOfficer(i, ai.myfficerId);

                    ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(attackListView), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61396), j.Id, StringTable.GetString(61402) }));
                    AddSubItem(GetListViewSubItems(lv), ConcatPair(j.Level, StringTable.GetString(61408)));
                    AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { ai.toUserId, StringTable.GetString(61414), ai.toUserCityId, StringTable.GetString(61424) }));
                    AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { StringTable.GetString(61430), ai.myFootmanNum, StringTable.GetString(61438), ai.myRidermanNum, StringTable.GetString(61448), ai.myArchermanNum, StringTable.GetString(61458), ai.mySpecialmanNum, StringTable.GetString(61468) }));
                    AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { ai.startHour, StringTable.GetString(61474), ai.endHour, StringTable.GetString(61482) }));
                    if (ai.needchangeOfficer)
                    {
                        AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61488));
                    }
                    else if (ai.needWithdraw)
                    {
                        AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61524));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetAttackList(object a, EventArgs b)
        {
            try
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, Accounts);
                GetStoredContext(Accounts);
                ClearList(fe.AttackTasks);
                ClearListViewItems(GetListViewItems(attackListView));
                ShowMessage(StringTable.GetString(61552));
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenRecordWindow(object a, EventArgs b)
        {
            try
            {
                RecordWindow form = new RecordWindow((string)Accounts);
                SetFormTopMost(form, true);
                ShowControl(form);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToOfficerList3(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(Accounts, csv);
                if (aik.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61570));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, Accounts);
                ProfileLoader i = new ProfileLoader((string)Accounts, false);
                int key = PickOfficerId(i);
                if (i.NonePicked)
                {
                    return;
                }
                if (ArrayListContains(fe.OfficerIds3, key))
                {
                    return;
                }

                RequestContext ai = (RequestContext)GetStoredContext(Accounts);
                Pages.ItemRecord j = (Pages.ItemRecord)FindOfficer(ai, key);
                ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(OfficerList3), "");
                AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61610), j.Id, StringTable.GetString(61616) }));
                AddSubItem(GetListViewSubItems(lv), ConcatObjects(j.Level));
                if (j.IsBound)
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61622));
                }
                else if (j.ftq)
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61632));
                }
                else
                {
                    AddSubItem(GetListViewSubItems(lv), StringTable.GetString(61642));
                }
                AddToArrayList(fe.OfficerIds3, key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearTargetList(object a, EventArgs b)
        {
            try
            {
                char[] lin_douhao = new char[] { ',' };
                string[] csi = (string[])SplitString(Accounts, lin_douhao);
                for (int bpl = 0; bpl < csi.Length; bpl++)
                {
                    ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, csi[bpl]);
                    if (fe == null)
                    {
                        ShowMessage(StringTable.GetString(61650));
                        return;
                    }
                    ClearList(fe.fmv);
                    ClearListViewItems(GetListViewItems(TargetListView));
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearOfficerList3(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(Accounts, csv);
                for (int aat = 0; aat < aik.Length; aat++)
                {
                    ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.LocatorKey, aik[aat]);
                    if (fe == null)
                    {
                        ShowMessage(StringTable.GetString(61666));
                        return;
                    }
                    ClearList(fe.OfficerIds3);
                    ClearListViewItems(GetListViewItems(OfficerList3));
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenMainWindow(object a, EventArgs b)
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
