/*
 * Builds a version 3 AMF remoting message for one account, posts it over HTTP and returns the
 * first reply body as an ASObject, or null if any step throws. All three methods follow the same
 * path: they pick the endpoint text and header table from per-account config lists, apply up to
 * three text replacements, pack the arguments and two session headers, post the bytes, deserialize
 * the reply and pass it to ApplyItem. They differ only in the argument list, the number appended
 * to the response string, and which shared static they update (lastResponse and the token table,
 * lastResult, or none).
 */
using net.zaltaro.common;
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace App.Remoting
{
	internal partial class AmfRemotingClient
	{
		/// <summary>
		/// Sends first, second and the ReadSystemValue(account) value. On success it stores any
		/// returned token and keeps the reply in lastResponse.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FluorineFx.ASObject SendAmfRequest(object account, int first, int second, bool alternate)
		{
			// Any exception from a config lookup, cast, post or decode ends here, and the method
			// returns null instead of throwing.
			try
			{
				Hashtable requestHeaders = null;
				string url = Resources.StringTable.GetString(145220);
				// The alternate endpoint url and PrimaryHeaders are chosen when account is in
				// DefaultCode and first equals second, or when alternate is true. For example,
				// first=second=5 with account listed takes this branch, while first=5, second=6
				// with alternate false uses SecondaryHeaders and leaves the base url unchanged.
				if ((ArrayListContains(Config.ConfigKeys.DefaultCode, account) && first == second) || alternate)
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(145310), Resources.StringTable.GetString(145350));
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
				}
				else
				{
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
				}
				// The three replacements run in order A, B, C on a url that has already been
				// chosen, so a later one sees the output of earlier ones. An account that is in
				// several lists gets all of them.
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(145402), Resources.StringTable.GetString(145432));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(145468), Resources.StringTable.GetString(145498));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(145534), Resources.StringTable.GetString(145564));
				}
				MemoryStream stream = new MemoryStream();
				FluorineFx.IO.AMFSerializer serializer = new FluorineFx.IO.AMFSerializer(stream);
				// One message with a single body. Its arguments go in as an ArrayList that the
				// server reads by position.
				FluorineFx.IO.AMFMessage message = new FluorineFx.IO.AMFMessage(3);
				FluorineFx.IO.AMFBody body = new FluorineFx.IO.AMFBody();
				ArrayList arguments = new ArrayList();
				body.Target = Resources.StringTable.GetString(145600);
				// The response string ends with 1 here and with 0 in the other two methods.
				body.Response = (string)ConcatPair(Resources.StringTable.GetString(145676), 1);
				AddToArrayList(arguments, ConcatObjects(first));
				AddToArrayList(arguments, ConcatObjects(second));
				// The argument order is first, second, then the ReadSystemValue(account) value.
				AddToArrayList(arguments, ReadSystemValue(account));
				body.Content = arguments;
				message.AddBody(body);
				// Both headers are marked must-understand. If SessionId has no entry for account,
				// ToString throws and the call returns null.
				FluorineFx.IO.AMFHeader keyHeader = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(145682), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
				message.AddHeader(keyHeader);
				Core.RequestContext context = (Core.RequestContext)GetStoredContext(account);
				FluorineFx.IO.AMFHeader header = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(145706), true, context.SessionKey);
				message.AddHeader(header);
				serializer.WriteMessage(message);
				// The serializer is flushed before ToByteArray so that any buffered bytes end up
				// in the posted body.
				FlushWriter(serializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, requestHeaders);
				CloseWriter(serializer);
				CloseStream(stream);
				// The reply bytes are read back as an AMF message. If there are no bodies or the
				// first body is not an ASObject, an exception is thrown and the result is null.
				stream = new MemoryStream(httpResult.Body);
				FluorineFx.IO.AMFDeserializer deserializer = new FluorineFx.IO.AMFDeserializer(stream);
				FluorineFx.IO.AMFMessage responseMessage = deserializer.ReadAMFMessage();
				FluorineFx.IO.AMFBody responseBody = responseMessage.Bodies[0];
				FluorineFx.ASObject response = (FluorineFx.ASObject)responseBody.Content;
				// ApplyItem sees the reply before the token table or lastResponse change.
				ApplyItem(account, response);
				// Removing the key before adding it keeps a single token per account. When the
				// reply lacks the key, the previous token stays.
				if (response.ContainsKey(Resources.StringTable.GetString(145728)))
				{
					if (TableContainsKey(Config.ConfigKeys.ResponseTokens, account))
					{
						RemoveHashtableKey(Config.ConfigKeys.ResponseTokens, account);
					}
					TableAddEntry(Config.ConfigKeys.ResponseTokens, account, response[Resources.StringTable.GetString(145750)].ToString());
				}
				// lastResponse is overwritten only when the whole call succeeds.
				lastResponse = response;
				return response;
			}
			catch (Exception ex)
			{
				// The message and stack trace are joined into text, then control falls through to
				// return null.
				LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
			}
			return null;
		}

		/// <summary>
		/// Uses the same path with the plain arguments first, second and value and response number
		/// 0. It updates no shared state, and any exception is swallowed silently, giving null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FluorineFx.ASObject TrySendAmfRequest(object account, int first, int second, int value, bool alternate)
		{
			try
			{
				Hashtable requestHeaders = null;
				string url = Resources.StringTable.GetString(145794);
				// The branch rule is the same as in SendAmfRequest.
				if ((ArrayListContains(Config.ConfigKeys.DefaultCode, account) && first == second) || alternate)
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(145884), Resources.StringTable.GetString(145924));
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
				}
				else
				{
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(145976), Resources.StringTable.GetString(146006));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(146042), Resources.StringTable.GetString(146072));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(146108), Resources.StringTable.GetString(146138));
				}
				MemoryStream stream = new MemoryStream();
				FluorineFx.IO.AMFSerializer serializer = new FluorineFx.IO.AMFSerializer(stream);
				FluorineFx.IO.AMFMessage message = new FluorineFx.IO.AMFMessage(3);
				FluorineFx.IO.AMFBody body = new FluorineFx.IO.AMFBody();
				ArrayList arguments = new ArrayList();
				body.Target = Resources.StringTable.GetString(146174);
				body.Response = (string)ConcatPair(Resources.StringTable.GetString(146240), 0);
				// The context is decoded before the arguments are packed, but it is used only for
				// the session header.
				Core.RequestContext context = (Core.RequestContext)GetStoredContext(account);
				AddToArrayList(arguments, ConcatObjects(first));
				AddToArrayList(arguments, ConcatObjects(second));
				// Unlike the other methods, there is no ReadSystemValue argument; value is the
				// third and last argument.
				AddToArrayList(arguments, ConcatObjects(value));
				body.Content = arguments;
				message.AddBody(body);
				FluorineFx.IO.AMFHeader keyHeader = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146246), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
				message.AddHeader(keyHeader);
				FluorineFx.IO.AMFHeader header = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146270), true, context.SessionKey);
				message.AddHeader(header);
				serializer.WriteMessage(message);
				FlushWriter(serializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, requestHeaders);
				CloseWriter(serializer);
				CloseStream(stream);
				stream = new MemoryStream(httpResult.Body);
				FluorineFx.IO.AMFDeserializer deserializer = new FluorineFx.IO.AMFDeserializer(stream);
				FluorineFx.IO.AMFMessage responseMessage = deserializer.ReadAMFMessage();
				body = responseMessage.Bodies[0];
				FluorineFx.ASObject response = (FluorineFx.ASObject)body.Content;
				ApplyItem(account, response);
				// Neither lastResponse nor the token table is touched here.
				return response;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Sends four arguments, with value wrapped in its own one-element list. The reply is kept
		/// in lastResult, and failures return null silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FluorineFx.ASObject SendAmfRequestOnce(object account, int first, int second, int value, bool alternate)
		{
			try
			{
				Hashtable requestHeaders = null;
				string url = Resources.StringTable.GetString(146292);
				// The same branch rule applies: alternate, or a DefaultCode account with first equal
				// to second, selects the alternate url and PrimaryHeaders.
				if ((ArrayListContains(Config.ConfigKeys.DefaultCode, account) && first == second) || alternate)
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(146382), Resources.StringTable.GetString(146422));
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, account);
				}
				else
				{
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, account);
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(146474), Resources.StringTable.GetString(146504));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(146540), Resources.StringTable.GetString(146570));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, account))
				{
					url = (string)ReplaceText(url, Resources.StringTable.GetString(146606), Resources.StringTable.GetString(146636));
				}
				MemoryStream stream = new MemoryStream();
				FluorineFx.IO.AMFSerializer serializer = new FluorineFx.IO.AMFSerializer(stream);
				FluorineFx.IO.AMFMessage message = new FluorineFx.IO.AMFMessage(3);
				FluorineFx.IO.AMFBody body = new FluorineFx.IO.AMFBody();
				ArrayList arguments = new ArrayList();
				body.Target = Resources.StringTable.GetString(146672);
				body.Response = (string)ConcatPair(Resources.StringTable.GetString(146714), 0);
				Core.RequestContext context = (Core.RequestContext)GetStoredContext(account);
				AddToArrayList(arguments, ConcatObjects(first));
				AddToArrayList(arguments, ConcatObjects(second));
				// For value=7 the content becomes [first, second, [7], system value]. The value is
				// added as is, not passed through ConcatObjects like first and second.
				ArrayList valueList = new ArrayList();
				AddToArrayList(valueList, value);
				AddToArrayList(arguments, valueList);
				AddToArrayList(arguments, ReadSystemValue(account));
				body.Content = arguments;
				message.AddBody(body);
				FluorineFx.IO.AMFHeader keyHeader = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146720), true, GetHashtableValue(Config.ConfigKeys.SessionId, account).ToString());
				message.AddHeader(keyHeader);
				FluorineFx.IO.AMFHeader header = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146744), true, context.SessionKey);
				message.AddHeader(header);
				serializer.WriteMessage(message);
				FlushWriter(serializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, requestHeaders);
				CloseWriter(serializer);
				CloseStream(stream);
				// Only the first body of the reply is read; any further bodies are ignored.
				stream = new MemoryStream(httpResult.Body);
				FluorineFx.IO.AMFDeserializer deserializer = new FluorineFx.IO.AMFDeserializer(stream);
				FluorineFx.IO.AMFMessage responseMessage = deserializer.ReadAMFMessage();
				body = responseMessage.Bodies[0];
				FluorineFx.ASObject response = (FluorineFx.ASObject)body.Content;
				ApplyItem(account, response);
				// This is stored in lastResult, separate from the lastResponse set by
				// SendAmfRequest.
				lastResult = response;
				return response;
			}
			catch
			{
			}
			return null;
		}
	}
}
