using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using App.Remoting;
using Config;
using FluorineFx;
using FluorineFx.IO;
using Core;
using Xunit;

public class RemotingTests : IDisposable
{
    const string Key = "acct-r";

    public RemotingTests()
    {
        TestServer.Account(Key);
        TestServer.Calls();
    }

    public void Dispose()
    {
        TestServer.Forget(Key);
    }

    [Fact]
    public void CallsSendTheirArgumentsAndReturnTheReply()
    {
        TestServer.Reply(181802, "{\"#1\": 5, \"#2\": [\"a\", 2.5]}");
        ASObject reply = AmfRemotingClient.SendAmfMessage(Key, "x");
        Assert.Equal(5, reply["#1"]);
        Assert.EndsWith("#181802 sid-acct-r sk-acct-r [x]", TestServer.Calls()[0]);

        TestServer.Reply(183744, "{\"#3\": true}", "sid-" + Key);
        Assert.Equal(true, AmfRemotingClient.InvokeAmfService(Key, "y", 4)["#3"]);
        Assert.EndsWith("#183744 sid-acct-r sk-acct-r [y, 4]", TestServer.Calls()[0]);

        TestServer.Reply(159982, "{}");
        Assert.NotNull(AmfRemotingClient.SendAmfRequest(Key, 1, 2, 3, "t", null));
        Assert.EndsWith("[1, t, 2, 3, null]", TestServer.Calls()[0]);

        // The settings file holds only the server address: the second argument falls back to 2.
        TestServer.Account(Key).UserId = 42;
        Assert.NotNull(AmfRemotingClient.SendAmfPlainRequest(Key));
        Assert.EndsWith("#167402 sid-acct-r sk-acct-r [42, 2]", Assert.Single(TestServer.Calls()));
    }

