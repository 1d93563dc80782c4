/*
 * Sends one remote call per method for an account and returns the server's reply object. Each
 * method first picks a request header table and a server address from the account's settings, then
 * builds an AMF3 message whose single body carries the positional argument list. It adds two
 * headers, one holding the account's session id and one holding the token from its decoded request
 * context. The message is serialized into memory and posted, and the first reply body is read back
 * as an ASObject and handed to ApplyItem. The three methods differ only in their string table
 * entries and in how many arguments they send; any failure makes them return null.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;
using Config;
using Core;
using Resources;


namespace App.Remoting
{
    internal partial class AmfRemotingClient
    {
        /// <summary>
        /// 发送或者读取数据包
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject ExecuteAmfCall(object account, int arg1, int arg2, int arg3, int arg4, int arg5)
        {
            // Everything, including the header lookup and the reply parsing, sits inside this try,
            // so no exception reaches the caller; a failure anywhere ends at the catch and the
            // method returns null.
            try
            {
                Hashtable headers = null;
                string url;
                MemoryStream stream;
                AMFSerializer serializer;
                AMFMessage message;
                AMFBody body;
                ArrayList args;
                RequestContext requestContext;
                AMFHeader keyHeader, contextHeader;
                HTTPResult result;
                AMFDeserializer deserializer;
                AMFMessage responseMessage;
                AMFBody responseBody;
                ASObject content;
                // Accounts listed under DefaultCode get the PrimaryHeaders table and every other
                // account gets SecondaryHeaders, so exactly one of the two tables is always sent with
                // the post.
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                else
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                // The address starts from a fixed string table entry and is then rewritten by the
                // checks below.
                url = StringTable.GetString(156432);
                // The four checks are independent ifs, not an else chain, so an account listed
                // under several codes gets each matching replacement applied in turn to the
                // already rewritten address.
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                    url = (string)ReplaceText(url, StringTable.GetString(156522), StringTable.GetString(156562));
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                    url = (string)ReplaceText(url, StringTable.GetString(156614), StringTable.GetString(156644));
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                    url = (string)ReplaceText(url, StringTable.GetString(156680), StringTable.GetString(156710));
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                    url = (string)ReplaceText(url, StringTable.GetString(156746), StringTable.GetString(156776));
                // The serializer writes into this memory stream, whose bytes later become the post
                // body.
                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                // Version 3 makes FluorineFx encode the message in AMF3.
                message = new AMFMessage(3);
                body = new AMFBody();
                args = new ArrayList();
                body.Content = args;
                // The body is sent to this target name with the argument list as its content.
                body.Target = StringTable.GetString(156812);
                // The index joined to the prefix is always 0, so every request from this method
                // carries the same response suffix.
                body.Response = (string)ConcatPair(StringTable.GetString(156872), 0);
                // The decoded request context is needed only for the token header below; if this
                // cast or the later SessionKey read fails, the call returns null.
                requestContext = (RequestContext)GetStoredContext(account);
                // Arguments are positional: the first passes through ConcatObjects and the other
                // four are added as plain ints, in this order.
                AddToArrayList(args, ConcatObjects(arg1));
                AddToArrayList(args, arg2);
                AddToArrayList(args, arg3);
                AddToArrayList(args, arg4);
                AddToArrayList(args, arg5);
                body.Content = args;
                message.AddBody(body);
                // The true flag marks the header as one the server must understand; a missing
                // session id makes ToString throw, which ends in the catch.
                keyHeader = new AMFHeader(StringTable.GetString(156878), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(keyHeader);
                contextHeader = new AMFHeader(StringTable.GetString(156902), true, requestContext.SessionKey);
                message.AddHeader(contextHeader);
                // The message is written and the writer flushed before ToByteArray reads the
                // stream, so the posted bytes hold the whole message.
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // The request goes out with the header table chosen at the top and the default
                // timeout; the writer and stream are closed only after the post returns.
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);
                // The reply bytes in result.Body are wrapped in a new stream for the deserializer; a null
                // result throws here and the call returns null.
                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                // Only the first reply body is used; a reply with no bodies, or one whose content
                // is not an ASObject, throws and the call returns null.
                responseBody = responseMessage.Bodies[0];
                content = (ASObject)responseBody.Content;
                // The reply is passed to ApplyItem for the account before the same object is
                // returned to the caller.
                ApplyItem(account, content);
                return content;
            }
            catch (Exception e)
            {
                // Combines the exception's message and stack trace.
                LogItem(ConcatStrings(GetExceptionMessage(e), GetExceptionStackTrace(e)));
            }
            // Reached only after an exception, so null always means the call did not complete.
            return null;
        }

        /// <summary>
        /// Runs the same pipeline as ExecuteAmfCall with two arguments instead of five, using its
        /// own string table entries for the address, the rewrites, the target and both header
        /// names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject ExecuteAmfCallSimple(object account, int userId, int recordId)
        {
            try
            {
                Hashtable headers = null;
                string url;
                MemoryStream stream;
                AMFSerializer serializer;
                AMFMessage message;
                AMFBody body;
                ArrayList args;
                RequestContext requestContext;
                AMFHeader keyHeader, contextHeader;
                HTTPResult result;
                AMFDeserializer deserializer;
                AMFMessage responseMessage;
                AMFBody responseBody;
                ASObject content;
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                else
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                // The base address and each replacement pair come from this method's own entries,
                // so changing one method's address leaves the others unchanged.
                url = StringTable.GetString(156924);
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157014), StringTable.GetString(157054));
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157106), StringTable.GetString(157136));
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157172), StringTable.GetString(157202));
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157238), StringTable.GetString(157268));
                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                message = new AMFMessage(3);
                body = new AMFBody();
                args = new ArrayList();
                body.Content = args;
                body.Target = StringTable.GetString(157304);
                body.Response = (string)ConcatPair(StringTable.GetString(157366), 0);
                requestContext = (RequestContext)GetStoredContext(account);
                // The first argument goes through ConcatObjects and the second is added as a plain
                // int, in this order.
                AddToArrayList(args, ConcatObjects(userId));
                AddToArrayList(args, recordId);
                body.Content = args;
                message.AddBody(body);
                keyHeader = new AMFHeader(StringTable.GetString(157372), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(keyHeader);
                contextHeader = new AMFHeader(StringTable.GetString(157396), true, requestContext.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // The post uses the same options as the other methods, so only the address and the
                // message bytes differ.
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);
                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                content = (ASObject)responseBody.Content;
                // As in the other methods, ApplyItem sees the reply before the caller does.
                ApplyItem(account, content);
                return content;
            }
            catch (Exception e)
            {
                LogItem(ConcatStrings(GetExceptionMessage(e), GetExceptionStackTrace(e)));
            }
            // Any failure while building, posting or reading the call ends here with null.
            return null;
        }

        /// <summary>
        /// Runs the same pipeline with two int arguments and one object argument, using its own
        /// string table entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject ExecuteAmfCallWithContext(object account, int arg1, int arg2, object arg3)
        {
            try
            {
                Hashtable headers = null;
                string url;
                MemoryStream stream;
                AMFSerializer serializer;
                AMFMessage message;
                AMFBody body;
                ArrayList args;
                RequestContext requestContext;
                AMFHeader keyHeader, contextHeader;
                HTTPResult result;
                AMFDeserializer deserializer;
                AMFMessage responseMessage;
                AMFBody responseBody;
                ASObject content;
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                else
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                url = StringTable.GetString(157418);
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157508), StringTable.GetString(157548));
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157600), StringTable.GetString(157630));
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157666), StringTable.GetString(157696));
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                    url = (string)ReplaceText(url, StringTable.GetString(157732), StringTable.GetString(157762));
                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                message = new AMFMessage(3);
                body = new AMFBody();
                args = new ArrayList();
                body.Content = args;
                body.Target = StringTable.GetString(157798);
                body.Response = (string)ConcatPair(StringTable.GetString(157858), 0);
                requestContext = (RequestContext)GetStoredContext(account);
                // Here both int arguments pass through ConcatObjects, unlike the other methods,
                // where only the first does.
                AddToArrayList(args, ConcatObjects(arg1));
                AddToArrayList(args, ConcatObjects(arg2));
                // A null third argument is sent as an empty string, so the server always gets
                // three positional values.
                AddToArrayList(args, arg3 ?? "");
                body.Content = args;
                message.AddBody(body);
                keyHeader = new AMFHeader(StringTable.GetString(157864), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(keyHeader);
                contextHeader = new AMFHeader(StringTable.GetString(157888), true, requestContext.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // The same header table chosen at the top of this method goes with the post.
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);
                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                // A reply whose first body is not an ASObject throws here and the call returns
                // null.
                content = (ASObject)responseBody.Content;
                ApplyItem(account, content);
                return content;
            }
            catch (Exception e)
            {
                LogItem(ConcatStrings(GetExceptionMessage(e), GetExceptionStackTrace(e)));
            }
            // Null is the only result after a failure; callers cannot tell from it which step
            // failed.
            return null;
        }
    }
}
