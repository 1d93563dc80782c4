using System;
using System.Linq;
using System.Windows.Forms;
using App;
using net.zaltaro.common.ui;
using Core;
using Xunit;

// The login path against an in-process stand-in game server: LoginForm registers the account,
// MainForm reads it through FillRecord and ReadAmfResponse and lists it, or gives the message.
public class LoginTests : IDisposable
{
    public void Dispose()
    {
        LoginForm.unregister("login-test-1");
        LoginForm.unregister("login-test-2");
    }

    // The reply of a call target for the account whose first session value is sessionId.
    static void Reply(string sessionId, int target, string json) => TestServer.Reply(target, json.Replace('\'', '"'), sessionId);

    class Listener : ILoginListener
    {
        public object Error = "not told";
        public void loggedIn(string key) => Error = MainForm.ReadAccount(key);
    }

    [Fact]
    public void LoggedInAccountIsListedWithLevelAndName()
    {
        // The login call's reply (FillRecord) has ServerId 7 and level 12; ReadAmfResponse's has level 13.
        Reply("sid-1", 145600, "{'#135858':1,'#135934':{'#135946':{'#137872':1,'#137884':1,'#137898':1},'#137822':1,'#137840':'player-t','#137852':12,'#137864':5}," +
            "'#135974':{'#137910':0},'#135994':7,'#136062':'s','#137950':[],'#141434':0," +
            // The timer, its three slots and three costs, each holding only its own keys.
            "'#140626':{'#140650':" + TestServer.Ids(140676, 140690, 140710, 140734, 140760, 140774, 140824, 140934, 141052, 141158, 141260, 141364) +
            ",'#140786':" + TestServer.Ids(140810, 140844, 140872, 140886) + ",'#140898':" + TestServer.Ids(140920, 140954, 140982, 140996) +
            ",'#141008':" + TestServer.Ids(141038, 141072, 141100, 141114) + ",'#141126':" + TestServer.Ids(141144, 141178, 141202, 141216) +
            ",'#141228':" + TestServer.Ids(141246, 141280, 141304, 141318) + ",'#141330':" + TestServer.Ids(141350, 141384, 141408, 141422) + "}}");
        Reply("sid-1", 147146, "{'#147252':1,'#147430':{'#147442':{},'#147542':'player-t','#147554':13,'#147566':5},'#147470':{'#147612':0},'#147652':[]}");
        using (var form = new MainForm())
        {
            LoginForm.login(form, "login-test-1", "sid-1", "key-1");
            ListViewItem item = form.accountList.Items["login-test-1"];
            Assert.Equal(new[] { "login-test-1", "13", "player-t" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        }
        var context = (Core.RequestContext)ServiceKeys.GetContext("login-test-1");
        Assert.Equal(7, context.ServerId);
        Assert.Equal(new[] { 141038, 141144, 141246 }, new[] { ((Core.ActionSlot)context.ThirdSlot).Current, ((Core.ActionCost)context.FirstCost).Current, ((Core.ActionCost)context.SecondCost).Current });
        Assert.Equal("key-1", context.SessionKey);
        Assert.Contains("login-test-1", ServiceKeys.AccountKeys.Cast<object>());
        Assert.IsType<Progress.ConnectionInfo>(ServiceKeys.Connections["login-test-1"]);
    }

    [Fact]
    public void SeveralLoginsTakeMissingSessionValuesAsEmptyAndGoOn()
    {
        TestServer.Calls();
        var listener = new Listener();
        var form = new MultiLoginForm();
        form.registerListener(listener);
        form.Show();
        form.Controls.OfType<TextBox>().Single().Lines = new[] { "login-test-3", "login-test-4 sid-4" };
        form.Controls.OfType<Button>().Single().PerformClick();
        Assert.Equal(Resources.StringTable.GetString(135870), listener.Error);
        Assert.Collection(TestServer.Calls(), c => Assert.EndsWith("#145600   [0, 0, login-test-3]", c), c => Assert.EndsWith("#145600 sid-4  [0, 0, login-test-4]", c));
        Assert.DoesNotContain("login-test-3", ServiceKeys.AccountKeys.Cast<object>());
    }

    [Fact]
    public void LoginReplyWithoutMarkerGivesMessageAndStoresNothing()
    {
        Reply("sid-2", 145600, "{'#135934':{'#137840':'player-t','#137852':12}}");
        var listener = new Listener();
        LoginForm.login(listener, "login-test-2", "sid-2", "key-2");
        Assert.Equal(Resources.StringTable.GetString(135870), listener.Error);
        Assert.DoesNotContain("login-test-2", ServiceKeys.AccountKeys.Cast<object>());
        Assert.False(Config.ConfigKeys.SessionId.ContainsKey("login-test-2") || ServiceKeys.Contexts.ContainsKey("login-test-2")
            || ServiceKeys.Connections.ContainsKey("login-test-2") || ServiceKeys.Cookies.ContainsKey("login-test-2") || ServiceKeys.Replies.ContainsKey("login-test-2"));
    }
}
