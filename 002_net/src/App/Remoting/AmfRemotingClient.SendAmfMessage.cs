/*
 * Builds an AMF3 remoting request for one game-server call, posts it, and decodes the first body
 * of the reply as an ASObject. All four public methods follow the same path. Each chooses a header
 * table and rewrites an endpoint from the account's server-type lists. It wraps its arguments in
 * one body under two must-understand headers and serializes the message to memory. It then posts
 * the bytes, deserializes the reply and passes the result to ApplyItem for the account before
 * returning it. The methods differ only in the string-table entries they read and in whether an
 * int follows the first argument, and any exception makes them return null.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;

namespace App.Remoting
{
    internal partial class AmfRemotingClient
    {
        /// <summary>
        /// Sends one argument to the endpoint and target given by this method's string-table
        /// entries. Returns the first reply body, or null if any step throws, such as a failed
        /// post, an empty reply or a body that is not an ASObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfMessage(object account, object argument)
        {
            string url = default(String);
            System.Collections.Hashtable headers = null;
            System.IO.MemoryStream memoryStream = default(System.IO.MemoryStream);
            AMFSerializer amfserializer = null;
            AMFMessage amfmessage = default(AMFMessage);
            AMFBody amfbody = default(AMFBody);
            ArrayList arrayList = default(ArrayList);
            int responseIndex = default(int);
            Core.RequestContext requestContext = default(Core.RequestContext);
            AMFHeader sessionHeader = default(AMFHeader);
            AMFHeader contextHeader = default(AMFHeader);
            net.zaltaro.common.HTTPResult httpresult = default(net.zaltaro.common.HTTPResult);
            AMFDeserializer amfdeserializer = default(AMFDeserializer);
            AMFMessage responseMessage = default(AMFMessage);
            AMFBody responseBody = default(AMFBody);
            ASObject response = default(ASObject);
            try
            {
                // Accounts in the DefaultCode list use the header table stored under PrimaryHeaders and all
                // other accounts use the one under SecondaryHeaders. The chosen table is passed as the last
                // argument to PostAmfRequest.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
                }
                // The endpoint starts from a base string and then goes through up to four separate
                // substitutions. The checks are not exclusive, so an account found in several
                // lists gets every matching replacement in this order. Each replacement works on
                // the text the earlier ones produced.
                url = Resources.StringTable.GetString(181422);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(181512), Resources.StringTable.GetString(181552));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(181604), Resources.StringTable.GetString(181634));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(181670), Resources.StringTable.GetString(181700));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(181736), Resources.StringTable.GetString(181766));
                }
                // The request is serialized into memory first so that its bytes can be handed to
                // PostAmfRequest as one array.
                memoryStream = new System.IO.MemoryStream();
                amfserializer = new AMFSerializer(memoryStream);
                // In FluorineFx, version 3 selects the AMF3 envelope format.
                amfmessage = new AMFMessage(3);
                amfbody = new AMFBody();
                arrayList = new ArrayList();
                // The body keeps a reference to this list, so arguments added below still reach
                // it. The later assignment sets the same list again.
                amfbody.Content = arrayList;
                amfbody.Target = Resources.StringTable.GetString(181802);
                responseIndex = 0;
                // responseIndex is always 0 here, so every call from this method carries the same response
                // identifier.
                amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(181858), responseIndex);
                // The account is decoded into a RequestContext whose SessionKey field fills the second
                // header. If the cast fails, control goes to the catch and the method returns
                // null.
                requestContext = (Core.RequestContext)GetStoredContext(account);
                // A null argument is sent as an empty string, so the body always holds exactly one
                // item.
                AddToArrayList(arrayList, argument ?? "");
                amfbody.Content = arrayList;
                amfmessage.AddBody(amfbody);
                // Both headers are marked must-understand. The first carries the account's SessionId
                // value as a string, and if that value is null, ToString throws and the method
                // returns null.
                sessionHeader = new AMFHeader(Resources.StringTable.GetString(181864), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                amfmessage.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(181888), true, requestContext.SessionKey);
                amfmessage.AddHeader(contextHeader);
                // Flushing after WriteMessage pushes any buffered bytes into the stream before it
                // is turned into an array for the post.
                amfserializer.WriteMessage(amfmessage);
                FlushWriter(amfserializer);
                // Posts the serialized bytes to the rewritten endpoint with the header table
                // chosen above. All four methods pass the same flags and DefaultTimeout option.
                httpresult = (net.zaltaro.common.HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(amfserializer);
                CloseStream(memoryStream);
                // The reply bytes in httpresult.Body are wrapped in a new stream for FluorineFx to
                // read, since the request stream was closed above.
                memoryStream = new System.IO.MemoryStream(httpresult.Body);
                amfdeserializer = new AMFDeserializer(memoryStream);
                responseMessage = amfdeserializer.ReadAMFMessage();
                // Only the first body is read. A reply with no bodies throws and gives null, and
                // any further bodies are ignored.
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                // The decoded object is recorded for the account before it is returned, so
                // ApplyItem and the caller hold the same instance.
                ApplyItem(account, response);
                return response;
            }
            catch
            {
            }
            // Reached only after an exception, because the try block returns on every path that
            // completes.
            return null;
        }

        /// <summary>
        /// Follows the same flow as SendAmfMessage but uses its own endpoint, target and header
        /// entries. The body carries two items: the argument, or an empty string when it is null,
        /// followed by number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfMessageWithInt(object account, object argument, int number)
        {
            string url = default(String);
            System.Collections.Hashtable headers = null;
            System.IO.MemoryStream memoryStream = default(System.IO.MemoryStream);
            AMFSerializer amfserializer = null;
            AMFMessage amfmessage = default(AMFMessage);
            AMFBody amfbody = default(AMFBody);
            ArrayList arrayList = default(ArrayList);
            int responseIndex = default(int);
            Core.RequestContext requestContext = default(Core.RequestContext);
            AMFHeader sessionHeader = default(AMFHeader);
            AMFHeader contextHeader = default(AMFHeader);
            net.zaltaro.common.HTTPResult httpresult = default(net.zaltaro.common.HTTPResult);
            AMFDeserializer amfdeserializer = default(AMFDeserializer);
            AMFMessage responseMessage = default(AMFMessage);
            AMFBody responseBody = default(AMFBody);
            ASObject response = default(ASObject);
            try
            {
                // Header-table choice works as in SendAmfMessage: PrimaryHeaders for DefaultCode accounts,
                // SecondaryHeaders for all others.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
                }
                // This method's base endpoint, rewritten in the same fixed order by its own search
                // and replacement entries. An account in none of the four lists keeps the base
                // string unchanged.
                url = Resources.StringTable.GetString(181910);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182000), Resources.StringTable.GetString(182040));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182092), Resources.StringTable.GetString(182122));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182158), Resources.StringTable.GetString(182188));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182224), Resources.StringTable.GetString(182254));
                }
                memoryStream = new System.IO.MemoryStream();
                amfserializer = new AMFSerializer(memoryStream);
                amfmessage = new AMFMessage(3);
                amfbody = new AMFBody();
                arrayList = new ArrayList();
                amfbody.Content = arrayList;
                // The target names the remote service call. Each method reads its own entry, and
                // this is what separates this call from the others on the server.
                amfbody.Target = Resources.StringTable.GetString(182290);
                responseIndex = 0;
                // With responseIndex fixed at 0, the response identifier is the same on every call from this
                // method.
                amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(182342), responseIndex);
                requestContext = (Core.RequestContext)GetStoredContext(account);
                // Item order fixes the positions the server receives: the argument is at index 0
                // and number at index 1. Swapping these two calls would swap those positions.
                AddToArrayList(arrayList, argument ?? "");
                // number is boxed when it is added to the ArrayList and goes out as an integer
                // value in the second slot.
                AddToArrayList(arrayList, number);
                amfbody.Content = arrayList;
                amfmessage.AddBody(amfbody);
                sessionHeader = new AMFHeader(Resources.StringTable.GetString(182348), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                amfmessage.AddHeader(sessionHeader);
                // The second header carries the session value decoded from the account. Both
                // headers are added before WriteMessage, which serializes them along with the
                // body.
                contextHeader = new AMFHeader(Resources.StringTable.GetString(182372), true, requestContext.SessionKey);
                amfmessage.AddHeader(contextHeader);
                amfserializer.WriteMessage(amfmessage);
                // Without this flush, bytes still held by the serializer could be missing from the
                // array sent below.
                FlushWriter(amfserializer);
                httpresult = (net.zaltaro.common.HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(amfserializer);
                CloseStream(memoryStream);
                // The reply is decoded from memory, so a truncated or non-AMF reply makes
                // ReadAMFMessage throw, and the method returns null.
                memoryStream = new System.IO.MemoryStream(httpresult.Body);
                amfdeserializer = new AMFDeserializer(memoryStream);
                responseMessage = amfdeserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                // The cast assumes the server answers with an object. Any other content type
                // throws and ends in the catch.
                response = (ASObject)responseBody.Content;
                ApplyItem(account, response);
                return response;
            }
            catch
            {
            }
            // Null signals any failure from the URL step through decoding. Callers cannot tell
            // these failures apart from this return value.
            return null;
        }

        /// <summary>
        /// Has the same shape as SendAmfMessageWithInt: two body items, the argument and then
        /// number. Only the string-table entries differ, so the call reaches its own endpoint,
        /// target and header names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfMessageWithIntAlternate(object account, object argument, int number)
        {
            string url = default(String);
            System.Collections.Hashtable headers = null;
            System.IO.MemoryStream memoryStream = default(System.IO.MemoryStream);
            AMFSerializer amfserializer = null;
            AMFMessage amfmessage = default(AMFMessage);
            AMFBody amfbody = default(AMFBody);
            ArrayList arrayList = default(ArrayList);
            int responseIndex = default(int);
            Core.RequestContext requestContext = default(Core.RequestContext);
            AMFHeader sessionHeader = default(AMFHeader);
            AMFHeader contextHeader = default(AMFHeader);
            net.zaltaro.common.HTTPResult httpresult = default(net.zaltaro.common.HTTPResult);
            AMFDeserializer amfdeserializer = default(AMFDeserializer);
            AMFMessage responseMessage = default(AMFMessage);
            AMFBody responseBody = default(AMFBody);
            ASObject response = default(ASObject);
            try
            {
                // The same PrimaryHeaders or SecondaryHeaders choice decides which HTTP header table goes with the post.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
                }
                // Base endpoint for this method. The four substitutions below run in sequence, so
                // their order decides the final text when several apply.
                url = Resources.StringTable.GetString(182394);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182484), Resources.StringTable.GetString(182524));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182576), Resources.StringTable.GetString(182606));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182642), Resources.StringTable.GetString(182672));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182708), Resources.StringTable.GetString(182738));
                }
                memoryStream = new System.IO.MemoryStream();
                amfserializer = new AMFSerializer(memoryStream);
                amfmessage = new AMFMessage(3);
                amfbody = new AMFBody();
                arrayList = new ArrayList();
                amfbody.Content = arrayList;
                amfbody.Target = Resources.StringTable.GetString(182774);
                responseIndex = 0;
                // The response identifier is built from this method's prefix and responseIndex, which stays
                // 0.
                amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(182820), responseIndex);
                requestContext = (Core.RequestContext)GetStoredContext(account);
                // A null argument again becomes an empty string, so index 0 is always filled
                // before number is added at index 1.
                AddToArrayList(arrayList, argument ?? "");
                AddToArrayList(arrayList, number);
                amfbody.Content = arrayList;
                amfmessage.AddBody(amfbody);
                sessionHeader = new AMFHeader(Resources.StringTable.GetString(182826), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                amfmessage.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(182850), true, requestContext.SessionKey);
                amfmessage.AddHeader(contextHeader);
                // The message is written whole into memoryStream. Nothing goes on the network
                // until PostAmfRequest is called.
                amfserializer.WriteMessage(amfmessage);
                FlushWriter(amfserializer);
                httpresult = (net.zaltaro.common.HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(amfserializer);
                CloseStream(memoryStream);
                // httpresult.Body holds the raw reply bytes. A null here throws inside the try and
                // yields null.
                memoryStream = new System.IO.MemoryStream(httpresult.Body);
                amfdeserializer = new AMFDeserializer(memoryStream);
                responseMessage = amfdeserializer.ReadAMFMessage();
                // Only the first reply body matters to this method. Bodies beyond it are
                // discarded.
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                // Stores the decoded reply for the account before the caller receives the same
                // object.
                ApplyItem(account, response);
                return response;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// One-argument counterpart of SendAmfMessageWithIntAlternate. It follows the same flow as
        /// SendAmfMessage with a separate set of string-table entries for endpoint, target and
        /// header names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject SendAmfMessageAlternate(object account, object argument)
        {
            string url = default(String);
            System.Collections.Hashtable headers = null;
            System.IO.MemoryStream memoryStream = default(System.IO.MemoryStream);
            AMFSerializer amfserializer = null;
            AMFMessage amfmessage = default(AMFMessage);
            AMFBody amfbody = default(AMFBody);
            ArrayList arrayList = default(ArrayList);
            int responseIndex = default(int);
            Core.RequestContext requestContext = default(Core.RequestContext);
            AMFHeader sessionHeader = default(AMFHeader);
            AMFHeader contextHeader = default(AMFHeader);
            net.zaltaro.common.HTTPResult httpresult = default(net.zaltaro.common.HTTPResult);
            AMFDeserializer amfdeserializer = default(AMFDeserializer);
            AMFMessage responseMessage = default(AMFMessage);
            AMFBody responseBody = default(AMFBody);
            ASObject response = default(ASObject);
            try
            {
                // PrimaryHeaders or SecondaryHeaders picks the header table, as in the other three methods.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (System.Collections.Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
                }
                // Base endpoint for this call, then rewritten by whichever of the DefaultCode,
                // RewriteCodesA, RewriteCodesB and RewriteCodesC lists contain the account.
                url = Resources.StringTable.GetString(182872);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(182962), Resources.StringTable.GetString(183002));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(183054), Resources.StringTable.GetString(183084));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(183120), Resources.StringTable.GetString(183150));
                }
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, Resources.StringTable.GetString(183186), Resources.StringTable.GetString(183216));
                }
                memoryStream = new System.IO.MemoryStream();
                amfserializer = new AMFSerializer(memoryStream);
                amfmessage = new AMFMessage(3);
                amfbody = new AMFBody();
                arrayList = new ArrayList();
                amfbody.Content = arrayList;
                // This target entry is the only thing in the body that differs from
                // SendAmfMessage's request. The argument layout is the same.
                amfbody.Target = Resources.StringTable.GetString(183252);
                responseIndex = 0;
                amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(183312), responseIndex);
                requestContext = (Core.RequestContext)GetStoredContext(account);
                // The body holds a single item, with null mapped to an empty string.
                AddToArrayList(arrayList, argument ?? "");
                amfbody.Content = arrayList;
                amfmessage.AddBody(amfbody);
                // The SessionId value and the decoded SessionKey value travel as must-understand headers. A
                // missing SessionId entry throws before anything is sent.
                sessionHeader = new AMFHeader(Resources.StringTable.GetString(183318), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
                amfmessage.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(Resources.StringTable.GetString(183342), true, requestContext.SessionKey);
                amfmessage.AddHeader(contextHeader);
                amfserializer.WriteMessage(amfmessage);
                FlushWriter(amfserializer);
                // The post uses the rewritten endpoint and the chosen header table, with the same
                // flags and DefaultTimeout option as the other methods.
                httpresult = (net.zaltaro.common.HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(amfserializer);
                CloseStream(memoryStream);
                memoryStream = new System.IO.MemoryStream(httpresult.Body);
                amfdeserializer = new AMFDeserializer(memoryStream);
                responseMessage = amfdeserializer.ReadAMFMessage();
                // As in the other methods, a reply without bodies throws here and the method
                // returns null.
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                // The reply is recorded for the account and then returned. If ApplyItem throws,
                // the caller gets null instead.
                ApplyItem(account, response);
                return response;
            }
            catch
            {
            }
            return null;
        }
    }
}
