/*
 * Tests AttackTaskForm with xUnit by clicking its buttons and answering the modal windows those
 * clicks open. Each test logs one or two account keys in through Login, which fills ServiceKeys
 * with a fresh ConnectionInfo and a stored context of three officers. It then opens the form on
 * the comma-joined keys and checks both the account data and the rows of the form's lists. The
 * finally blocks close the form and remove the keys, so a later test starts with none of these
 * accounts. Expected texts are built from StringTable ids, not literal words.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Data;
using Core;
using net.zaltaro.game.logic;
using ItemRecord = Pages.ItemRecord;
using Progress;
using Resources;
using Xunit;

public class AttackTaskFormTests
{
    static string T(int id) => StringTable.GetString(id);

    // Logs the account in where the window reads it: its ConnectionInfo and a stored context with
    // three officers (IsBound set, ftq set, neither).
    static ConnectionInfo Login(string key)
    {
        var ctx = new RequestContext();
        ctx.Items.Add(new ItemRecord { Id = 11, Name = "a", Level = 3, IsBound = true });
        ctx.Items.Add(new ItemRecord { Id = 12, Name = "b", Level = 4, ftq = true });
        ctx.Items.Add(new ItemRecord { Id = 13, Name = "c", Level = 5 });
        App.MainForm.StoreContext(key, ctx);
        // The indexer assignment yields the new ConnectionInfo as the indexer's type, hence the
        // cast; tests then change this same instance, which the form reads under key.
        return (ConnectionInfo)(ServiceKeys.Connections[key] = new ConnectionInfo());
    }

    static void Logout(params string[] keys)
    {
        // Removes both entries Login adds for each key, the connection and the stored context.
        foreach (var key in keys) { ServiceKeys.Connections.Remove(key); ServiceKeys.Contexts.Remove(key); }
    }

    static AttackTaskForm Open(string keys)
    {
        var form = new AttackTaskForm(keys);
        // Shown, not run modally, so the test keeps control and closes the form itself.
        form.Show();
        return form;
    }

    // The n-th button under the list.
    static void Click(ListView list, int n) => ((Button)list.Parent.Controls[1].Controls[n]).PerformClick();

    // Answers the next modal window once it is up, then runs click, which opens it.
    static void Answer(Action<Form> answer, Action click)
    {
        // Starts as null so the lambda can refer to itself and unsubscribe.
        EventHandler idle = null;
        idle = (s, e) =>
        {
            // Checked on each idle tick while click blocks inside the modal window's own loop;
            // ticks before the window exists find nothing and return.
            var modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (modal == null) return;
            // Unsubscribed before answering, so a further modal window opened by the answer is not
            // answered by this handler too.
            Application.Idle -= idle;
            answer(modal);
        };
        Application.Idle += idle;
        click();
        // Removed again for the case where click opened no modal window and the handler never ran.
        Application.Idle -= idle;
    }

    // Picks the officer of the picker's row, or cancels when row < 0.
    static void Pick(ListView list, int row) => Answer(f =>
    {
        // Button 0 of the list opens a ProfileLoader; the cast fails if another window is modal.
        var picker = (ProfileLoader)f;
        if (row < 0) { picker.Cancel.PerformClick(); return; }
        picker.Officers.Items[row].Selected = true;
        picker.Ok.PerformClick();
    }, () => Click(list, 0));

    // The text of Mono's message box (its private field), closing it.
    static string Message(Action click)
    {
        string text = null;
        // Closing the box ends its modal loop, so click returns and the text can be returned.
        Answer(f => { text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); f.Close(); }, click);
        return text;
    }

    /// <summary>
    /// One string array per row, starting with the item's own text, which is its first subitem.
    /// </summary>
    static string[][] Rows(ListView list) =>
        list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();

    [Fact]
    public void OfficerListsAddEachPickOnceAndClear()
    {
        var info = Login("atf1");
        var form = Open("atf1");
        try
        {
            // Each list's row texts start at its own string id: name, id, then the three states.
            foreach (var (list, ids, t) in new[] { (form.OfficerList1, info.OfficerIds1, 61236), (form.OfficerList2, info.OfficerIds2, 61316), (form.OfficerList3, info.OfficerIds3, 61610) })
            {
                // Rows 0, 1 and 2 add officers 11, 12 and 13; picking row 0 again and then
                // cancelling must add nothing, which the three-id check below proves.
                foreach (var row in new[] { 0, 1, 2, 0, -1 }) Pick(list, row);
                Assert.Equal(new object[] { 11, 12, 13 }, ids.ToArray());
                // Worked for list 1 (t = 61236): officer a gives "a" + T(61236) + "11" + T(61242),
                // level "3", and state T(61248) since IsBound is set; ftq gives t + 22 and neither
                // gives t + 32.
                Assert.Equal(new[]
                {
                    new[] { "", "a" + T(t) + "11" + T(t + 6), "3", T(t + 12) },
                    new[] { "", "b" + T(t) + "12" + T(t + 6), "4", T(t + 22) },
                    new[] { "", "c" + T(t) + "13" + T(t + 6), "5", T(t + 32) },
                }, Rows(list));
                // Button 1 clears both the account's id list and the list's rows.
                Click(list, 1);
                Assert.Empty(ids);
                Assert.Empty(list.Items);
            }
            info.fpt["x"] = 1;
            form.FooterBox.Items.Add("x");
            // The footer's button 0 empties the account's fpt table as well as its rows.
            Click(form.FooterBox, 0);
            Assert.Empty(info.fpt);
            Assert.Empty(form.FooterBox.Items);
        }
        finally { form.Close(); Logout("atf1"); }
    }

    [Fact]
    public void ClearsEmptyEachSelectedAccount()
    {
        var infos = new[] { Login("atf2"), Login("atf3") };
        var form = Open("atf2,atf3");
        var lists = new[] { form.TargetListView, form.OfficerList3, form.OfficerList1, form.OfficerList2, form.FooterBox };
        try
        {
            // Every account gets data in each list so the checks below show that each clear
            // reaches all selected accounts, not only the first.
            foreach (var info in infos) { info.fmv.Add(1); info.OfficerIds3.Add(2); info.OfficerIds1.Add(3); info.OfficerIds2.Add(4); info.fpt["x"] = 5; }
            foreach (var list in lists) list.Items.Add("x");
            Click(form.TargetListView, 0);
            Click(form.OfficerList3, 1);
            Click(form.OfficerList1, 1);
            Click(form.OfficerList2, 1);
            Click(form.FooterBox, 0);
            Assert.All(infos, i => { Assert.Empty(i.fmv); Assert.Empty(i.OfficerIds3); Assert.Empty(i.OfficerIds1); Assert.Empty(i.OfficerIds2); Assert.Empty(i.fpt); });
            Assert.All(lists, l => Assert.Empty(l.Items));
        }
        finally { form.Close(); Logout("atf2", "atf3"); }
    }

    [Fact]
    public void SingleAccountHandlersOnlyShowTheirMessageForTwoAccounts()
    {
        var infos = new[] { Login("atf4"), Login("atf5") };
        var form = Open("atf4,atf5");
        try
        {
            // With two accounts, each add button shows its message instead of a picker, and the
            // checks below confirm nothing was added.
            Assert.Equal(T(61196), Message(() => Click(form.OfficerList1, 0)));
            Assert.Equal(T(61276), Message(() => Click(form.OfficerList2, 0)));
            Assert.Equal(T(61570), Message(() => Click(form.OfficerList3, 0)));
            Assert.Equal(T(61356), Message(() => ((ToolStripMenuItem)form.MainMenuStrip.Items[0]).PerformClick()));
            Assert.All(infos, i => Assert.Empty(i.OfficerIds1.Cast<object>().Concat(i.OfficerIds2.Cast<object>()).Concat(i.OfficerIds3.Cast<object>())));
            Assert.Empty(form.OfficerList1.Items.Cast<object>().Concat(form.OfficerList2.Items.Cast<object>()).Concat(form.OfficerList3.Items.Cast<object>()));
        }
        finally { form.Close(); Logout("atf4", "atf5"); }
    }

    [Fact]
    public void AttackListShowsTheAccountsTasksAndResetEmptiesIt()
    {
        var info = Login("atf6");
        // Officer 12 is "b" at level 4 in Login's context, so the first row reads its name and
        // level from there.
        info.AttackTasks.Add(new AttackTaskInfo { myfficerId = 12, toUserId = 7, toUserCityId = 8, myFootmanNum = 1, myRidermanNum = 2, myArchermanNum = 3, mySpecialmanNum = 4, startHour = 5, endHour = 6 });
        // Unset numbers show as "0", and needchangeOfficer picks T(61488) in the last column where
        // the first task shows T(61524).
        info.AttackTasks.Add(new AttackTaskInfo { myfficerId = 13, needchangeOfficer = true });
        var form = Open("atf6");
        try
        {
            // Button 0 fills the list from the account's AttackTasks in their order.
            Click(form.attackListView, 0);
            Assert.Equal(new[]
            {
                new[] { "b" + T(61396) + "12" + T(61402), "4" + T(61408), "7" + T(61414) + "8" + T(61424),
                    T(61430) + "1" + T(61438) + "2" + T(61448) + "3" + T(61458) + "4" + T(61468), "5" + T(61474) + "6" + T(61482), T(61524) },
                new[] { "c" + T(61396) + "13" + T(61402), "5" + T(61408), "0" + T(61414) + "0" + T(61424),
                    T(61430) + "0" + T(61438) + "0" + T(61448) + "0" + T(61458) + "0" + T(61468), "0" + T(61474) + "0" + T(61482), T(61488) },
            }, Rows(form.attackListView));
            // Button 1 shows message T(61552) and empties both the tasks and the list.
            Assert.Equal(T(61552), Message(() => Click(form.attackListView, 1)));
            Assert.Empty(info.AttackTasks);
            Assert.Empty(form.attackListView.Items);
        }
        finally { form.Close(); Logout("atf6"); }
    }
}
