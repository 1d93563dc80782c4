/*
 * Each of the four static methods makes one remote call. It picks an HTTP header table and
 * rewrites a base address depending on which code lists the session is in. It then builds a
 * version-3 AMF message with one body of positional arguments and two must-understand headers,
 * posts the serialized bytes, and decodes the first body of the reply. The methods differ only in
 * their string-table entries, except that InvokeAmfServiceWithCode sends an extra middle argument.
 * The session supplies the code lists, header tables, session id and decoded context, and it
 * receives the reply through ApplyItem before the reply is returned. Any failure becomes a null
 * result, so callers must check for null.
 */
using Config;
using Core;
using Resources;
using net.zaltaro.common;
using FluorineFx;
using FluorineFx.IO;
using System.Collections;
using System.IO;

namespace App.Remoting
{
	internal partial class AmfRemotingClient
	{
		//联系服务器
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ASObject InvokeAmfService(object session, object argument, int value)
		{
			// Any exception in this block ends the call with a null result. Examples are a null
			// session id or context, a failed post, or a reply with no bodies or a non-object
			// body.
			try
			{
				Hashtable headers = null;
				// The same DefaultCode test picks the primary header table here and also controls
				// the first address rewrite below. Every session outside that list gets the
				// secondary table.
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, session);
				else headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, session);

				string url = StringTable.GetString(183364);
				// These four checks are separate ifs, not an else chain. A session found under
				// several codes gets each matching rewrite in this order, each applied to the
				// previous result. A session in none of the lists keeps the base address.
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) url = (string)ReplaceText(url, StringTable.GetString(183454), StringTable.GetString(183494));
				if (ArrayListContains(ConfigKeys.RewriteCodesA, session)) url = (string)ReplaceText(url, StringTable.GetString(183546), StringTable.GetString(183576));
				if (ArrayListContains(ConfigKeys.RewriteCodesB, session)) url = (string)ReplaceText(url, StringTable.GetString(183612), StringTable.GetString(183642));
				if (ArrayListContains(ConfigKeys.RewriteCodesC, session)) url = (string)ReplaceText(url, StringTable.GetString(183678), StringTable.GetString(183708));

				MemoryStream ms = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(ms);
				// Version 3 selects the AMF3 encoding for the whole message.
				AMFMessage sendmessage = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList content = new ArrayList();
				body.Content = content;
				body.Target = StringTable.GetString(183744);
				int responseIndex = 0;
				// responseIndex is never changed, so every call sends the same response identifier,
				// and the reply is read from the first body regardless.
				body.Response = (string)ConcatPair(StringTable.GetString(183812), responseIndex);
				// The context is decoded before the headers are built because its SessionKey
				// becomes the value of the second header.
				RequestContext context = (RequestContext)GetStoredContext(session);
				// Arguments are positional, with argument first and value second. A null argument
				// is replaced by an empty string so that slot always holds a string.
				AddToArrayList(content, argument ?? "");
				AddToArrayList(content, value);
				body.Content = content;
				sendmessage.AddBody(body);

				// ToString is called on the stored session id, so a missing id throws here and the
				// method returns null.
				AMFHeader headerSid = new AMFHeader(StringTable.GetString(183818), true, GetHashtableValue(ConfigKeys.SessionId, session).ToString());
				sendmessage.AddHeader(headerSid);
				AMFHeader headerSessionKey = new AMFHeader(StringTable.GetString(183842), true, context.SessionKey);
				sendmessage.AddHeader(headerSessionKey);
				serializer.WriteMessage(sendmessage);
				// The flush comes before the bytes are taken so that everything written by the
				// serializer is in the stream that gets posted.
				FlushWriter(serializer);

				// The header table chosen at the top is sent with the request, and the body is the
				// complete serialized message.
				var result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(ms);

