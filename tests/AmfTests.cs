using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FluorineFx;
using FluorineFx.IO;
using Xunit;

public class AmfTests
{
    static byte[] Write(AMFMessage message)
    {
        var stream = new MemoryStream();
        new AMFSerializer(stream).WriteMessage(message);
        return stream.ToArray();
    }

    static AMFMessage Request(string header1, string target)
    {
        var message = new AMFMessage(3);
        message.AddHeader(new AMFHeader("#10", true, header1));
        message.AddHeader(new AMFHeader("#11", true, "s2"));
        message.AddBody(new AMFBody { Target = target, Response = "/1", Content = new ArrayList { 1, new ArrayList { "a", null }, true } });
        return message;
    }

    // Strings as UTF-8 bytes, ints as single bytes.
    static byte[] Bytes(params object[] parts) =>
        parts.SelectMany(p => p is string s ? Encoding.UTF8.GetBytes(s) : new[] { (byte)(int)p }).ToArray();

    [Fact]
    public void MessageRoundTrips()
    {
        var sent = Request("k1", "#1");
        sent.Bodies[0].Content = new ArrayList { 1, -5, 200, 0x0FFFFFFF, -0x10000000, 300000000, -300000000, 2.5, "abc", "", "abc", true, false, new ArrayList { "x", new object[] { 7 } }, null };
        var read = new AMFDeserializer(new MemoryStream(Write(sent))).ReadAMFMessage();
        Assert.Equal(3, read.Version);
        Assert.Equal(new[] { "#10:True:k1", "#11:True:s2" }, read.Headers.Select(h => h.Name + ":" + h.MustUnderstand + ":" + h.Content));
        Assert.Equal("#1", read.Bodies[0].Target);
        Assert.Equal("/1", read.Bodies[0].Response);
        Assert.Equal(new object[] { 1, -5, 200, 0x0FFFFFFF, -0x10000000, 300000000.0, -300000000.0, 2.5, "abc", "", "abc", true, false, new object[] { "x", new object[] { 7 } }, null },
            (object[])read.Bodies[0].Content);
    }

    [Fact]
    public void ReplyWithReferencesDecodes()
    {
        byte[] reply = Bytes(0, 3, 0, 0, 0, 1, 0, 11, "/1/onResult", 0, 4, "null", 0xFF, 0xFF, 0xFF, 0xFF, 0x11,
            0x0A, 0x0B, 0x01,                                  // anonymous dynamic object, traits #0
            0x05, "id", 0x04, 0x82, 0x2C,                      // id = 300
            0x07, "pos", 0x0A, 0x13, 0x03, "P", 0x03, "x",     // pos = object #1, traits #1: class P, sealed x
            0x05, 0x3F, 0xF8, 0, 0, 0, 0, 0, 0,                //   x = 1.5
            0x09, "list", 0x09, 0x05, 0x01,                    // list = dense array #2 of 2
            0x0A, 0x05, 0x05, 0xC0, 0x02, 0, 0, 0, 0, 0, 0,    //   object #3 by traits #1, x = -2.25
            0x0A, 0x02,                                        //   object reference #1
            0x07, "tag", 0x06, 0x02,                           // tag = string reference #1 ("pos")
            0x07, "mix", 0x09, 0x03, 0x03, "k", 0x03, 0x01,    // mix = array #4: k = true, then 1 dense item
            0x06, 0x04,                                        //   string reference #2 ("P")
            0x0B, "again", 0x09, 0x04,                         // again = array reference #2
            0x01);
        var body = new AMFDeserializer(new MemoryStream(reply)).ReadAMFMessage().Bodies.Single();
        Assert.Equal("/1/onResult", body.Target);
        var root = (ASObject)body.Content;
        Assert.Equal(300, root["id"]);
        var pos = (ASObject)root["pos"];
        Assert.Equal(1.5, pos["x"]);
        var list = (object[])root["list"];
        Assert.Equal(-2.25, ((ASObject)list[0])["x"]);
        Assert.Same(pos, list[1]);
        Assert.Equal("pos", root["tag"]);
        var mix = (ASObject)root["mix"];
        Assert.Equal(true, mix["k"]);
        Assert.Equal("P", mix["0"]);
        Assert.Same(list, root["again"]);
    }

    [Fact]
    public void GameServerAnswersFromReplyFiles()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(folder, "k1"));
        File.WriteAllText(Path.Combine(folder, "#1.json"), "{\"#2\": [1, 2.5, \"s\", {\"#3\": null}], \"#4\": 3000000000}");
        File.WriteAllText(Path.Combine(folder, "k1", "#1.json"), "{\"#2\": \"k1\"}");
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var log = new StringWriter();
        var server = GameServer.Program.Start(port, folder, log);
        try
        {
            Func<string, string, AMFBody> post = (header1, target) =>
            {
                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/gw");
                request.Method = "POST";
                request.Proxy = null;
                byte[] bytes = Write(Request(header1, target));
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
                using (var response = request.GetResponse())
                    return new AMFDeserializer(response.GetResponseStream()).ReadAMFMessage().Bodies.Single();
            };
            Assert.Equal("k1", ((ASObject)post("k1", "#1").Content)["#2"]);
            var reply = post("k2", "#1");
            Assert.Equal("/1/onResult", reply.Target);
            var content = (ASObject)reply.Content;
            Assert.Equal(3000000000.0, content["#4"]);
            var array = (object[])content["#2"];
            Assert.Equal(new object[] { 1, 2.5, "s" }, array.Take(3));
            Assert.Null(((ASObject)array[3])["#3"]);
            Assert.Empty((ASObject)post("k1", "#5").Content);
            Assert.StartsWith("/gw #1 k1 s2 [1, [a, null], True]" + Environment.NewLine, log.ToString());
        }
        finally
        {
            server.Close();
            Directory.Delete(folder, true);
        }
    }
}