    [Fact]
    public void HeaderTableFollowsDefaultCode()
    {
        ConfigKeys.PrimaryHeaders[Key] = new Hashtable { { "X-Side", "primary" } };
        ConfigKeys.SecondaryHeaders[Key] = new Hashtable { { "X-Side", "secondary" } };
        var seen = new ArrayList();
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    seen.Add(context.Request.Headers["X-Side"]);
                    var message = new AMFMessage(3);
                    message.AddBody(new AMFBody { Target = "/0/onResult", Response = "null", Content = new ASObject() });
                    new AMFSerializer(context.Response.OutputStream).WriteMessage(message);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
            }
        }) { IsBackground = true }.Start();
        string address = net.zaltaro.common.IniProperties.getValue("server", "address");
        TestServer.UseAddress("http://127.0.0.1:" + port);
        try
        {
            AmfRemotingClient.SendAmfMessage(Key, "x");
            ConfigKeys.DefaultCode.Add(Key);
            AmfRemotingClient.SendAmfMessage(Key, "x");
        }
        finally
        {
            TestServer.UseAddress(address);
            listener.Close();
            ConfigKeys.PrimaryHeaders.Remove(Key);
            ConfigKeys.SecondaryHeaders.Remove(Key);
        }
        Assert.Equal(new[] { "secondary", "primary" }, seen.ToArray());
    }

    [Fact]
    public void TokenIsKeptPerAccount()
    {
        TestServer.Reply(145600, "{\"#145728\": 1, \"#145750\": \"tok\"}", "sid-" + Key);
        ASObject reply = AmfRemotingClient.SendAmfRequest(Key, 1, 2, false);
        Assert.Equal("tok", ConfigKeys.ResponseTokens[Key]);
        Assert.Same(reply, AmfRemotingClient.lastResponse);
        Assert.EndsWith("[1, 2, acct-r]", TestServer.Calls()[0]);

        TestServer.Reply(145600, "{\"#145750\": \"other\"}", "sid-" + Key);
        AmfRemotingClient.SendAmfRequest(Key, 1, 2, false);
        Assert.Equal("tok", ConfigKeys.ResponseTokens[Key]);
    }

    [Fact]
    public void StatusRequestRetriesAndCopiesProgress()
    {
        TestServer.Reply(158806, "{\"#158916\": 7, \"#158962\": {\"#158984\": 3, \"#159004\": 10}}", "sid-" + Key);
        AmfRemotingClient.SendAmfRequest(Key, 9);
        var connection = (Progress.ConnectionInfo)ServiceKeys.Connections[Key];
        Assert.Equal(7, ((Core.RequestContext)ServiceKeys.GetContext(Key)).Status);
        Assert.Equal(new[] { 3, 10 }, new[] { connection.Current, connection.Total });
        Assert.Single(TestServer.Calls());

        TestServer.Reply(158806, "{\"#158962\": {}}", "sid-" + Key);
        AmfRemotingClient.SendAmfRequest(Key, 9);
        Assert.Equal(3, TestServer.Calls().Length);
    }

    [Fact]
    public void MatchingResultDispatchesFollowUp()
    {
        TestServer.Reply(158290, "{\"#158388\": \"#158404\"}", "sid-" + Key);
        Assert.NotNull(AmfRemotingClient.InvokeAmfCall(Key, 5, 6, null, 0));
        string[] calls = TestServer.Calls();
        Assert.EndsWith("#158290 sid-acct-r sk-acct-r [5, 6, , 1]", calls[0]);
        Assert.EndsWith("#158410 sid-acct-r sk-acct-r []", calls[1]);

        TestServer.Reply(158290, "{\"#158388\": \"no\"}", "sid-" + Key);
        AmfRemotingClient.InvokeAmfCall(Key, 5, 6, "e", 2);
        Assert.Single(TestServer.Calls());
    }

    [Fact]
    public void MessageListGivesIdsOrNull()
    {
        TestServer.Reply(171404, "{\"#171514\": [{\"#171538\": 4}, {\"#171538\": \"9\"}]}", "sid-" + Key);
        Assert.Equal(new ArrayList { 4, 9 }, AmfRemotingClient.PostAmfMessageList(Key, "q"));
        TestServer.Reply(171404, "{\"#171514\": [{\"#171538\": 4}, {}]}", "sid-" + Key);
        Assert.Null(AmfRemotingClient.PostAmfMessageList(Key, "q"));
    }

    [Fact]
    public void StateReplyRefillsStoredContext()
    {
        var stored = (Core.RequestContext)ServiceKeys.GetContext(Key);
        stored.Mappings.Add("old");
        TestServer.Reply(147146, "{\"#147252\": 1, \"#147430\": {\"#147442\": {\"#147574\": 8}, \"#147542\": \"Ann\", \"#147554\": 12, \"#147566\": 77}, \"#147470\": {\"#147612\": 1700000000999}, \"#147652\": []}", "sid-" + Key);
        Core.RequestContext context = AmfRemotingClient.ReadAmfResponse(Key, 1, 0, false);
        Assert.Same(stored, context);
        Assert.Equal(new object[] { "Ann", 12, 77, 8, 1700000000 }, new object[] { context.Name, context.Level, context.UserId, context.Power, context.ResetTime });
        Assert.Empty(context.Mappings);
        Assert.NotSame(stored, AmfRemotingClient.ReadAmfResponse(Key, 1, 1, false));

        // An entry with a bound option, and the actions' timer, slots and costs, each holding only its own keys.
        TestServer.Reply(147146, "{\"#147252\": 1, \"#147430\": {\"#147442\": {}, \"#147542\": \"Ann\", \"#147554\": 12, \"#147566\": 77}, \"#147470\": {\"#147612\": 0}, \"#147652\": [" +
            TestServer.Ids(147672, 147874, 147902, 147920, 147942) + "], \"#150050\": {\"#150074\": " + TestServer.Ids(150100, 150114, 150134, 150158, 150184, 150198, 150248, 150358, 150476, 150582, 150684, 150788) +
            ", \"#150210\": " + TestServer.Ids(150234, 150268, 150296, 150310) + ", \"#150322\": " + TestServer.Ids(150344, 150378, 150406, 150420) +
            ", \"#150432\": " + TestServer.Ids(150462, 150496, 150524, 150538) + ", \"#150550\": " + TestServer.Ids(150568, 150602, 150626, 150640) +
            ", \"#150652\": " + TestServer.Ids(150670, 150704, 150728, 150742) + ", \"#150754\": " + TestServer.Ids(150774, 150808, 150832, 150846) + "}}", "sid-" + Key);
        context = AmfRemotingClient.ReadAmfResponse(Key, 1, 0, false);
        Assert.Equal(new[] { 147920, 147672, 147942 }, context.ItemRange);
        Assert.Equal(new[] { 150462, 150568, 150670 }, new[] { ((Core.ActionSlot)context.ThirdSlot).Current, ((Core.ActionCost)context.FirstCost).Current, ((Core.ActionCost)context.SecondCost).Current });

        TestServer.Reply(147146, "{\"#147318\": 1, \"#147340\": \"#147362\"}", "sid-" + Key);
        Assert.Equal("#147378", Assert.Throws<Exception>(() => AmfRemotingClient.ReadAmfResponse(Key, 1, 0, false)).Message);
        TestServer.Reply(147146, "{}", "sid-" + Key);
        Assert.Equal("#147392", Assert.Throws<Exception>(() => AmfRemotingClient.ReadAmfResponse(Key, 1, 0, false)).Message);
    }

    [Fact]
    public void CallsGiveNullWhenServerIsDown()
    {
        string address = net.zaltaro.common.IniProperties.getValue("server", "address");
        TestServer.UseAddress("http://127.0.0.1:1");
        try
        {
            Assert.Null(AmfRemotingClient.SendAmfMessage(Key, "x"));
            Assert.Null(AmfRemotingClient.SendAmfRequest(Key, 1, 2, false));
            Assert.Null(AmfRemotingClient.PostAmfMessageList(Key, "q"));
        }
        finally
        {
            TestServer.UseAddress(address);
        }
    }
}
