using System;
using System.Collections;
using System.IO;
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestObject(object account, int param1, int param2, object param3)
        {
            string url;
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList content;
            int responseIndex;
            RequestContext context;
            AMFHeader sessionHeader, contextHeader;
            HTTPResult result;
            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;
            ASObject response;

            try
            {
                Hashtable headers = null;
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                }

                url = StringTable.GetString(163580);
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(163670), StringTable.GetString(163710));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(163762), StringTable.GetString(163792));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(163828), StringTable.GetString(163858));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(163894), StringTable.GetString(163924));
                }

                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                message = new AMFMessage(3);
                body = new AMFBody();
                content = new ArrayList();
                body.Content = content;
                body.Target = StringTable.GetString(163960);
                responseIndex = 0;
                body.Response = (string)ConcatPair(StringTable.GetString(164018), responseIndex);
                context = (RequestContext)GetStoredContext(account);
                AddToArrayList(content, ConcatObjects(param1));
                AddToArrayList(content, ConcatObjects(param2));
                AddToArrayList(content, param3);
                body.Content = content;
                message.AddBody(body);
                sessionHeader = new AMFHeader(StringTable.GetString(164024), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(StringTable.GetString(164048), true, context.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers); // request message
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                ApplyItem(account, response);
                return response;
            }
            catch (Exception ex)
            {
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestWithCount(object account, int userId, int recordId, int param3)
        {
            string url;
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList content;
            int responseIndex;
            RequestContext context;
            AMFHeader sessionHeader, contextHeader;
            HTTPResult result;
            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;
            ASObject response;

            try
            {
                Hashtable headers = null;
                if (ArrayListContains(ConfigKeys.DefaultCode, account)) { headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account); }
                else { headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account); }

                url = StringTable.GetString(164070);
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164160), StringTable.GetString(164200));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164252), StringTable.GetString(164282));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164318), StringTable.GetString(164348));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164384), StringTable.GetString(164414));
                }

                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                message = new AMFMessage(3);
                body = new AMFBody();
                content = new ArrayList();
                body.Content = content;
                body.Target = StringTable.GetString(164450);
                responseIndex = 0;
                body.Response = (string)ConcatPair(StringTable.GetString(164532), responseIndex);
                context = (RequestContext)GetStoredContext(account);

                AddToArrayList(content, ConcatObjects(userId));
                AddToArrayList(content, recordId);
                AddToArrayList(content, param3);
                body.Content = content;
                message.AddBody(body);
                sessionHeader = new AMFHeader(StringTable.GetString(164538), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(StringTable.GetString(164562), true, context.SessionKey);
                message.AddHeader(contextHeader);

                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers); // request message
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                ApplyItem(account, response);
                return response;
            }
            catch (Exception ex)
            {
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestSingle(object account, int param1, object param2)
        {
            string url;
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList content;
            int responseIndex;
            RequestContext context;
            AMFHeader sessionHeader, contextHeader;
            HTTPResult result;
            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;
            ASObject response;

            try
            {
                Hashtable headers = null;
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                }

                url = StringTable.GetString(164584);
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164674), StringTable.GetString(164714));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164766), StringTable.GetString(164796));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164832), StringTable.GetString(164862));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(164898), StringTable.GetString(164928));
                }

                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                message = new AMFMessage(3);
                body = new AMFBody();
                content = new ArrayList();
                body.Content = content;
                body.Target = StringTable.GetString(164964);
                responseIndex = 0;
                body.Response = (string)ConcatPair(StringTable.GetString(165008), responseIndex);
                context = (RequestContext)GetStoredContext(account);
                AddToArrayList(content, ConcatObjects(param1));
                AddToArrayList(content, param2);
                body.Content = content;
                message.AddBody(body);
                sessionHeader = new AMFHeader(StringTable.GetString(165014), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(StringTable.GetString(165038), true, context.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers); // request message
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                ApplyItem(account, response);

                return response;
            }
            catch (Exception ex)
            {
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ASObject SendAmfRequestAlternate(object account, int param1, int param2, int param3)
        {
            string url;
            MemoryStream stream;
            AMFSerializer serializer;
            AMFMessage message;
            AMFBody body;
            ArrayList content;
            int responseIndex;
            RequestContext context;
            AMFHeader sessionHeader, contextHeader;
            HTTPResult result;
            AMFDeserializer deserializer;
            AMFMessage responseMessage;
            AMFBody responseBody;
            ASObject response;
            try
            {
                Hashtable headers = null;
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                }
                else
                {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                }

                url = StringTable.GetString(165060);
                if (ArrayListContains(ConfigKeys.DefaultCode, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(165150), StringTable.GetString(165190));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(165242), StringTable.GetString(165272));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(165308), StringTable.GetString(165338));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
                {
                    url = (string)ReplaceText(url, StringTable.GetString(165374), StringTable.GetString(165404));
                }

                stream = new MemoryStream();
                serializer = new AMFSerializer(stream);
                message = new AMFMessage(3);
                body = new AMFBody();
                content = new ArrayList();
                body.Content = content;
                body.Target = StringTable.GetString(165440);
                responseIndex = 0;
                body.Response = (string)ConcatPair(StringTable.GetString(165488), responseIndex);
                context = (RequestContext)GetStoredContext(account);
                AddToArrayList(content, ConcatObjects(param1));
                AddToArrayList(content, param2);
                AddToArrayList(content, param3);
                body.Content = content;
                message.AddBody(body);
                sessionHeader = new AMFHeader(StringTable.GetString(165494), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                contextHeader = new AMFHeader(StringTable.GetString(165518), true, context.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                FlushWriter(serializer);
                result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers); // request message
                CloseWriter(serializer);
                CloseStream(stream);

                stream = new MemoryStream(result.Body);
                deserializer = new AMFDeserializer(stream);
                responseMessage = deserializer.ReadAMFMessage();
                responseBody = responseMessage.Bodies[0];
                response = (ASObject)responseBody.Content;
                ApplyItem(account, response);
                return response;
            }
            catch (Exception ex)
            {
                LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
            }
            return null;
        }
    }
}
