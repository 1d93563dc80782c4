/*
 * Builds one AMF remoting request per call and returns the decoded reply. Each public method reads
 * its settings from the shared state object. A DefaultCode check picks one of two header tables.
 * The same check, plus the RewriteCodesA, RewriteCodesB and RewriteCodesC checks, rewrites a base address from the string table.
 * GetStoredContext turns the state into a RequestContext, which supplies body content and a header
 * value. The message is serialized to memory and posted with PostAmfRequest. The reply's first
 * body is decoded, passed to ApplyItem with the state, and returned. The four methods differ only
 * in string table entries and body content, and all of them return null on any failure instead of
 * throwing.
 */
using FluorineFx;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using net.zaltaro.common;
using System.IO;
using FluorineFx.IO;
using FluorineFx.AMF3;
using System.Runtime.CompilerServices;

namespace App.Remoting
{
    internal partial class AmfRemotingClient
    {

        /// <summary>
        /// Sends a body whose content is the two-item list [argument, code], with a null argument
        /// sent as an empty string. Returns the reply's first body as an ASObject after ApplyItem
        /// has recorded it against state, or null if any step throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject InvokeAmfCall(object state, object argument, int code)
        {
            // Locals are declared up front and start null so the try block only assigns them; none
            // is read after an exception, since the catch returns at once.
            string url = null;
            MemoryStream ms = null;
            AMFSerializer serializer = null;
            AMFMessage message = null;
            AMFBody body = null;
            ArrayList arrayList = null;
            int responseIndex = 0;
            Core.RequestContext context = null;
            AMFHeader sessionHeader = null;
            AMFHeader contextHeader = null;
            HTTPResult result = null;
            AMFDeserializer deserializer = null;
            AMFMessage responseMessage = null;
            AMFBody responseBody = null;
            ASObject response = null;
            try
            {
                // Exactly one of two tables is used: PrimaryHeaders when the DefaultCode check on state
                // succeeds, SecondaryHeaders otherwise. The chosen table goes unchanged to PostAmfRequest as
                // the request headers. A value that is not a Hashtable makes the cast throw,
                // ending the call with null.
                Hashtable headers = null;
                if (!ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, state);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, state);
                }

                // The base address comes from the string table and is then rewritten by up to four
                // independent replacements. They run in a fixed order, and each works on the
                // output of the ones before. With DefaultCode and RewriteCodesC both set, for example, the
                // RewriteCodesC pair is applied to the already rewritten address. Reordering the blocks can
                // change the final address when the pairs overlap.
                url = Resources.StringTable.GetString(185330);
                // Same DefaultCode check as above, so the address rewrite and the header table
                // choice always agree.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(185420), Resources.StringTable.GetString(185460));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(185512), Resources.StringTable.GetString(185542));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(185578), Resources.StringTable.GetString(185608));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(185644), Resources.StringTable.GetString(185674));
                }

                new ByteArray();

                // The request is built entirely in memory; ms is later reassigned to wrap the
                // reply bytes.
                ms = new MemoryStream();
                serializer = new AMFSerializer(ms);
                // FluorineFx message version 3, so the body is written in AMF3 encoding.
                message = new AMFMessage(3);
                body = new AMFBody();
                arrayList = new ArrayList();

