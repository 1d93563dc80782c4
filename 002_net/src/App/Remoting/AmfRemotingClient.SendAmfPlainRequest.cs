/*
 * Sends AMF remoting calls. Each method takes extra HTTP headers and the endpoint address from the
 * account key and builds a version 3 AMF message with one body whose argument list holds the
 * call's values. It adds two must-understand headers, one from a setting and one from the decoded
 * request context, then posts the serialized bytes and reads the first reply body as an ASObject.
 * All four methods run the same fixed sequence: build, serialize, flush, copy the bytes, post,
 * close, deserialize, then hand the result to ApplyItem. They share no state beyond account, and any
 * failure inside the try makes the method return null.
 */
using Core;
using Resources;
using System;
using Config;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;
using System.Collections;
using System.IO;


namespace App.Remoting
{
    internal partial class AmfRemotingClient
    {
		/// <summary>
		/// 按account对象的配置确定地址和请求头，发送带一个参数的AMF请求，返回结果ASObject
		/// </summary>
        public static ASObject SendAmfRequest2(object account, int argument) {
            try {
                // The header table comes from PrimaryHeaders when account is in the DefaultCode list, otherwise
                // from SecondaryHeaders, and it is passed unchanged as the last argument of PostAmfRequest.
                Hashtable headers = null;
                if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
                }
                else {
                    headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
                }
                // The address starts as a fixed string, and each flag found for account rewrites it in
                // turn. Each ReplaceText works on the output of the one before, so when several
                // flags are set their replacements stack in this order.
                string url = StringTable.GetString(165540);
                if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
                    url = (string)ReplaceText(url, StringTable.GetString(165630), StringTable.GetString(165670));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesA, account)) {
                    url = (string)ReplaceText(url, StringTable.GetString(165722), StringTable.GetString(165752));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesB, account)) {
                    url = (string)ReplaceText(url, StringTable.GetString(165788), StringTable.GetString(165818));
                }
                if (ArrayListContains(ConfigKeys.RewriteCodesC, account)) {
                    url = (string)ReplaceText(url, StringTable.GetString(165854), StringTable.GetString(165884));
                }
                MemoryStream memoryStream = new MemoryStream();
                AMFSerializer serializer = new AMFSerializer(memoryStream);
                // The argument 3 selects AMF version 3 for the serialized message.
                AMFMessage message = new AMFMessage(3);
                AMFBody body = new AMFBody();
                ArrayList arrayList = new ArrayList();
                body.Content = arrayList;
                body.Target = StringTable.GetString(165920);
                int responseIndex = 0;
                // responseIndex is always 0, so every call uses the same response id: the fixed text joined
                // with 0.
                body.Response = (string)ConcatPair(StringTable.GetString(165980), responseIndex);
                // account must decode to a RequestContext, whose SessionKey value becomes the second header; a
                // failed cast goes to the catch.
                RequestContext context = (RequestContext)GetStoredContext(account);
                AddToArrayList(arrayList, ConcatObjects(argument));
                message.AddBody(body);
                // The first header carries the SessionId setting as text; if that setting comes back
                // null, ToString throws and the call also ends in the catch.
                AMFHeader sessionHeader = new AMFHeader(StringTable.GetString(165986), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
                message.AddHeader(sessionHeader);
                AMFHeader contextHeader = new AMFHeader(StringTable.GetString(166010), true, context.SessionKey);
                message.AddHeader(contextHeader);
                serializer.WriteMessage(message);
                // Flushing before ToByteArray ensures that bytes the serializer still holds reach
                // the stream before it is copied for posting.
                FlushWriter(serializer);
                HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
                CloseWriter(serializer);
                CloseStream(memoryStream);
                // The reply bytes get a fresh stream, and only the first body is read; a reply
                // with no bodies, or a first body that is not an ASObject, throws into the catch.
                memoryStream = new MemoryStream(httpResult.Body);
                AMFDeserializer deserializer = new AMFDeserializer(memoryStream);
                AMFMessage responseMessage = deserializer.ReadAMFMessage();
                AMFBody responseBody = responseMessage.Bodies[0];
                ASObject response = (ASObject)responseBody.Content;
                // ApplyItem receives the result before it is returned, so the settings object and
                // the caller both see the same ASObject.
                ApplyItem(account, response);
                return response;
			}
			catch (Exception ex)
			{
				// The exception message and stack trace are joined here, and the method then goes
				// on to return null.
				LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
			}
			return null;
		}

		/// <summary>
		/// 按account对象的配置发送带两个参数的AMF请求，出错时记录异常，返回结果ASObject
		/// </summary>
        public static ASObject SendAmfRetryRequest(object account, int first, int second) {
			try {
				Hashtable headers = null;
				if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
					headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
				}
                else {
					headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
				}
				// The endpoint is rewritten by the same flag checks as in SendAmfRequest2, but
				// from this method's own base string and replacement pairs.
				string url = StringTable.GetString(166032);
				if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166122), StringTable.GetString(166162));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesA, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166214), StringTable.GetString(166244));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesB, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166280), StringTable.GetString(166310));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesC, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166346), StringTable.GetString(166376));
				}
				MemoryStream memoryStream = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(memoryStream);
				AMFMessage message = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList arrayList = new ArrayList();
				body.Content = arrayList;
				body.Target = StringTable.GetString(166412);
				int responseIndex = 0;
				body.Response = (string)ConcatPair(StringTable.GetString(166474), responseIndex);
				RequestContext context = (RequestContext)GetStoredContext(account);
				// Arguments enter the list in call order, first then second, and both pass through
				// ConcatObjects.
				AddToArrayList(arrayList, ConcatObjects(first));
				AddToArrayList(arrayList, ConcatObjects(second));
				message.AddBody(body);
				AMFHeader sessionHeader = new AMFHeader(StringTable.GetString(166480), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
				message.AddHeader(sessionHeader);
				AMFHeader contextHeader = new AMFHeader(StringTable.GetString(166504), true, context.SessionKey);
				message.AddHeader(contextHeader);
				serializer.WriteMessage(message);
				FlushWriter(serializer);
				// The options and header table are the same as in the other methods; only the
				// address and body differ.
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(memoryStream);
				memoryStream = new MemoryStream(httpResult.Body);
				AMFDeserializer deserializer = new AMFDeserializer(memoryStream);
				AMFMessage responseMessage = deserializer.ReadAMFMessage();
				AMFBody responseBody = responseMessage.Bodies[0];
				ASObject response = (ASObject)responseBody.Content;
				ApplyItem(account, response);
				return response;
			}
			catch (Exception ex)
			{
				// As in SendAmfRequest2, the error text is joined and the method returns null.
				LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
			}
			return null;
		}

		/// <summary>
		/// 按account对象的配置发送带两个参数的AMF请求，出错时返回null
		/// </summary>
        public static ASObject SendAmfBatchRequest(object account, int first, int second) {
			try {
				Hashtable headers = null;
				if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
					headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
				}
				else {
					headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
				}
				string url = StringTable.GetString(166526);
				if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166616), StringTable.GetString(166656));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesA, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166708), StringTable.GetString(166738));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesB, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166774), StringTable.GetString(166804));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesC, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(166840), StringTable.GetString(166870));
				}
				MemoryStream memoryStream = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(memoryStream);
				AMFMessage message = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList arrayList = new ArrayList();
				body.Content = arrayList;
				body.Target = StringTable.GetString(166906);
				int responseIndex = 0;
				body.Response = (string)ConcatPair(StringTable.GetString(166970), responseIndex);
				// Unlike SendAmfRetryRequest, only first goes through ConcatObjects here, while second is
				// added as a plain boxed int.
				AddToArrayList(arrayList, ConcatObjects(first));
				AddToArrayList(arrayList, second);
				message.AddBody(body);
				AMFHeader sessionHeader = new AMFHeader(StringTable.GetString(166976), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
				message.AddHeader(sessionHeader);
				// The context is decoded after the first header here, yet the two headers are
				// still added in the same order as in the other methods.
				RequestContext context = (RequestContext)GetStoredContext(account);
				AMFHeader contextHeader = new AMFHeader(StringTable.GetString(167000), true, context.SessionKey);
				message.AddHeader(contextHeader);
				serializer.WriteMessage(message);
				FlushWriter(serializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(memoryStream);
				memoryStream = new MemoryStream(httpResult.Body);
				AMFDeserializer deserializer = new AMFDeserializer(memoryStream);
				AMFMessage responseMessage = deserializer.ReadAMFMessage();
				AMFBody responseBody = responseMessage.Bodies[0];
				ASObject response = (ASObject)responseBody.Content;
				ApplyItem(account, response);
				return response;
			}
			catch
			{
			}
			// Any exception in this method is dropped without building an error text, and null is
			// returned.
			return null;
		}

		/// <summary>
		/// 按account对象的配置发送AMF请求，参数取自请求上下文和本地配置，出错时返回null
		/// </summary>
        public static ASObject SendAmfPlainRequest(object account) {
			try {
				Hashtable headers = null;
				if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
					headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
				}
				else {
					headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
				}
				string url = StringTable.GetString(167022);
				if (ArrayListContains(ConfigKeys.DefaultCode, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(167112), StringTable.GetString(167152));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesA, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(167204), StringTable.GetString(167234));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesB, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(167270), StringTable.GetString(167300));
				}
				if (ArrayListContains(ConfigKeys.RewriteCodesC, account)) {
					url = (string)ReplaceText(url, StringTable.GetString(167336), StringTable.GetString(167366));
				}
				MemoryStream memoryStream = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(memoryStream);
				AMFMessage message = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList arrayList = new ArrayList();
				body.Content = arrayList;
				body.Target = StringTable.GetString(167402);
				int responseIndex = 0;
				body.Response = (string)ConcatPair(StringTable.GetString(167458), responseIndex);
				RequestContext context = (RequestContext)GetStoredContext(account);
				// The first argument comes from the decoded context's UserId, not from a parameter,
				// so account must decode even before any header is built.
				AddToArrayList(arrayList, ConcatObjects(context.UserId));
				// The second argument depends on INI values checked in order. If the first trimmed
				// value matches its constant, the argument is 1. Otherwise, if the second matches
				// its constant, it is 3.
				if (AreStringsEqual(TrimString(ReadIniValue(StringTable.GetString(167464), StringTable.GetString(167478))), StringTable.GetString(167496))) {
					AddToArrayList(arrayList, 1);
				}
				else if (AreStringsEqual(TrimString(ReadIniValue(StringTable.GetString(167502), StringTable.GetString(167516))), StringTable.GetString(167534))) {
					AddToArrayList(arrayList, 3);
				}
				else {
					// The fallback is 2 whenever neither INI value matches, including when both
					// are absent or differ only in ways the trim does not remove.
					AddToArrayList(arrayList, 2);
				}
				message.AddBody(body);
				AMFHeader sessionHeader = new AMFHeader(StringTable.GetString(167540), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
				message.AddHeader(sessionHeader);
				AMFHeader contextHeader = new AMFHeader(StringTable.GetString(167564), true, context.SessionKey);
				message.AddHeader(contextHeader);
				serializer.WriteMessage(message);
				FlushWriter(serializer);
				// The post is made with the same options as the other methods; only the address
				// and the two-item body differ.
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(memoryStream);
				memoryStream = new MemoryStream(httpResult.Body);
				AMFDeserializer deserializer = new AMFDeserializer(memoryStream);
				AMFMessage responseMessage = deserializer.ReadAMFMessage();
				AMFBody responseBody = responseMessage.Bodies[0];
				ASObject response = (ASObject)responseBody.Content;
				ApplyItem(account, response);
				// As elsewhere, ApplyItem sees the reply before it is returned to the caller.
				return response;
			}
			catch
			{
			}
			// Reached only through the silent catch, so callers must treat null as any failure
			// from address building to reply decoding.
			return null;
		}
	}
}
