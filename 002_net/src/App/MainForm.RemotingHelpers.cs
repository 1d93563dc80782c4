/*
 * Wrappers that the remoting client and the windows call unqualified, in the style of the other
 * parts: object parameters cast at the call. Besides parsing, table and stream calls they store an
 * account's context and last reply, and post a remoting request to the game server.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using net.zaltaro.common;

namespace App
{
    public partial class MainForm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatPair(object first, object second)
        {
            return string.Concat(first, second);
        }
        /// <summary>
        /// Unlike ConcatThreeStrings, the parts may be any objects, so a boxed number is written as
        /// its text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third)
        {
            return string.Concat(first, second, third);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object text)
        {
            return ((string)text).ToLower();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long ParseLong(object text)
        {
            return long.Parse((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ParseDouble(object text)
        {
            return double.Parse((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ParseFloat(object text)
        {
            return float.Parse((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatSystemValue(int value)
        {
            return value.ToString();
        }
        /// <summary>
        /// The account key as text, the value a request sends to name its account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadSystemValue(object key)
        {
            return Convert.ToString(key);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearList(object list)
        {
            ((ArrayList)list).Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearTable(object table)
        {
            ((Hashtable)table).Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TableContainsKey(object table, object key)
        {
            return ((Hashtable)table).ContainsKey(key);
        }
        /// <summary>
        /// Hashtable.Add throws ArgumentException for a key that is already there, which is why
        /// callers remove the key first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TableAddEntry(object table, object key, object value)
        {
            ((Hashtable)table).Add(key, value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FlushWriter(object writer)
        {
            ((BinaryWriter)writer).Flush();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object writer)
        {
            ((BinaryWriter)writer).Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream)
        {
            ((Stream)stream).Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToByteArray(object stream)
        {
            return ((MemoryStream)stream).ToArray();
        }
        /// <summary>
        /// Stores the context as the account's own (index 0), replacing the one stored before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StoreContext(object key, object context)
        {
            ArrayList list = (ArrayList)GetHashtableValue(Core.ServiceKeys.Contexts, key);
            if (list == null)
            {
                Core.ServiceKeys.Contexts[key] = list = new ArrayList();
            }
            if (list.Count == 0)
            {
                list.Add(context);
            }
            list[0] = context;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemName(object context, object name)
        {
            ((Core.RequestContext)context).Name = (string)name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemCount(object context, int id)
        {
            ((Core.RequestContext)context).ItemCount = id;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemIndex(object context, int id)
        {
            ((Core.RequestContext)context).ItemIndex = id;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemRange(object context, int count, int fieldId, int column)
        {
            ((Core.RequestContext)context).ItemRange = new int[] { count, fieldId, column };
        }
        /// <summary>
        /// Keeps the reply as the account's last one, in ServiceKeys.Replies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyItem(object key, object reply)
        {
            Core.ServiceKeys.Replies[key] = reply;
        }
        /// <summary>
        /// Posts the body to the game server address of the settings file, with the remoting
        /// address as its path and each entry of the header table as an HTTP header, and returns
        /// the reply bytes in b. A failed connection or an HTTP error status throws WebException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PostAmfRequest(object url, object body, bool allowRedirect, bool keepAlive, int timeout, object cookies, object headers)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(IniProperties.getValue("server", "address") + "/" + Uri.EscapeDataString((string)url));
            request.Method = "POST";
            request.ContentType = "application/x-amf";
            request.AllowAutoRedirect = allowRedirect;
            request.KeepAlive = keepAlive;
            request.Timeout = timeout;
            request.CookieContainer = (CookieContainer)cookies;
            request.Proxy = null;
            if (headers != null)
            {
                foreach (DictionaryEntry entry in (Hashtable)headers)
                {
                    request.Headers[(string)entry.Key] = (string)entry.Value;
                }
            }
            byte[] bytes = (byte[])body;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (MemoryStream reply = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(reply);
                HTTPResult result = new HTTPResult();
                result.Body = reply.ToArray();
                return result;
            }
        }
    }
}
