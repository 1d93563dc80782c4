/*
 * Builds and posts AMF remoting calls for one session, then decodes the server's reply and hands
 * it to ApplyItem before returning it. All four public methods follow the same path. Each picks an
 * HTTP header table by session membership and derives the endpoint URL through conditional text
 * replacements. It packs a leading number plus arguments into one AMF3 body with two required
 * headers, posts the serialized bytes, and reads the first reply body as an ASObject. The methods
 * differ only in their string-table entries and in which arguments go into the parameter list, and
 * none lets an exception escape, so any failure ends in null.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;

namespace App.Remoting
{
    internal partial class AmfRemotingClient
    {
        /// <summary>
        /// Sends a call whose parameter list is the converted userId followed by text, key,
        /// recordId and distribution, in that order, so list positions do not follow argument
        /// positions. Returns the decoded reply content, or null when any step throws: a missing
        /// table entry, a failed post, an empty reply or a reply body that is not an ASObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequest(object session, int userId, int key, int recordId, object text, object distribution)
        {
            try
            {
                Hashtable headers;
                // Membership of the session in the DefaultCode list picks which stored table, PrimaryHeaders
                // or SecondaryHeaders, supplies the HTTP headers; the same test is repeated below for the URL.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }

                // The URL starts from one fixed string-table entry and each later test may replace
                // text in it; the tests are independent, so a session in several lists gets every
                // matching replacement, applied in this order, each on the result of the previous
                // one.
                string url = Resources.StringTable.GetString(159602);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(159692), Resources.StringTable.GetString(159732));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(159784), Resources.StringTable.GetString(159814));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(159850), Resources.StringTable.GetString(159880));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(159916), Resources.StringTable.GetString(159946));
                }

                MemoryStream stream = new MemoryStream();
                AMFSerializer serializer = new AMFSerializer(stream);
                // The message is built with version 3, so FluorineFx encodes the body in AMF3.
                AMFMessage message = new AMFMessage(3);
                AMFBody body = new AMFBody();
                ArrayList parameters = new ArrayList();
                // body.Content now refers to the same list that the AddToArrayList calls fill, so it
                // already sees every parameter added below.
                body.Content = parameters;
                body.Target = Resources.StringTable.GetString(159982);
                // The response name is a fixed prefix joined with index 0; only one body is sent,
                // so 0 is the only index used.
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(160022), 0);

                // The session is decoded into a RequestContext only to supply SessionKey for the second
                // header; a failed cast throws and the method returns null.
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(session);
                // The user id goes through ConcatObjects rather than being added as a plain int,
                // while key and recordId are added boxed as ints.
                AddToArrayList(parameters, ConcatObjects(userId));
                AddToArrayList(parameters, text);
                AddToArrayList(parameters, key);
                AddToArrayList(parameters, recordId);
                AddToArrayList(parameters, distribution);
                body.Content = parameters;
                message.AddBody(body);

                // Both headers are sent with mustUnderstand set to true. The first carries the
                // session's SessionId table entry as text; if that entry is missing, ToString throws and
                // the call yields null.
                AMFHeader idHeader = new AMFHeader(Resources.StringTable.GetString(160028), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(idHeader);
                AMFHeader contextHeader = new AMFHeader(Resources.StringTable.GetString(160052), true, context.SessionKey);
                message.AddHeader(contextHeader);

                // The whole message is written and the writer step finishes before ToByteArray
                // reads the stream, so the posted bytes hold the complete message.
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // Posts with the header table chosen above; the writer and stream are closed only
                // after the post returns.
                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                // result.Body is wrapped in a new stream and read as one AMF message.
                stream = new MemoryStream(result.Body);
                AMFDeserializer deserializer = new AMFDeserializer(stream);
                AMFMessage reply = deserializer.ReadAMFMessage();
                // Only the first reply body is used; a reply with no bodies throws on this index
                // and the call yields null.
                AMFBody replyBody = reply.Bodies[0];
                ASObject content = (ASObject)replyBody.Content;
                // The reply is applied to the session before it is returned, so the caller
                // receives it after that update.
                ApplyItem(session, content);
                return content;
            }
            catch (Exception ex)
            {
                // The message and stack trace are joined and logged; the caller learns of the
                // failure only through null.
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }

        /// <summary>
        /// Sends a call whose parameter list holds only the converted command, using its own
        /// string-table entries for the URL, target, response name and header names. Steps and
        /// failure behaviour match SendAmfRequest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestWithHeaders(object session, int command)
        {
            try
            {
                Hashtable headers;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }

                // Same conditional replacement chain as in SendAmfRequest, starting from a
                // different base entry with different search and replacement pairs.
                string url = Resources.StringTable.GetString(160074);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160164), Resources.StringTable.GetString(160204));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160256), Resources.StringTable.GetString(160286));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160322), Resources.StringTable.GetString(160352));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160388), Resources.StringTable.GetString(160418));
                }

                MemoryStream stream = new MemoryStream();
                AMFSerializer serializer = new AMFSerializer(stream);
                AMFMessage message = new AMFMessage(3);
                AMFBody body = new AMFBody();
                ArrayList parameters = new ArrayList();
                body.Content = parameters;
                body.Target = Resources.StringTable.GetString(160454);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(160518), 0);

                Core.RequestContext context = (Core.RequestContext)GetStoredContext(session);
                // The command is the only parameter, so the server receives a one-element list.
                AddToArrayList(parameters, ConcatObjects(command));
                body.Content = parameters;
                message.AddBody(body);

                AMFHeader idHeader = new AMFHeader(Resources.StringTable.GetString(160524), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(idHeader);
                AMFHeader contextHeader = new AMFHeader(Resources.StringTable.GetString(160548), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // Same post, close and decode sequence as in SendAmfRequest; an exception at any
                // of these steps reaches the catch below.
                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                AMFDeserializer deserializer = new AMFDeserializer(stream);
                AMFMessage reply = deserializer.ReadAMFMessage();
                AMFBody replyBody = reply.Bodies[0];
                ASObject content = (ASObject)replyBody.Content;
                // ApplyItem runs before the return, as in the other methods.
                ApplyItem(session, content);
                return content;
            }
            catch (Exception ex)
            {
                // As elsewhere, the joined error text is logged and the method falls through to
                // return null.
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }

        /// <summary>
        /// Sends the converted command followed by arg1 as a plain int, with its own string-table
        /// entries; otherwise the same path and null-on-failure rule as SendAmfRequest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestBuffered(object session, int command, int arg1)
        {
            try
            {
                Hashtable headers;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }

                // URL derivation runs the same four ordered tests, each replacing text only when
                // the session is in the matching list.
                string url = Resources.StringTable.GetString(160570);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160660), Resources.StringTable.GetString(160700));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160752), Resources.StringTable.GetString(160782));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160818), Resources.StringTable.GetString(160848));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(160884), Resources.StringTable.GetString(160914));
                }

                MemoryStream stream = new MemoryStream();
                AMFSerializer serializer = new AMFSerializer(stream);
                AMFMessage message = new AMFMessage(3);
                AMFBody body = new AMFBody();
                ArrayList parameters = new ArrayList();
                body.Content = parameters;
                body.Target = Resources.StringTable.GetString(160950);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(161018), 0);

                Core.RequestContext context = (Core.RequestContext)GetStoredContext(session);
                // Two parameters go out: the command converted by ConcatObjects, then arg1 boxed as
                // an int. For example, command 5 and arg1 7 give a list holding the converted 5
                // and the int 7.
                AddToArrayList(parameters, ConcatObjects(command));
                AddToArrayList(parameters, arg1);
                body.Content = parameters;
                message.AddBody(body);

                AMFHeader idHeader = new AMFHeader(Resources.StringTable.GetString(161024), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(idHeader);
                AMFHeader contextHeader = new AMFHeader(Resources.StringTable.GetString(161048), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // Same header table, options and flags as the other methods.
                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                AMFDeserializer deserializer = new AMFDeserializer(stream);
                AMFMessage reply = deserializer.ReadAMFMessage();
                // An empty Bodies list or a non-ASObject content throws here or on the cast below,
                // and the call ends in null.
                AMFBody replyBody = reply.Bodies[0];
                ASObject content = (ASObject)replyBody.Content;
                ApplyItem(session, content);
                return content;
            }
            catch (Exception ex)
            {
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }

        /// <summary>
        /// Sends four parameters: the command and arg1, both passed through ConcatObjects, then a
        /// string chosen by flag, then arg2 boxed as an int. Follows the same path as
        /// SendAmfRequest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestTimed(object session, int command, int arg1, bool flag, int arg2)
        {
            try
            {
                Hashtable headers;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }

                // Same conditional replacement chain, with this method's own base URL and
                // replacement pairs.
                string url = Resources.StringTable.GetString(161070);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(161160), Resources.StringTable.GetString(161200));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(161252), Resources.StringTable.GetString(161282));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(161318), Resources.StringTable.GetString(161348));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(161384), Resources.StringTable.GetString(161414));
                }

                MemoryStream stream = new MemoryStream();
                AMFSerializer serializer = new AMFSerializer(stream);
                AMFMessage message = new AMFMessage(3);
                AMFBody body = new AMFBody();
                ArrayList parameters = new ArrayList();
                body.Content = parameters;
                body.Target = Resources.StringTable.GetString(161450);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(161514), 0);

                Core.RequestContext context = (Core.RequestContext)GetStoredContext(session);
                AddToArrayList(parameters, ConcatObjects(command));
                // Unlike the other methods, arg1 also goes through ConcatObjects here.
                AddToArrayList(parameters, ConcatObjects(arg1));
                // The bool is not sent as an AMF boolean; flag selects one of two string-table
                // entries, with true picking the first and false the second.
                AddToArrayList(parameters, flag ? Resources.StringTable.GetString(161526) : Resources.StringTable.GetString(161520));
                AddToArrayList(parameters, arg2);
                body.Content = parameters;
                message.AddBody(body);

                AMFHeader idHeader = new AMFHeader(Resources.StringTable.GetString(161532), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(idHeader);
                AMFHeader contextHeader = new AMFHeader(Resources.StringTable.GetString(161556), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // Post, close and decode follow the same order as in SendAmfRequest.
                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                AMFDeserializer deserializer = new AMFDeserializer(stream);
                AMFMessage reply = deserializer.ReadAMFMessage();
                AMFBody replyBody = reply.Bodies[0];
                ASObject content = (ASObject)replyBody.Content;
                // The reply updates the session before being returned.
                ApplyItem(session, content);
                return content;
            }
            catch (Exception ex)
            {
                // The null return sits inside the catch block, which gives the same result as the
                // other methods' return after the catch.
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
                return null;
            }
        }
    }
}
