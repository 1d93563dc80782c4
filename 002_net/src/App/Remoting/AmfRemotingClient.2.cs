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
		/// Sends req, res and the ReadSystemValue(obj) value. On success it stores any returned
		/// token and keeps the reply in lastResponse.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FluorineFx.ASObject SendAmfRequest(object obj, int req, int res, bool blag)
		{
			// Any exception from a config lookup, cast, post or decode ends here, and the method
			// returns null instead of throwing.
			try
			{
				Hashtable requestHeaders = null;
				string text = Resources.StringTable.GetString(145220);
				// The alternate endpoint text and PrimaryHeaders are chosen when obj is in
				// DefaultCode and req equals res, or when blag is true. For example, req=res=5
				// with obj listed takes this branch, while req=5, res=6 with blag false uses
				// SecondaryHeaders and leaves the base text unchanged.
				if ((ArrayListContains(Config.ConfigKeys.DefaultCode, obj) && req == res) || blag)
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(145310), Resources.StringTable.GetString(145350));
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, obj);
				}
				else
				{
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, obj);
				}
				// The three replacements run in order A, B, C on text that has already been
				// chosen, so a later one sees the output of earlier ones. An account that is in
				// several lists gets all of them.
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(145402), Resources.StringTable.GetString(145432));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(145468), Resources.StringTable.GetString(145498));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(145534), Resources.StringTable.GetString(145564));
				}
				MemoryStream memoryStream = new MemoryStream();
				FluorineFx.IO.AMFSerializer amfserializer = new FluorineFx.IO.AMFSerializer(memoryStream);
				// One message with a single body. Its arguments go in as an ArrayList that the
				// server reads by position.
				FluorineFx.IO.AMFMessage amfmessage = new FluorineFx.IO.AMFMessage(3);
				FluorineFx.IO.AMFBody amfbody = new FluorineFx.IO.AMFBody();
				ArrayList arrayList = new ArrayList();
				amfbody.Target = Resources.StringTable.GetString(145600);
				// The response string ends with 1 here and with 0 in the other two methods.
				amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(145676), 1);
				AddToArrayList(arrayList, ConcatObjects(req));
				AddToArrayList(arrayList, ConcatObjects(res));
				// The argument order is req, res, then the ReadSystemValue(obj) value.
				AddToArrayList(arrayList, ReadSystemValue(obj));
				amfbody.Content = arrayList;
				amfmessage.AddBody(amfbody);
				// Both headers are marked must-understand. If SessionId has no entry for obj,
				// ToString throws and the call returns null.
				FluorineFx.IO.AMFHeader keyHeader = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(145682), true, GetHashtableValue(Config.ConfigKeys.SessionId, obj).ToString());
				amfmessage.AddHeader(keyHeader);
				Core.RequestContext context = (Core.RequestContext)GetStoredContext(obj);
				FluorineFx.IO.AMFHeader header = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(145706), true, context.SessionKey);
				amfmessage.AddHeader(header);
				amfserializer.WriteMessage(amfmessage);
				// The serializer is flushed before ToByteArray so that any buffered bytes end up
				// in the posted body.
				FlushWriter(amfserializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(text, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, requestHeaders);
				CloseWriter(amfserializer);
				CloseStream(memoryStream);
				// The reply bytes are read back as an AMF message. If there are no bodies or the
				// first body is not an ASObject, an exception is thrown and the result is null.
				memoryStream = new MemoryStream(httpResult.b);
				FluorineFx.IO.AMFDeserializer amfdeserializer = new FluorineFx.IO.AMFDeserializer(memoryStream);
				FluorineFx.IO.AMFMessage amfmessage2 = amfdeserializer.ReadAMFMessage();
				FluorineFx.IO.AMFBody amfbody2 = amfmessage2.Bodies[0];
				FluorineFx.ASObject asobject = (FluorineFx.ASObject)amfbody2.Content;
				// ApplyItem sees the reply before the token table or lastResponse change.
				ApplyItem(obj, asobject);
				// Removing the key before adding it keeps a single token per account. When the
				// reply lacks the key, the previous token stays.
				if (asobject.ContainsKey(Resources.StringTable.GetString(145728)))
				{
					if (TableContainsKey(Config.ConfigKeys.ResponseTokens, obj))
					{
						RemoveHashtableKey(Config.ConfigKeys.ResponseTokens, obj);
					}
					TableAddEntry(Config.ConfigKeys.ResponseTokens, obj, asobject[Resources.StringTable.GetString(145750)].ToString());
				}
				// lastResponse is overwritten only when the whole call succeeds.
				lastResponse = asobject;
				return asobject;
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
		/// Uses the same path with the plain arguments req, res and csid and response number 0. It
		/// updates no shared state, and any exception is swallowed silently, giving null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FluorineFx.ASObject TrySendAmfRequest(object obj, int req, int res, int csid, bool through)
		{
			try
			{
				Hashtable requestHeaders = null;
				string text = Resources.StringTable.GetString(145794);
				// The branch rule is the same as in SendAmfRequest, with through taking the place
				// of blag.
				if ((ArrayListContains(Config.ConfigKeys.DefaultCode, obj) && req == res) || through)
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(145884), Resources.StringTable.GetString(145924));
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, obj);
				}
				else
				{
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, obj);
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(145976), Resources.StringTable.GetString(146006));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(146042), Resources.StringTable.GetString(146072));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(146108), Resources.StringTable.GetString(146138));
				}
				MemoryStream memoryStream = new MemoryStream();
				FluorineFx.IO.AMFSerializer amfserializer = new FluorineFx.IO.AMFSerializer(memoryStream);
				FluorineFx.IO.AMFMessage amfmessage = new FluorineFx.IO.AMFMessage(3);
				FluorineFx.IO.AMFBody amfbody = new FluorineFx.IO.AMFBody();
				ArrayList arrayList = new ArrayList();
				amfbody.Target = Resources.StringTable.GetString(146174);
				amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(146240), 0);
				// The context is decoded before the arguments are packed, but it is used only for
				// the session header.
				Core.RequestContext context = (Core.RequestContext)GetStoredContext(obj);
				AddToArrayList(arrayList, ConcatObjects(req));
				AddToArrayList(arrayList, ConcatObjects(res));
				// Unlike the other methods, there is no ReadSystemValue argument; csid is the
				// third and last argument.
				AddToArrayList(arrayList, ConcatObjects(csid));
				amfbody.Content = arrayList;
				amfmessage.AddBody(amfbody);
				FluorineFx.IO.AMFHeader keyHeader = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146246), true, GetHashtableValue(Config.ConfigKeys.SessionId, obj).ToString());
				amfmessage.AddHeader(keyHeader);
				FluorineFx.IO.AMFHeader header = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146270), true, context.SessionKey);
				amfmessage.AddHeader(header);
				amfserializer.WriteMessage(amfmessage);
				FlushWriter(amfserializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(text, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, requestHeaders);
				CloseWriter(amfserializer);
				CloseStream(memoryStream);
				memoryStream = new MemoryStream(httpResult.b);
				FluorineFx.IO.AMFDeserializer amfdeserializer = new FluorineFx.IO.AMFDeserializer(memoryStream);
				FluorineFx.IO.AMFMessage amfmessage2 = amfdeserializer.ReadAMFMessage();
				amfbody = amfmessage2.Bodies[0];
				FluorineFx.ASObject asobject = (FluorineFx.ASObject)amfbody.Content;
				ApplyItem(obj, asobject);
				// Neither lastResponse nor the token table is touched here.
				return asobject;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Sends four arguments, with csid wrapped in its own one-element list. The reply is kept
		/// in lastResult, and failures return null silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FluorineFx.ASObject SendAmfRequestOnce(object obj, int req, int res, int csid, bool through)
		{
			try
			{
				Hashtable requestHeaders = null;
				string text = Resources.StringTable.GetString(146292);
				// The same branch rule applies: through, or a DefaultCode account with req equal
				// to res, selects the alternate text and PrimaryHeaders.
				if ((ArrayListContains(Config.ConfigKeys.DefaultCode, obj) && req == res) || through)
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(146382), Resources.StringTable.GetString(146422));
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, obj);
				}
				else
				{
					requestHeaders = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, obj);
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(146474), Resources.StringTable.GetString(146504));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(146540), Resources.StringTable.GetString(146570));
				}
				if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, obj))
				{
					text = (string)ReplaceText(text, Resources.StringTable.GetString(146606), Resources.StringTable.GetString(146636));
				}
				MemoryStream memoryStream = new MemoryStream();
				FluorineFx.IO.AMFSerializer amfserializer = new FluorineFx.IO.AMFSerializer(memoryStream);
				FluorineFx.IO.AMFMessage amfmessage = new FluorineFx.IO.AMFMessage(3);
				FluorineFx.IO.AMFBody amfbody = new FluorineFx.IO.AMFBody();
				ArrayList arrayList = new ArrayList();
				amfbody.Target = Resources.StringTable.GetString(146672);
				amfbody.Response = (string)ConcatPair(Resources.StringTable.GetString(146714), 0);
				Core.RequestContext context = (Core.RequestContext)GetStoredContext(obj);
				AddToArrayList(arrayList, ConcatObjects(req));
				AddToArrayList(arrayList, ConcatObjects(res));
				// For csid=7 the content becomes [req, res, [7], system value]. The csid is added
				// as is, not passed through ConcatObjects like req and res.
				ArrayList arrayList2 = new ArrayList();
				AddToArrayList(arrayList2, csid);
				AddToArrayList(arrayList, arrayList2);
				AddToArrayList(arrayList, ReadSystemValue(obj));
				amfbody.Content = arrayList;
				amfmessage.AddBody(amfbody);
				FluorineFx.IO.AMFHeader keyHeader = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146720), true, GetHashtableValue(Config.ConfigKeys.SessionId, obj).ToString());
				amfmessage.AddHeader(keyHeader);
				FluorineFx.IO.AMFHeader header = new FluorineFx.IO.AMFHeader(Resources.StringTable.GetString(146744), true, context.SessionKey);
				amfmessage.AddHeader(header);
				amfserializer.WriteMessage(amfmessage);
				FlushWriter(amfserializer);
				HTTPResult httpResult = (HTTPResult)PostAmfRequest(text, ToByteArray(memoryStream), false, true, HttpOptions.DefaultTimeout, null, requestHeaders);
				CloseWriter(amfserializer);
				CloseStream(memoryStream);
				// Only the first body of the reply is read; any further bodies are ignored.
				memoryStream = new MemoryStream(httpResult.b);
				FluorineFx.IO.AMFDeserializer amfdeserializer = new FluorineFx.IO.AMFDeserializer(memoryStream);
				FluorineFx.IO.AMFMessage amfmessage2 = amfdeserializer.ReadAMFMessage();
				amfbody = amfmessage2.Bodies[0];
				FluorineFx.ASObject asobject = (FluorineFx.ASObject)amfbody.Content;
				ApplyItem(obj, asobject);
				// This is stored in lastResult, separate from the lastResponse set by
				// SendAmfRequest.
				lastResult = asobject;
				return asobject;
			}
			catch
			{
			}
			return null;
		}
	}
}
