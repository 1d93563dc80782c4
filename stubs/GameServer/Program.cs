// Plain stand-in for the game server, not a rebuild of it: it logs each AMF call and answers it from JSON reply files.
// Usage: GameServer <port> <replies-folder>. Listens on http://127.0.0.1:<port>/ only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using FluorineFx;
using FluorineFx.IO;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1], Console.Out);
            Thread.Sleep(Timeout.Infinite);
        }

        // Starts answering on a background thread; stopping the returned listener ends it.
        public static HttpListener Start(int port, string folder, TextWriter log)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                    Answer(context, folder, log);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        // Logs "path target header1 header2 arguments" and answers one body: Response + "/onResult", the reply object.
        static void Answer(HttpListenerContext context, string folder, TextWriter log)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                AMFMessage request = new AMFDeserializer(context.Request.InputStream).ReadAMFMessage();
                AMFBody call = request.Bodies[0];
                object header1 = request.Headers[0].Content;
                log.WriteLine(string.Join(" ", context.Request.RawUrl, call.Target,
                    Text(header1), Text(request.Headers[1].Content), Text(call.Content)));
                log.Flush();
                var reply = new AMFMessage(3);
                reply.AddBody(new AMFBody { Target = call.Response + "/onResult", Response = "null", Content = ReadReply(folder, header1.ToString(), call.Target) });
                var bytes = new MemoryStream();
                new AMFSerializer(bytes).WriteMessage(reply);
                response.ContentType = "application/x-amf";
                response.ContentLength64 = bytes.Length;
                bytes.WriteTo(response.OutputStream);
            }
            catch (Exception e)
            {
                log.WriteLine("error: " + e.Message);
                log.Flush();
                response.StatusCode = 500;
            }
            response.Close();
        }

        // <folder>/<header-1 value>/<target>.json, else <folder>/<target>.json, else an empty object.
        static object ReadReply(string folder, string header1, string target)
        {
            foreach (string path in new[] { Path.Combine(folder, header1, target + ".json"), Path.Combine(folder, target + ".json") })
                if (File.Exists(path))
                    return FromJson(new JavaScriptSerializer().DeserializeObject(File.ReadAllText(path)));
            return new ASObject();
        }

        // JSON objects become ASObject, arrays object[], whole numbers int (long if too big), other numbers double.
        static object FromJson(object value)
        {
            if (value is IDictionary<string, object> dictionary)
            {
                var obj = new ASObject();
                foreach (var entry in dictionary)
                    obj[entry.Key] = FromJson(entry.Value);
                return obj;
            }
            if (value is IList list)
                return list.Cast<object>().Select(FromJson).ToArray();
            return value is decimal number ? (object)(double)number : value;
        }

        static string Text(object value)
        {
            if (value is IList list)
                return "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]";
            return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
