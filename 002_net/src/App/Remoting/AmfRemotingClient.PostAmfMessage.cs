/*
 * Three static methods each send one AMF3 remoting call and differ only in the arguments they pack
 * and what they return from the reply. Each picks a settings table and a service address from
 * lists in Config.ConfigKeys keyed by account. It then serializes a one-body message with two required
 * headers and posts it through PostAmfRequest. The first reply body is decoded as an ASObject and
 * handed to ApplyItem before the method returns. Every exception inside a method is caught, so
 * callers get null, or nothing, instead of an exception.
 */
using System.Collections;
using System.IO;
using net.zaltaro.common;

using FluorineFx;
using FluorineFx.AMF3;
using FluorineFx.IO;
using System.Runtime.CompilerServices;

namespace App.Remoting
{
    partial class AmfRemotingClient
    {
        #region PostAmfMessageList() PostAmfMessage() PostAmfMessageResult()
        /// <summary>
        /// Sends argument as the call's only item and returns the integers read from each entry of one
        /// array field in the reply. On any failure, including a missing field or an entry that
        /// does not parse, it returns null rather than a partial list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayList PostAmfMessageList(object account, object argument)
        {
            try
            {
                Hashtable headers = null;
                // Membership of account in DefaultCode picks table PrimaryHeaders, otherwise SecondaryHeaders; the chosen table
                // is used only as the last argument of PostAmfRequest.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                else 
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);

                string url = Resources.StringTable.GetString(171024);
                // The replacements run in this order, and each works on the result of the one
                // before. When account is in several lists, every matching substitution applies; when it
                // is in none, the base address is used unchanged.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171114), Resources.StringTable.GetString(171154));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171206), Resources.StringTable.GetString(171236));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171272), Resources.StringTable.GetString(171302));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171338), Resources.StringTable.GetString(171368));

                var stream = new MemoryStream();
                var serializer = new AMFSerializer(stream);
                // Version 3 makes the serializer write the message in AMF3.
                var message = new AMFMessage(3);
                var body = new AMFBody();
                var content = new ArrayList();
                int responseIndex = 0;

                body.Target = Resources.StringTable.GetString(171404);
                // responseIndex stays 0, so every call carries the same response id, and the reply is read
                // from Bodies[0] rather than matched by that id.
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(171462), responseIndex);
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(account);
                // A null argument becomes an empty string, so the argument list always holds exactly one
                // item.
                AddToArrayList(content, argument ?? "");
                body.Content = content;
                message.AddBody(body);
                // Both headers are marked must-understand. The first carries the SessionId value for account
                // as text, and the second carries the SessionKey field of the context decoded from account.
                // ToString throws when SessionId has no value, which ends the call with null.
                var sessionHeader = new AMFHeader(Resources.StringTable.GetString(171468), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                var contextHeader = new AMFHeader(Resources.StringTable.GetString(171492), true, context.SessionKey);
                message.AddHeader(contextHeader);
                // The writer is flushed before ToByteArray reads stream, so the whole serialized
                // message is in the stream when it is posted.
                serializer.WriteMessage(message);
                FlushWriter(serializer);

                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                // Writer and stream are closed only after the post returns; if the post throws,
                // they are never closed here.
                CloseWriter(serializer);
                CloseStream(stream);
                MemoryStream responseStream = new MemoryStream(result.Body);

                AMFDeserializer deserializer = new AMFDeserializer(responseStream);
                AMFMessage responseMessage = deserializer.ReadAMFMessage();

                AMFBody responseBody = responseMessage.Bodies[0];
                ASObject response = (ASObject)responseBody.Content;
                // ApplyItem sees the reply before the ids are read, so its effect happens even
                // when the extraction below then fails and null is returned.
                ApplyItem(account, response);
                ArrayList ids = new ArrayList();
                object[] entries = (object[])response[Resources.StringTable.GetString(171514)];
                // Example: a reply array of three objects whose named field holds "4", "9" and
                // "12" yields the list 4, 9, 12 in that order; an empty array yields an empty
                // list, not null.
                for (int n = 0; n < entries.Length; n++)
                {
                    ASObject entry = (ASObject)entries[n];
                    AddToArrayList(ids, ParseInt(entry[Resources.StringTable.GetString(171538)].ToString()));
                }
                return ids;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Sends first, passed through ConcatObjects, and second as a two-item argument list, and gives the
        /// reply to ApplyItem without returning it. Any exception is caught and the method simply
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PostAmfMessage(object account, int first, int second)
        {
            try
            {
                Hashtable headers = null;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                else
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);

                // Same address selection as PostAmfMessageList, but with its own base and
                // replacement strings.
                string url = Resources.StringTable.GetString(171554);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171644), Resources.StringTable.GetString(171684));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171736), Resources.StringTable.GetString(171766));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171802), Resources.StringTable.GetString(171832));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(171868), Resources.StringTable.GetString(171898));

                var stream = new MemoryStream();
                var serializer = new AMFSerializer(stream);
                var message = new AMFMessage(3);
                var body = new AMFBody();
                var content = new ArrayList();
                int responseIndex = 0;

                body.Target = Resources.StringTable.GetString(171934);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(171994), responseIndex);
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(account);
                // Only first goes through ConcatObjects, and second is added as it is; the order first then second is
                // the order of the call's arguments.
                AddToArrayList(content, ConcatObjects(first));
                AddToArrayList(content, second);
                body.Content = content;
                message.AddBody(body);
                var sessionHeader = new AMFHeader(Resources.StringTable.GetString(172000), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                var contextHeader = new AMFHeader(Resources.StringTable.GetString(172024), true, context.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);

                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);
                MemoryStream responseStream = new MemoryStream(result.Body);

                AMFDeserializer deserializer = new AMFDeserializer(responseStream);
                AMFMessage responseMessage = deserializer.ReadAMFMessage();
                AMFBody responseBody = responseMessage.Bodies[0];
                ASObject response = (ASObject)responseBody.Content;
                // ApplyItem is the only use of the reply here, so the caller cannot tell a
                // completed call from one that threw.
                ApplyItem(account, response);
            }
            catch
            {
            }
            return;

        }

        /// <summary>
        /// Builds and sends the same two-argument request as PostAmfMessage, but returns the
        /// decoded reply after ApplyItem has seen it, or null if any step throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject PostAmfMessageResult(object account, int first, int second)
        {
            try
            {
                Hashtable headers = null;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                else
                    headers = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);

                string url = Resources.StringTable.GetString(172086);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(172176), Resources.StringTable.GetString(172216));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(172268), Resources.StringTable.GetString(172298));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(172334), Resources.StringTable.GetString(172364));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(172400), Resources.StringTable.GetString(172430));

                var stream = new MemoryStream();
                var serializer = new AMFSerializer(stream);
                var message = new AMFMessage(3);
                var body = new AMFBody();
                var content = new ArrayList();
                int responseIndex = 0;

                // Target and response prefix come from strings of their own, separate from those
                // used by PostAmfMessage.
                body.Target = Resources.StringTable.GetString(172466);
                body.Response = (string)ConcatPair(Resources.StringTable.GetString(172530), responseIndex);
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(account);
                AddToArrayList(content, ConcatObjects(first));
                AddToArrayList(content, second);
                body.Content = content;
                message.AddBody(body);
                var sessionHeader = new AMFHeader(Resources.StringTable.GetString(172536), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                var contextHeader = new AMFHeader(Resources.StringTable.GetString(172560), true, context.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);

                HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(stream);
                MemoryStream responseStream = new MemoryStream(result.Body);

                AMFDeserializer deserializer = new AMFDeserializer(responseStream);
                AMFMessage responseMessage = deserializer.ReadAMFMessage();
                AMFBody responseBody = responseMessage.Bodies[0];
                ASObject response = (ASObject)responseBody.Content;
                ApplyItem(account, response);
                // The returned ASObject is the same instance passed to ApplyItem, so any change
                // ApplyItem makes to it is visible to the caller.
                return response;
            }
            catch
            {
            }
            // Reached only through the catch, so null means that selection, sending, decoding or
            // ApplyItem threw.
            return null;
        }
        #endregion
    }
}
