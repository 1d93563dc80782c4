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
        private void RefreshTaskList(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(ProfileNames, csv);
                if (aik.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61196));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, ProfileNames);
                ProfileLoader i = new ProfileLoader((string)ProfileNames, false);
                int key = GetTrackerValue(i);
                if (i.bsm)
                {
                    return;
                }
                if (ArrayListContains(fe.fpw, key))
                {
                    return;
                }

                RequestContext ai = (RequestContext)GetStoredContext(ProfileNames);
                Pages.ItemRecord j = (Pages.ItemRecord)GetItemViaProvider(ai, key);
                ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(IndexList), "");
                AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61236), j.Id, StringTable.GetString(61242) }));
                AddSubItem(GetListViewSubItems(lv), ConcatObjects(j.Level));
                if (j.ftp)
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
                AddToArrayList(fe.fpw, key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshOfficerList(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(ProfileNames, csv);
                if (aik.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61276));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, ProfileNames);
                ProfileLoader i = new ProfileLoader((string)ProfileNames, false);
                int key = GetTrackerValue(i);
                if (i.bsm)
                {
                    return;
                }
                if (ArrayListContains(fe.fpy, key))
                {
                    return;
                }

                RequestContext ai = (RequestContext)GetStoredContext(ProfileNames);
                Pages.ItemRecord j = (Pages.ItemRecord)GetItemViaProvider(ai, key);
                ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(ExtraList), "");
                AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61316), j.Id, StringTable.GetString(61322) }));
                AddSubItem(GetListViewSubItems(lv), ConcatObjects(j.Level));
                if (j.ftp)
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
                AddToArrayList(fe.fpy, key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateDetailView(object a, EventArgs b)
        {
            foreach (string key in (string[])SplitString(ProfileNames, new char[] { ',' }))
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, key);
                ClearTable(fe.fpt);
            }
            ClearListViewItems(GetListViewItems(FooterBox));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearSummaryView(object a, EventArgs b)
        {
            foreach (string key in (string[])SplitString(ProfileNames, new char[] { ',' }))
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, key);
                ClearList(fe.fpw);
            }
            ClearListViewItems(GetListViewItems(IndexList));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearReportView(object a, EventArgs b)
        {
            foreach (string key in (string[])SplitString(ProfileNames, new char[] { ',' }))
            {
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, key);
                ClearList(fe.fpy);
            }
            ClearListViewItems(GetListViewItems(ExtraList));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTaskDetails(object a, EventArgs b)
        {
            try
            {
                char[] c_point = new char[] { ',' };
                string[] locations = (string[])SplitString(ProfileNames, c_point);
                if (locations.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61356));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, ProfileNames);
                ProfileLoader im = new ProfileLoader((string)ProfileNames, false);
                GetTrackerValue(im);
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
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, ProfileNames);
                RequestContext i = (RequestContext)GetStoredContext(ProfileNames);
                ArrayList al = (ArrayList)fe.fkh;
                ClearListViewItems(GetListViewItems(attackListView));
                for (int aat = 0; aat < GetArrayListCount(al); aat++)
                {
                    net.zaltaro.game.logic.AttackTaskInfo ai = (net.zaltaro.game.logic.AttackTaskInfo)GetListItemAt(al, aat);
                    Pages.ItemRecord j = (Pages.ItemRecord)GetItemViaProvider(i, ai.myfficerId);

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
                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, ProfileNames);
                GetStoredContext(ProfileNames);
                ClearList(fe.fkh);
                ClearListViewItems(GetListViewItems(attackListView));
                ShowMessage(StringTable.GetString(61552));
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportRecord(object a, EventArgs b)
        {
            try
            {
                RecordWindow form = new RecordWindow((string)ProfileNames);
                SetFormTopMost(form, true);
                ShowControl(form);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshAttackInfo(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(ProfileNames, csv);
                if (aik.Length > 1)
                {
                    ShowMessage(StringTable.GetString(61570));
                    return;
                }

                ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, ProfileNames);
                ProfileLoader i = new ProfileLoader((string)ProfileNames, false);
                int key = GetTrackerValue(i);
                if (i.bsm)
                {
                    return;
                }
                if (ArrayListContains(fe.fqf, key))
                {
                    return;
                }

                RequestContext ai = (RequestContext)GetStoredContext(ProfileNames);
                Pages.ItemRecord j = (Pages.ItemRecord)GetItemViaProvider(ai, key);
                ListViewItem lv = (ListViewItem)AddListViewItem(GetListViewItems(GridList), "");
                AddSubItem(GetListViewSubItems(lv), ConcatObjectArray(new object[] { j.Name, StringTable.GetString(61610), j.Id, StringTable.GetString(61616) }));
                AddSubItem(GetListViewSubItems(lv), ConcatObjects(j.Level));
                if (j.ftp)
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
                AddToArrayList(fe.fqf, key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParseTaskItems(object a, EventArgs b)
        {
            try
            {
                char[] lin_douhao = new char[] { ',' };
                string[] csi = (string[])SplitString(ProfileNames, lin_douhao);
                for (int bpl = 0; bpl < csi.Length; bpl++)
                {
                    ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, csi[bpl]);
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
        private void LoadTroopItems(object a, EventArgs b)
        {
            try
            {
                char[] csv = new char[] { ',' };
                string[] aik = (string[])SplitString(ProfileNames, csv);
                for (int aat = 0; aat < aik.Length; aat++)
                {
                    ConnectionInfo fe = (ConnectionInfo)GetHashtableValue(ServiceKeys.Connections, aik[aat]);
                    if (fe == null)
                    {
                        ShowMessage(StringTable.GetString(61666));
                        return;
                    }
                    ClearList(fe.fqf);
                    ClearListViewItems(GetListViewItems(GridList));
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
                if (cachedHandle != null)
                {
                    DisposeComponent(cachedHandle);
                }
            }
            DisposeForm(this, disposing);
        }
    }
}
