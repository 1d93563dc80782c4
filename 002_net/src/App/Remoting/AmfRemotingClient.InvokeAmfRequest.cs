/*
 * Sends one remoting call for an account session and returns the server's decoded reply. All three
 * methods follow the same path. First they pick an HTTP header table and rewrite a base endpoint,
 * depending on which configuration lists contain the session. Then they pack their own argument
 * list into a single-body AMF3 message with two session headers, post it, and read the first body
 * of the reply. The decoded object is handed to ApplyItem for the session before it is returned.
 * Every failure is swallowed, so callers get null instead of an exception.
 */
using System;
using System.Collections;
using System.IO;

using net.zaltaro.common;
using FluorineFx;
using FluorineFx.IO;
using FluorineFx.AMF3;

namespace App.Remoting
{
    partial class AmfRemotingClient
    {
        /// <summary>
        /// Sends a call whose arguments are first, second and value. Passing alternate as true
        /// forces the PrimaryHeaders header table and the endpoint rewrite for any session. Example: a
        /// DefaultCode session with first=4 and second=4 takes the PrimaryHeaders branch. With first=4 and
        /// second=5 it takes the SecondaryHeaders branch unless alternate is true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject InvokeAmfRequest(Object session, int first, int second, int value, bool alternate)
        {
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList args;
            Core.RequestContext context;
            AMFHeader keyHeader, contextHeader;
            HTTPResult result;

            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;

            ASObject content;

            #region Try
            try
            {

                // Stays null only until one of the two branches below assigns it; whichever table
                // the session has under PrimaryHeaders or SecondaryHeaders is passed on unchanged as the request headers.
                Hashtable headers = null;

                String url = Resources.StringTable.GetString(150858);
                // The condition groups as (DefaultCode member and first == second) or alternate,
                // so alternate alone is enough to select this branch.
                if ((ArrayListContains(Config.ConfigKeys.DefaultCode, session) && first == second) || alternate)
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(150948), Resources.StringTable.GetString(150988));
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }
                // The three rewrites that follow are independent checks applied in this order,
                // each to the result of the previous one, so a session in several lists gets every
                // matching replacement.
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151040), Resources.StringTable.GetString(151070));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151106), Resources.StringTable.GetString(151136));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151172), Resources.StringTable.GetString(151202));
                }

                stream = new MemoryStream();

                serializer = new AMFSerializer(stream);

                // The 3 selects AMF3 encoding for the message, matching the AMF3 namespace
                // imported above.
                message = new AMFMessage(3);

                body = new AMFBody();
                args = new ArrayList();
                body.Content = args;
                body.Target = Resources.StringTable.GetString(151238);
                // The reply is matched to this body through a response name built from a fixed
                // prefix and the index 0; only one body is sent, so the reply is read back from
                // Bodies[0] below.
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(151292), 0);

                // The request context decoded from the session supplies the SessionKey value used for the
                // second header.
                context = (Core.RequestContext)GetStoredContext(session);
                // The server method named by Target receives the arguments by position: first,
                // then second, both converted by ConcatObjects, then value as a plain int.
                AddToArrayList(args, ConcatObjects(first));
                AddToArrayList(args, ConcatObjects(second));
                AddToArrayList(args, value);
                body.Content = args;
                message.AddBody(body);

                // Both headers are sent with mustUnderstand set to true. If GetHashtableValue returns
                // null for SessionId, ToString throws here and the method returns null without posting
                // anything.
                keyHeader = new AMFHeader(Resources.StringTable.GetString(151298), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(keyHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(151322), true, context.SessionKey);
                message.AddHeader(contextHeader);

                // The message must be fully written and flushed before ToByteArray reads the
                // stream, otherwise the posted bytes could be incomplete.
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // The request bytes are posted to the endpoint with the header table chosen above;
                // result.Body holds the raw reply body that is decoded next.
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                // A new stream wraps the reply bytes; the request stream was closed just before.
                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                // Only the first reply body is used; an empty body list, or content that is not an
                // ASObject, throws and ends in the null return below.
                responseBody = responseMessage.Bodies[0];
                content = (ASObject)responseBody.Content;
                // The reply is applied to the session before it is returned, so account state
                // changes only after decoding succeeded.
                ApplyItem(session, content);
                return content;
            }
            catch
            {
            }
            // Reached on any exception from URL selection to ApplyItem, so null is the single
            // failure signal; callers cannot tell a network error from a malformed reply.
            return null;

            #endregion
        }
        /// <summary>
        /// Sends a call whose arguments are text, id, a string selected by mode, the number 2 and
        /// mode itself. Unlike InvokeAmfRequest, membership in DefaultCode alone decides both the
        /// header table and the first endpoint rewrite.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject InvokeAmfBatch(Object session, Object text, int id, int mode)
        {
            String url;
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList args;
            Core.RequestContext context;
            AMFHeader keyHeader, contextHeader;
            HTTPResult result;

            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;

            ASObject content;

            #region Try
            try
            {

                Hashtable headers = null;
                // The header choice here and the first URL rewrite below test the same DefaultCode
                // condition, so they always agree.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }

                url = Resources.StringTable.GetString(151344);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151434), Resources.StringTable.GetString(151474));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151526), Resources.StringTable.GetString(151556));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151592), Resources.StringTable.GetString(151622));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151658), Resources.StringTable.GetString(151688));
                }

                stream = new MemoryStream();

                serializer = new AMFSerializer(stream);

                message = new AMFMessage(3);

                body = new AMFBody();
                args = new ArrayList();
                body.Content = args;
                body.Target = Resources.StringTable.GetString(151724);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(151766), 0);

                context = (Core.RequestContext)GetStoredContext(session);
                // A null text is sent as an empty string, so the argument list always has five
                // entries in the same positions.
                AddToArrayList(args, text ?? "");
                AddToArrayList(args, ConcatObjects(id));
                // mode is used twice: here it chooses one of two fixed strings, with a value equal
                // to MainEntryId taking the first, and it is also sent again as the last raw argument.
                AddToArrayList(args, mode == Config.ConfigKeys.MainEntryId ? Resources.StringTable.GetString(151778) : Resources.StringTable.GetString(151772));
                // The literal 2 is sent as its own argument between the selected string and mode.
                AddToArrayList(args, 2);
                AddToArrayList(args, mode);
                body.Content = args;
                message.AddBody(body);

                keyHeader = new AMFHeader(Resources.StringTable.GetString(151784), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(keyHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(151808), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                content = (ASObject)responseBody.Content;
                ApplyItem(session, content);
                return content;
            }
            catch
            {
            }
            return null;


            #endregion
        }
        /// <summary>
        /// Sends a call whose arguments are text, id, data, the number 3 and count. The header
        /// table and endpoint rules are the same as in InvokeAmfBatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject InvokeAmfCall(Object session, Object text, int id, int reserved, Object data, int count)
        {
            String url;
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList args;
            Core.RequestContext context;
            AMFHeader keyHeader, contextHeader;
            HTTPResult result;

            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;

            ASObject content;

            #region Try
            try
            {

                Hashtable headers = null;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, session);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, session);
                }

                url = Resources.StringTable.GetString(151830);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(151920), Resources.StringTable.GetString(151960));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(152012), Resources.StringTable.GetString(152042));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(152078), Resources.StringTable.GetString(152108));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, session))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(152144), Resources.StringTable.GetString(152174));
                }

                stream = new MemoryStream();

                serializer = new AMFSerializer(stream);

                message = new AMFMessage(3);

                body = new AMFBody();
                args = new ArrayList();
                body.Content = args;
                body.Target = Resources.StringTable.GetString(152210);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(152252), 0);

                context = (Core.RequestContext)GetStoredContext(session);
                // As in InvokeAmfBatch, a null text becomes an empty string so the positions of
                // the following arguments never shift.
                AddToArrayList(args, text ?? "");
                AddToArrayList(args, ConcatObjects(id));
                // data is added as it is, with no null replacement, so a null data is passed on as
                // null.
                AddToArrayList(args, data);
                // The literal 3 takes the same position that the literal 2 takes in
                // InvokeAmfBatch.
                AddToArrayList(args, 3);
                AddToArrayList(args, count);
                body.Content = args;
                message.AddBody(body);

                keyHeader = new AMFHeader(Resources.StringTable.GetString(152258), true, GetHashtableValue(Config.ConfigKeys.SessionId, session).ToString());
                message.AddHeader(keyHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(152282), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                content = (ASObject)responseBody.Content;
                // ApplyItem runs only after a successful decode, and exceptions raised inside it
                // also end in a null return.
                ApplyItem(session, content);
                return content;
            }
            catch
            {
            }
            // A null return covers every failure, including one raised after the reply was already
            // decoded.
            return null;

            #endregion
        }
    }
}
