/*
 * Hosts an embedded WebBrowser next to a drop-down of servers and keeps WinINet cookies in step
 * with whichever server is shown. On Load the drop-down is filled from ServiceKeys.AccountKeys and the
 * constructor's server is opened through setWebBrowser. setWebBrowser writes that server's cookie
 * table from ServiceKeys.Cookies, builds a URL from its RequestContext fields and navigates. Each
 * completed document then gets a script run in its window. Picking an entry parses the server name
 * back out of the label and repeats the same path. On close the cookies of the current _server are
 * expired and the browser is disposed.
 */
using log4net;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using net.zaltaro.common;
using Config;
using Core;
using Progress;
using Resources;

namespace WebBrowserHost
{
    public partial class BrowserForm : Form
    {
        private IContainer components = null;

        private WebBrowser webBrowser;

        private ComboBox comboBoxService;

        private ILog _log;

        /// <summary>
        /// Server whose cookies are currently set. The constructor and selectServer assign it, and
        /// clearCookies reads it to pick the table to expire.
        /// </summary>
        private string _server;

        /// <summary>
        /// Assigned only inside the cookie loop of setWebBrowser, so it stays unchanged when that
        /// loop runs zero times. A repeat request for the same server then returns early.
        /// </summary>
        private string _lastServer;

        /// <summary>
        /// Writes a cookie into the WinINet store that the WebBrowser control reads. Every caller
        /// ignores the returned bool.
        /// </summary>
        [DllImport("WININET.DLL", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "InternetSetCookie")]
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        [ComVisible(true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(BrowserForm));
            this.webBrowser = new WebBrowser();
            this.comboBoxService = new ComboBox();
            this.SuspendLayout();
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = StringTable.GetString(77902);
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new Size(766, 692);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.loadedHtml);
            this.comboBoxService.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxService.FormattingEnabled = true;
            this.comboBoxService.Location = new Point(0, 0);
            this.comboBoxService.Name = StringTable.GetString(77928);
            this.comboBoxService.Size = new Size(121, 20);
            this.comboBoxService.TabIndex = 1;
            this.comboBoxService.SelectedIndexChanged += new EventHandler(this.selectServer);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(766, 692);
            this.Controls.Add(this.comboBoxService);
            this.Controls.Add(this.webBrowser);
            this.Icon = (Icon)manager.GetObject(StringTable.GetString(77950));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString(77974);
            this.Text = StringTable.GetString(78012);
            this.FormClosed += new FormClosedEventHandler(this.closedWindow);
            this.Load += new EventHandler(this.loadHtml);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The server is only stored here; nothing navigates until Load fires loadHtml.
        /// </summary>
        public BrowserForm(string server)
        {
            Bootstrapper.EnsureStarted();
            this._log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            InitializeForm(this);
            this.InitializeComponent();
            this._server = server;
        }

        /// <summary>
        /// Entries whose lookup or cast throws are skipped silently, so the list can be shorter
        /// than ServiceKeys.AccountKeys. If the assigned Text matches an item, a DropDownList selects it
        /// and raises SelectedIndexChanged, so selectServer may navigate before the explicit call,
        /// which then returns early through the _lastServer check.
        /// </summary>
        private void loadHtml(object sender, EventArgs e)
        {
            ArrayList servers = ServiceKeys.AccountKeys;
            for (int i = 0; i < servers.Count; i++)
            {
                try
                {
                    string server = servers[i].ToString();
                    RequestContext context = (RequestContext)ServiceKeys.GetContext(server);
                    this.comboBoxService.Items.Add(server + StringTable.GetString(78024) + context.DisplayName() + StringTable.GetString(78030));
                }
                catch
                {
                }
            }
            try
            {
                RequestContext current = (RequestContext)ServiceKeys.GetContext(this._server);
                this.comboBoxService.Text = this._server + StringTable.GetString(78036) + current.DisplayName() + StringTable.GetString(78042);
                this.setWebBrowser(this._server);
            }
            catch
            {
            }
        }

