using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Core;
using Resources;
using Xunit;

public class BrowserFormTests
{
    // Two logged-in accounts as login leaves them; the form is opened for the first and its own
    // Load (loadHtml, setWebBrowser) fills the drop-down and the title. Needs a display (xvfb-run).
    [Fact]
    public void OpeningListsLoggedInServersAndTitlesTheServer()
    {
        string[] keys = { "bf-one", "bf-two" };
        foreach (string key in keys)
        {
            ServiceKeys.AccountKeys.Add(key);
            App.MainForm.StoreContext(key, new RequestContext { Name = "name-" + key });
            ServiceKeys.Cookies[key] = new Hashtable();
            ServiceKeys.Connections[key] = new Progress.ConnectionInfo();
        }
        try
        {
            var form = new WebBrowserHost.BrowserForm(keys[0]);
            form.Show();
            var items = form.Controls.OfType<ComboBox>().Single().Items.Cast<string>().ToList();
            foreach (string key in keys)
                Assert.Contains(key + StringTable.GetString(78024) + "name-" + key + StringTable.GetString(78030), items);
            Assert.Equal(keys[0] + StringTable.GetString(78048), form.Text);
            form.Close();
            Assert.True(form.IsDisposed);
        }
        finally
        {
            foreach (string key in keys)
            {
                ServiceKeys.AccountKeys.Remove(key);
                ServiceKeys.Cookies.Remove(key);
                ServiceKeys.Connections.Remove(key);
                ServiceKeys.Contexts.Remove(key);
            }
        }
    }
}