				// The stream variable is reused for the reply bytes. If the post produced no byte
				// array, this line or the read below throws.
				ms = new MemoryStream(result.Body);
				AMFDeserializer deserializer = new AMFDeserializer(ms);
				AMFMessage receivedMessage = deserializer.ReadAMFMessage();
				// Only the first body is read. An empty body list, or content that is not an
				// ASObject, throws here or at the cast.
				AMFBody receivedBody = receivedMessage.Bodies[0];
				ASObject receivedObj = (ASObject)receivedBody.Content;
				// The session is updated before the object is returned, so callers get a reply
				// that is already applied to the account.
				ApplyItem(session, receivedObj);
				return receivedObj;
			}
			catch
			{
			}
			// This line is reached only after the catch block has absorbed an exception.
			return null;
		}

		/// <summary>
		/// This method follows the same flow as InvokeAmfService with its own address, rewrites and
		/// target. It sends three positional arguments in the order argument, code, value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ASObject InvokeAmfServiceWithCode(object session, object argument, object code, int value)
		{
			try
			{
				Hashtable headers = null;
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, session);
				else headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, session);

				string url = StringTable.GetString(183864);
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) url = (string)ReplaceText(url, StringTable.GetString(183954), StringTable.GetString(183994));
				if (ArrayListContains(ConfigKeys.RewriteCodesA, session)) url = (string)ReplaceText(url, StringTable.GetString(184046), StringTable.GetString(184076));
				if (ArrayListContains(ConfigKeys.RewriteCodesB, session)) url = (string)ReplaceText(url, StringTable.GetString(184112), StringTable.GetString(184142));
				// The rewrites here also run independently, so overlapping code lists apply
				// several replacements one after another.
				if (ArrayListContains(ConfigKeys.RewriteCodesC, session)) url = (string)ReplaceText(url, StringTable.GetString(184178), StringTable.GetString(184208));

				MemoryStream ms = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(ms);
				AMFMessage sendmessage = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList content = new ArrayList();
				body.Content = content;
				body.Target = StringTable.GetString(184244);
				int responseIndex = 0;
				// responseIndex stays 0, so as in the other methods the response identifier never varies
				// between calls.
				body.Response = (string)ConcatPair(StringTable.GetString(184302), responseIndex);
				RequestContext context = (RequestContext)GetStoredContext(session);
				AddToArrayList(content, argument ?? "");
				// code sits between argument and value and, unlike argument, is added as given,
				// even when it is null.
				AddToArrayList(content, code);
				AddToArrayList(content, value);
				body.Content = content;
				sendmessage.AddBody(body);

				AMFHeader headerSid = new AMFHeader(StringTable.GetString(184308), true, GetHashtableValue(ConfigKeys.SessionId, session).ToString());
				sendmessage.AddHeader(headerSid);
				AMFHeader headerSessionKey = new AMFHeader(StringTable.GetString(184332), true, context.SessionKey);
				sendmessage.AddHeader(headerSessionKey);
				serializer.WriteMessage(sendmessage);
				FlushWriter(serializer);

				var result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(ms);

				ms = new MemoryStream(result.Body);
				AMFDeserializer deserializer = new AMFDeserializer(ms);
				AMFMessage receivedMessage = deserializer.ReadAMFMessage();
				// As in the other methods, only the first body counts, and any decoding failure
				// turns into null.
				AMFBody receivedBody = receivedMessage.Bodies[0];
				ASObject receivedObj = (ASObject)receivedBody.Content;
				ApplyItem(session, receivedObj);
				return receivedObj;
			}
			catch
			{
			}
			return null;
		}

		//请求数据
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ASObject InvokeAmfServiceWithHeaders(object session, object argument, int value)
		{
			// This method has the same pipeline as InvokeAmfService: header choice, address
			// rewrites, two arguments, two headers, post, then decode and apply. Only its
			// string-table entries differ.
			try
			{
				Hashtable headers = null;
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, session);
				else headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, session);

				string url = StringTable.GetString(184354);
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) url = (string)ReplaceText(url, StringTable.GetString(184444), StringTable.GetString(184484));
				if (ArrayListContains(ConfigKeys.RewriteCodesA, session)) url = (string)ReplaceText(url, StringTable.GetString(184536), StringTable.GetString(184566));
				if (ArrayListContains(ConfigKeys.RewriteCodesB, session)) url = (string)ReplaceText(url, StringTable.GetString(184602), StringTable.GetString(184632));
				if (ArrayListContains(ConfigKeys.RewriteCodesC, session)) url = (string)ReplaceText(url, StringTable.GetString(184668), StringTable.GetString(184698));

				MemoryStream ms = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(ms);
				AMFMessage sendmessage = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList content = new ArrayList();
				body.Content = content;
				body.Target = StringTable.GetString(184734);
				int responseIndex = 0;
				body.Response = (string)ConcatPair(StringTable.GetString(184790), responseIndex);
				// The context must decode successfully for the second header to be built, and a
				// failure here also yields null.
				RequestContext context = (RequestContext)GetStoredContext(session);
				AddToArrayList(content, argument ?? "");
				AddToArrayList(content, value);
				body.Content = content;
				sendmessage.AddBody(body);

				// The two header names come from this method's own string-table entries, so header
				// naming can differ per call even though the values come from the same session
				// fields.
				AMFHeader headerSid = new AMFHeader(StringTable.GetString(184796), true, GetHashtableValue(ConfigKeys.SessionId, session).ToString());
				sendmessage.AddHeader(headerSid);
				AMFHeader headerSessionKey = new AMFHeader(StringTable.GetString(184820), true, context.SessionKey);
				sendmessage.AddHeader(headerSessionKey);
				serializer.WriteMessage(sendmessage);
				FlushWriter(serializer);

				var result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(ms);

				ms = new MemoryStream(result.Body);
				AMFDeserializer deserializer = new AMFDeserializer(ms);
				AMFMessage receivedMessage = deserializer.ReadAMFMessage();
				AMFBody receivedBody = receivedMessage.Bodies[0];
				ASObject receivedObj = (ASObject)receivedBody.Content;
				// The reply is applied to the session before it is returned, exactly as in the
				// other three methods.
				ApplyItem(session, receivedObj);
				return receivedObj;
			}
			catch
			{
			}
			return null;
		}

		//请求数据
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ASObject InvokeAmfServiceWithBody(object session, object argument, int value)
		{
			// This method is the same two-argument pipeline again, and it differs from
			// InvokeAmfServiceWithHeaders only in the string-table entries it reads.
			try
			{
				Hashtable headers = null;
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, session);
				else headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, session);

				string url = StringTable.GetString(184842);
				if (ArrayListContains(ConfigKeys.DefaultCode, session)) url = (string)ReplaceText(url, StringTable.GetString(184932), StringTable.GetString(184972));
				if (ArrayListContains(ConfigKeys.RewriteCodesA, session)) url = (string)ReplaceText(url, StringTable.GetString(185024), StringTable.GetString(185054));
				if (ArrayListContains(ConfigKeys.RewriteCodesB, session)) url = (string)ReplaceText(url, StringTable.GetString(185090), StringTable.GetString(185120));
				if (ArrayListContains(ConfigKeys.RewriteCodesC, session)) url = (string)ReplaceText(url, StringTable.GetString(185156), StringTable.GetString(185186));

				MemoryStream ms = new MemoryStream();
				AMFSerializer serializer = new AMFSerializer(ms);
				AMFMessage sendmessage = new AMFMessage(3);
				AMFBody body = new AMFBody();
				ArrayList content = new ArrayList();
				body.Content = content;
				body.Target = StringTable.GetString(185222);
				int responseIndex = 0;
				body.Response = (string)ConcatPair(StringTable.GetString(185278), responseIndex);
				RequestContext context = (RequestContext)GetStoredContext(session);
				// The argument order is argument then value, with a null argument replaced by an
				// empty string.
				AddToArrayList(content, argument ?? "");
				AddToArrayList(content, value);
				body.Content = content;
				sendmessage.AddBody(body);

				AMFHeader headerSid = new AMFHeader(StringTable.GetString(185284), true, GetHashtableValue(ConfigKeys.SessionId, session).ToString());
				sendmessage.AddHeader(headerSid);
				AMFHeader headerSessionKey = new AMFHeader(StringTable.GetString(185308), true, context.SessionKey);
				sendmessage.AddHeader(headerSessionKey);
				serializer.WriteMessage(sendmessage);
				FlushWriter(serializer);

				// The serializer and stream are closed only after the post returns, because
				// ToByteArray reads the stream first.
				var result = (HTTPResult)PostAmfRequest(url, ToByteArray(ms), false, true, HttpOptions.DefaultTimeout, null, headers);
				CloseWriter(serializer);
				CloseStream(ms);

				ms = new MemoryStream(result.Body);
				AMFDeserializer deserializer = new AMFDeserializer(ms);
				AMFMessage receivedMessage = deserializer.ReadAMFMessage();
				AMFBody receivedBody = receivedMessage.Bodies[0];
				ASObject receivedObj = (ASObject)receivedBody.Content;
				// A successful decode updates the session before returning, and any exception
				// earlier skips this update.
				ApplyItem(session, receivedObj);
				return receivedObj;
			}
			catch
			{
			}
			// A null result means the request was not completed or the reply could not be decoded.
			return null;
		}
	}
}