        private void setWebBrowser(string server)
        {
            try
            {
                // Skips rewriting cookies and reloading when the same server is picked twice in a
                // row.
                if (this._lastServer != null && this._lastServer == server)
                {
                    return;
                }
                this.Text = server + StringTable.GetString(78048);
                // A server missing from Cookies yields null here; the resulting exception is caught at
                // the end, so nothing navigates.
                Hashtable cookies = (Hashtable)ServiceKeys.Cookies[server];
                if (!cookies.Contains(StringTable.GetString(78062)))
                {
                    // Adds a default entry to the shared table itself, so it stays for later calls
                    // and for clearCookies.
                    cookies.Add(StringTable.GetString(78088), StringTable.GetString(78114));
                }
                IEnumerator enumerator = cookies.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string name = (string)enumerator.Current;
                    string value = (string)cookies[name];
                    // Adds 1800 to DateUtil.getCurTime; clearCookies subtracts the same amount to
                    // expire the cookies. Each name/value pair is written for six URLs with this
                    // one expiry.
                    string expiresText = DateUtil.toDateTime(DateUtil.getCurTime() + 1800).ToString(StringTable.GetString(78124));
                    InternetSetCookie(StringTable.GetString(78130), name, value + StringTable.GetString(78160) + expiresText + StringTable.GetString(78184));
                    InternetSetCookie(StringTable.GetString(78190), name, value + StringTable.GetString(78238) + expiresText + StringTable.GetString(78262));
                    InternetSetCookie(StringTable.GetString(78268), name, value + StringTable.GetString(78334) + expiresText + StringTable.GetString(78358));
                    InternetSetCookie(StringTable.GetString(78364), name, value + StringTable.GetString(78418) + expiresText + StringTable.GetString(78442));
                    InternetSetCookie(StringTable.GetString(78448), name, value + StringTable.GetString(78504) + expiresText + StringTable.GetString(78528));
                    InternetSetCookie(StringTable.GetString(78534), name, value + StringTable.GetString(78580) + expiresText + StringTable.GetString(78604));
                    this._lastServer = server;
                }
                string firstValue;
                string secondValue;
                RequestContext context = (RequestContext)ServiceKeys.GetContext(server);
                // Servers listed in ConfigKeys.DefaultCode take the ezb/ezd pair, all others
                // eza/ezc.
                if (!ConfigKeys.DefaultCode.Contains(server))
                {
                    firstValue = context.eza;
                    secondValue = context.ezc;
                }
                else
                {
                    firstValue = context.ezb;
                    secondValue = context.ezd;
                }
                ConnectionInfo connection = (ConnectionInfo)ServiceKeys.Connections[server];
                string[] parts = new string[6];
                parts[0] = StringTable.GetString(78610);
                parts[1] = firstValue;
                parts[2] = StringTable.GetString(78700);
                parts[3] = secondValue;
                parts[4] = StringTable.GetString(78722);
                parts[5] = context.eze;
                string url = string.Concat(parts);
                // For DefaultCode servers the URL built above is replaced entirely, using ezf
                // instead of eze.
                if (ConfigKeys.DefaultCode.Contains(server))
                {
                    string[] defaultParts = new string[6];
                    defaultParts[0] = StringTable.GetString(78762);
                    defaultParts[1] = firstValue;
                    defaultParts[2] = StringTable.GetString(78864);
                    defaultParts[3] = secondValue;
                    defaultParts[4] = StringTable.GetString(78886);
                    defaultParts[5] = context.ezf;
                    url = string.Concat(defaultParts);
                }
                // Starting navigation here leads to DocumentCompleted, which runs loadedHtml.
                this.webBrowser.Url = new Uri(url);
            }
            catch (Exception ex)
            {
                this._log.Error(string.Concat(ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Runs for every DocumentCompleted, including frames and the pages loaded while closing.
        /// There is no try, so an exception here goes to the event caller.
        /// </summary>
        private void loadedHtml(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            mshtml.IHTMLDocument2 document = (mshtml.IHTMLDocument2)this.webBrowser.Document.DomDocument;
            mshtml.IHTMLWindow2 window = document.parentWindow;
            window.execScript(StringTable.GetString(78922), StringTable.GetString(79216));
        }

        /// <summary>
        /// Mirrors the cookie loop in setWebBrowser with a past expiry so WinINet drops them. Only
        /// the table of the current _server is expired; servers picked earlier keep their cookies
        /// until expiry. Failures are swallowed.
        /// </summary>
        private void clearCookies()
        {
            try
            {
                Hashtable cookies = (Hashtable)ServiceKeys.Cookies[this._server];
                IEnumerator enumerator = cookies.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string name = (string)enumerator.Current;
                    string value = (string)cookies[name];
                    string expiresText = DateUtil.toDateTime(DateUtil.getCurTime() - 1800).ToString(StringTable.GetString(79240));
                    InternetSetCookie(StringTable.GetString(79246), name, value + StringTable.GetString(79276) + expiresText + StringTable.GetString(79300));
                    InternetSetCookie(StringTable.GetString(79306), name, value + StringTable.GetString(79354) + expiresText + StringTable.GetString(79378));
                    InternetSetCookie(StringTable.GetString(79384), name, value + StringTable.GetString(79450) + expiresText + StringTable.GetString(79474));
                    InternetSetCookie(StringTable.GetString(79480), name, value + StringTable.GetString(79534) + expiresText + StringTable.GetString(79558));
                    InternetSetCookie(StringTable.GetString(79564), name, value + StringTable.GetString(79620) + expiresText + StringTable.GetString(79644));
                    InternetSetCookie(StringTable.GetString(79650), name, value + StringTable.GetString(79696) + expiresText + StringTable.GetString(79720));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Navigates away before the cookies are cleared and the control is disposed. Any exception
        /// silently stops the remaining steps.
        /// </summary>
        private void closedWindow(object sender, FormClosedEventArgs e)
        {
            try
            {
                this.webBrowser.Url = new Uri(StringTable.GetString(79726));
                this.webBrowser.Navigate(StringTable.GetString(79770));
                this.webBrowser.Hide();
                this.clearCookies();
                this.webBrowser.Dispose();
                this.webBrowser = null;
            }
            catch
            {
            }
        }

        private void selectServer(object sender, EventArgs e)
        {
            string text = this.comboBoxService.Text;
            // The server name is cut out of the drop-down label. With marker 79820 at index 6, it
            // keeps the first 10 characters (6 + 4); with marker 79832 at index 6 it keeps 11.
            if (text.IndexOf(StringTable.GetString(79812)) >= 0)
            {
                int index = text.IndexOf(StringTable.GetString(79820));
                if (index != -1)
                {
                    text = text.Substring(0, index + 4);
                }
                else
                {
                    index = text.IndexOf(StringTable.GetString(79832));
                    text = text.Substring(0, index + 5);
                }
            }
            else
            {
                // Labels without the first marker are cut just before the 79846 separator.
                text = text.Substring(0, text.IndexOf(StringTable.GetString(79846)));
            }
            // setWebBrowser reads only its argument, so _server can be updated afterwards. It must
            // be updated so closing expires the newly chosen server's cookies.
            this.setWebBrowser(text);
            this._server = text;
        }
    }
}
