using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using App.Options;
using Core;
using ItemRecord = Pages.ItemRecord;
using Xunit;

// SyncForm driven through its own start control against the stand-in game server.
public class SyncFormTests : IDisposable
{
    SyncForm form;
    string[] keys = new string[0];

    static string T(int id) => Resources.StringTable.GetString(id);

    public SyncFormTests()
    {
        TestServer.Calls();
        // The reply to the record call carries the key and value each step compares.
        TestServer.Reply(159982, @"{""#80868"":1, ""#80884"":""#80900"", ""#80994"":1, ""#81010"":""#81026"",
            ""#81350"":1, ""#81366"":""#81382"", ""#81476"":1, ""#81492"":""#81508""}");
    }

    // An account whose main entry and one batch sum to total, with one level-5 item to work on.
    void Login(string key, int userId, int total)
    {
        Config.ConfigKeys.SessionId[key] = "h1-" + key;
        Func<ItemRecord> entry = () => new ItemRecord { Attack = total - 2, Defense = 1, Agility = 1, Health = 0 };
        var context = new RequestContext { SessionKey = "h2", UserId = userId, CurrentItem = entry() };
        context.Items.Add(new ItemRecord { Id = userId * 10, Level = 5 });
        context.PendingBatches.Add(new Core.Batch { Id = 7, Item = entry() });
        App.MainForm.StoreContext(key, context);
        ServiceKeys.Connections[key] = new Progress.ConnectionInfo();
        ServiceKeys.AccountKeys.Add(key);
        keys = keys.Concat(new[] { key }).ToArray();
    }

    C Find<C>(string name) where C : Control => (C)form.Controls.Find(name, true)[0];

    void Open(string primary, string secondary)
    {
        form = new SyncForm();
        form.Show();
        Find<ComboBox>("primaryAccountCombo").SelectedItem = primary;
        Find<ComboBox>("secondaryAccountCombo").SelectedItem = secondary;
        foreach (string name in new[] { "primaryTarget", "secondaryTarget", "primaryRangeEnd", "secondaryRangeEnd" })
            Find<NumericUpDown>(name).Value = 100;
    }

    // Pumps the form's messages until the condition holds or the time runs out.
    static void Pump(Func<bool> done, int milliseconds)
    {
        for (var watch = Stopwatch.StartNew(); !done() && watch.ElapsedMilliseconds < milliseconds; System.Threading.Thread.Sleep(20))
            Application.DoEvents();
    }

    [Fact]
    public void RunSendsEachSideTheSplitAndReportsEachSum()
    {
        Login("sfP", 11, 100);
        Login("sfS", 22, 99);
        Open("sfP", "sfS");
        Button start = Find<Button>("startButton");
        start.PerformClick();
        Assert.False(start.Enabled);
        Pump(() => start.Enabled, 20000);
        Assert.True(start.Enabled);
        Assert.Equal(T(81060) + 11 + T(81074), Find<Label>("primaryStatus").Text);
        Assert.Equal(T(81562), Find<Label>("secondaryStatus").Text);
        string sent = string.Join("\n", TestServer.Calls());
        // [user id, tag, key, record id, distribution] for the main entry (key MainEntryId) and the batch (its id).
        Assert.Contains("h1-sfP h2 [11, #80862, 0, 110, 34#8079833#8080433#80810]", sent);
        Assert.Contains("h1-sfP h2 [11, #80988, 7, 110, 34#8092433#8093033#80936]", sent);
        Assert.Contains("h1-sfS h2 [22, #81344, 0, 220, 34#8122633#8123233#81238]", sent);
        Assert.Contains("h1-sfS h2 [22, #81470, 7, 220, 34#8140633#8141233#81418]", sent);
    }

    [Fact]
    public void SameAccountTwiceShowsItsMessageAndRunsNothing()
    {
        Login("sfSame", 33, 100);
        Open("sfSame", "sfSame");
        int dialogs = 0;
        var closer = new Timer { Interval = 200 };
        closer.Tick += (sender, e) =>
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                if (open != form && open.Modal) { dialogs++; open.Close(); }
        };
        closer.Start();
        Button start = Find<Button>("startButton");
        start.PerformClick();
        closer.Stop();
        Pump(() => false, 1500);
        Assert.Equal(1, dialogs);
        Assert.True(start.Enabled);
        Assert.Equal(T(80568), Find<Label>("primaryStatus").Text);
        Assert.Empty(TestServer.Calls());
    }

    public void Dispose()
    {
        form?.Dispose();
        foreach (string key in keys)
            TestServer.Forget(key);
    }
}
