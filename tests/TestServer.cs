using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The tests share static account tables and one settings file, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One stand-in game server for all tests, on a free loopback port, with the settings file pointing at it.
static class TestServer
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "replies-" + Guid.NewGuid().ToString("N"));
    static readonly StringWriter log = new StringWriter();
    static readonly HttpListener listener;

    static TestServer()
    {
        Directory.CreateDirectory(Folder);
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        listener = GameServer.Program.Start(port, Folder, TextWriter.Synchronized(log));
        UseAddress("http://127.0.0.1:" + port);
    }

    public static void UseAddress(string address)
    {
        net.zaltaro.common.IniProperties.FileName = Path.Combine(Folder, "settings.ini");
        File.WriteAllText(net.zaltaro.common.IniProperties.FileName, "[server]\naddress=" + address + "\n");
    }

    // Writes the reply for a target id; an account's own folder when account is given.
    public static void Reply(int target, string json, string account = null)
    {
        string dir = account == null ? Folder : Path.Combine(Folder, account);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "#" + target + ".json"), json);
    }

    // A JSON object whose keys are the given ids as hidden-string tokens, each holding its own id.
    public static string Ids(params int[] ids) => "{" + string.Join(",", ids.Select(id => "\"#" + id + "\":" + id)) + "}";

    // The log lines written since the last call.
    public static string[] Calls()
    {
        lock (log)
        {
            string[] lines = log.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
            log.GetStringBuilder().Clear();
            return lines;
        }
    }

    // Logs an account in as the remoting code reads it: header values, stored context and connection.
    public static Core.RequestContext Account(string key)
    {
        var context = new Core.RequestContext { SessionKey = "sk-" + key };
        Config.ConfigKeys.SessionId[key] = "sid-" + key;
        App.MainForm.StoreContext(key, context);
        Core.ServiceKeys.Connections[key] = new Progress.ConnectionInfo();
        return context;
    }

    public static void Forget(string key)
    {
        Config.ConfigKeys.SessionId.Remove(key);
        Config.ConfigKeys.DefaultCode.Remove(key);
        Config.ConfigKeys.ResponseTokens.Remove(key);
        Core.ServiceKeys.Contexts.Remove(key);
        Core.ServiceKeys.Replies.Remove(key);
        Core.ServiceKeys.Connections.Remove(key);
        Core.ServiceKeys.AccountKeys.Remove(key);
        Core.ServiceKeys.Cookies.Remove(key);
        Calls();
    }
}