                //Create Body
                body.Target = Resources.StringTable.GetString(185710);
                // The response string is the string table entry joined with 0 by ConcatPair;
                // responseIndex never changes, so every call from this method uses the same suffix.
                responseIndex = 0;
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(185782), responseIndex);

                // GetStoredContext must give a RequestContext; any other result makes the cast throw
                // and the method return null. Its SessionKey field becomes the second header below.
                context = (Core.RequestContext)GetStoredContext(state);

                // The null check keeps the list at two entries, so code always stays in the second
                // position of the serialized arguments.
                AddToArrayList(arrayList, argument ?? "");
                AddToArrayList(arrayList, code);
                // The ArrayList is serialized as the body's argument array, in insertion order.
                body.Content = arrayList;

                //New body
                message.AddBody(body);

                // Both headers are created with mustUnderstand set to true. The first value is the
                // SessionId entry of state as text; if that entry is missing, ToString throws and the
                // call ends with null.
                sessionHeader = new AMFHeader(Resources.StringTable.GetString(185788), true, GetHashtableValue(Config.ConfigKeys.SessionId, state).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(185812), true, context.SessionKey);
                message.AddHeader(contextHeader);

                // FlushWriter runs before ToByteArray so that anything the serializer still
                // buffers reaches ms before the request bytes are taken from it.
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                // The writer and stream are closed only after the post returns, once the request
                // bytes have already been taken from ms.
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(ms);

                // The reply bytes in result.Body are wrapped in a fresh stream for the deserializer;
                // a null result or null byte array throws here and yields null.
                ms = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(ms);

                //Read message from stream
                responseMessage = deserializer.ReadAMFMessage();
                // Only the first body is read. A reply with no bodies throws on the index, and a
                // body whose content is not an ASObject throws on the cast; both end in null.
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                // The reply is recorded in state before it is returned, so callers can read it
                // either way. If ApplyItem throws, the method returns null even though the reply
                // was decoded.
                ApplyItem(state, response);
            }
            catch
            {
                // The bare catch covers every step, from reading state to network and decode
                // errors, so callers only see null and cannot tell the causes apart.
                return null;
            }
            // Reached only when every step succeeded, so response is the same object ApplyItem received.
            return response;

        }

        /// <summary>
        /// Same flow as InvokeAmfCall with its own string table entries, but the body holds a
        /// single item, ConcatObjects applied to context.UserId, so no caller argument or code is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static ASObject InvokeAmfCallWithHeaders(object state)
        {
            string url = null;
            MemoryStream ms = null;
            AMFSerializer serializer = null;
            AMFMessage message = null;
            AMFBody body = null;
            ArrayList arrayList = null;
            int responseIndex = 0;
            Core.RequestContext context = null;
            AMFHeader sessionHeader = null;
            AMFHeader contextHeader = null;
            HTTPResult result = null;
            AMFDeserializer deserializer = null;
            AMFMessage responseMessage = null;
            AMFBody responseBody = null;
            ASObject response = null;
            try
            {
                Hashtable headers = null;
                if (!ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, state);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, state);
                }

                url = Resources.StringTable.GetString(185834);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(185924), Resources.StringTable.GetString(185964));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186016), Resources.StringTable.GetString(186046));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186082), Resources.StringTable.GetString(186112));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186148), Resources.StringTable.GetString(186178));
                }

                new ByteArray();

                ms = new MemoryStream();
                serializer = new AMFSerializer(ms);
                message = new AMFMessage(3);
                body = new AMFBody();
                arrayList = new ArrayList();

                //Create Body
                body.Target = Resources.StringTable.GetString(186214);
                responseIndex = 0;
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(186288), responseIndex);

                // The context is decoded before the body content is filled, since the only
                // argument comes from its UserId field.
                context = (Core.RequestContext)GetStoredContext(state);

                // A one-item list, so the request carries exactly one argument.
                AddToArrayList(arrayList, ConcatObjects(context.UserId));
                body.Content = arrayList;

                //New body
                message.AddBody(body);

                sessionHeader = new AMFHeader(Resources.StringTable.GetString(186294), true, GetHashtableValue(Config.ConfigKeys.SessionId, state).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(186318), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(ms);

                ms = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(ms);

                //Read message from stream
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                // As in InvokeAmfCall, the decoded reply is stored in state first; a failure there
                // still turns the whole call into null.
                ApplyItem(state, response);
            }
            catch
            {
                return null;
            }
            return response;
        }

        /// <summary>
        /// Same request flow as InvokeAmfCallWithHeaders, sending the single argument built from
        /// context.UserId. Its address, target, response prefix and header names come from separate
        /// string table entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject InvokeAmfCallVariant(object state)
        {
            string url = null;
            MemoryStream ms = null;
            AMFSerializer serializer = null;
            AMFMessage message = null;
            AMFBody body = null;
            ArrayList arrayList = null;
            int responseIndex = 0;
            Core.RequestContext context = null;
            AMFHeader sessionHeader = null;
            AMFHeader contextHeader = null;
            HTTPResult result = null;
            AMFDeserializer deserializer = null;
            AMFMessage responseMessage = null;
            AMFBody responseBody = null;
            ASObject response = null;
            try
            {
                Hashtable headers = null;
                if (!ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, state);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, state);
                }

                url = Resources.StringTable.GetString(186340);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186430), Resources.StringTable.GetString(186470));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186522), Resources.StringTable.GetString(186552));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186588), Resources.StringTable.GetString(186618));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186654), Resources.StringTable.GetString(186684));
                }

                new ByteArray();

                ms = new MemoryStream();
                serializer = new AMFSerializer(ms);
                message = new AMFMessage(3);
                body = new AMFBody();
                arrayList = new ArrayList();

                //Create Body
                body.Target = Resources.StringTable.GetString(186720);
                responseIndex = 0;
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(186760), responseIndex);

                context = (Core.RequestContext)GetStoredContext(state);

                AddToArrayList(arrayList, ConcatObjects(context.UserId));
                body.Content = arrayList;

                //New body
                message.AddBody(body);

                sessionHeader = new AMFHeader(Resources.StringTable.GetString(186766), true, GetHashtableValue(Config.ConfigKeys.SessionId, state).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(186790), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(ms);

                ms = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(ms);

                //Read message from stream
                responseMessage = deserializer.ReadAMFMessage();
                // Only the first reply body counts here too; any further bodies are ignored.
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                ApplyItem(state, response);
            }
            catch
            {
                return null;
            }
            return response;
        }

        /// <summary>
        /// Another instance of the single-argument flow with its own string table entries. Any
        /// change to the shared steps, such as the headers or the reply handling, has to be
        /// repeated in all four methods to keep them consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject InvokeAmfCallAlternate(object state)
        {
            string url = null;
            MemoryStream ms = null;
            AMFSerializer serializer = null;
            AMFMessage message = null;
            AMFBody body = null;
            ArrayList arrayList = null;
            int responseIndex = 0;
            Core.RequestContext context = null;
            AMFHeader sessionHeader = null;
            AMFHeader contextHeader = null;
            HTTPResult result = null;
            AMFDeserializer deserializer = null;
            AMFMessage responseMessage = null;
            AMFBody responseBody = null;
            ASObject response = null;
            try
            {
                Hashtable headers = null;
                if (!ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, state);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, state);
                }

                url = Resources.StringTable.GetString(186812);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186902), Resources.StringTable.GetString(186942));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(186994), Resources.StringTable.GetString(187024));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(187060), Resources.StringTable.GetString(187090));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, state))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(187126), Resources.StringTable.GetString(187156));
                }

                new ByteArray();

                ms = new MemoryStream();
                serializer = new AMFSerializer(ms);
                message = new AMFMessage(3);
                body = new AMFBody();
                arrayList = new ArrayList();

                //Create Body
                body.Target = Resources.StringTable.GetString(187192);
                responseIndex = 0;
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(187240), responseIndex);

                context = (Core.RequestContext)GetStoredContext(state);

                AddToArrayList(arrayList, ConcatObjects(context.UserId));
                body.Content = arrayList;

                //New body
                message.AddBody(body);

                sessionHeader = new AMFHeader(Resources.StringTable.GetString(187246), true, GetHashtableValue(Config.ConfigKeys.SessionId, state).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(187270), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(ms);

                ms = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(ms);

                //Read message from stream
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                ApplyItem(state, response);
            }
            catch
            {
                return null;
            }
            // Returns the same object that was just stored in state by ApplyItem.
            return response;
        }
    }
}
