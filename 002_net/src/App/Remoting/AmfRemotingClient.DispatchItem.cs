/*
 * The client's shared statics and the follow-up dispatch of InvokeAmfCall and SendAmfPacket.
 */
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;
using ConfigKeys = Config.ConfigKeys;
using RequestContext = Core.RequestContext;
using StringTable = Resources.StringTable;

namespace App.Remoting
{
	internal partial class AmfRemotingClient
	{
		// The last whole reply of the login call SendAmfRequest, of SendAmfRequestOnce, and of
		// ReadAmfResponse.
		internal static ASObject lastResponse, lastResult, lastStateResponse;

		/// <summary>
		/// Makes the follow-up call named by target for the account, with no arguments, along the
		/// path of the five-argument InvokeAmfCall: the same endpoint and rewrites, header tables
		/// and session headers.
		/// The reply goes to ApplyItem; a failure throws to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DispatchItem(object account, object target)
		{
			Hashtable headers = (Hashtable)GetHashtableValue(ArrayListContains(ConfigKeys.DefaultCode, account) ? ConfigKeys.PrimaryHeaders : ConfigKeys.SecondaryHeaders, account);
			string url = StringTable.GetString(157910);
			if (ArrayListContains(ConfigKeys.DefaultCode, account))
				url = (string)ReplaceText(url, StringTable.GetString(158000), StringTable.GetString(158040));
			if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
				url = (string)ReplaceText(url, StringTable.GetString(158092), StringTable.GetString(158122));
			if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
				url = (string)ReplaceText(url, StringTable.GetString(158158), StringTable.GetString(158188));
			if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
				url = (string)ReplaceText(url, StringTable.GetString(158224), StringTable.GetString(158254));
			MemoryStream stream = new MemoryStream();
			AMFSerializer serializer = new AMFSerializer(stream);
			AMFMessage message = new AMFMessage(3);
			AMFBody body = new AMFBody();
			body.Target = (string)target;
			body.Response = (string)ConcatPair(StringTable.GetString(158336), 0);
			body.Content = new ArrayList();
			message.AddBody(body);
			message.AddHeader(new AMFHeader(StringTable.GetString(158342), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString()));
			message.AddHeader(new AMFHeader(StringTable.GetString(158366), true, ((RequestContext)GetStoredContext(account)).SessionKey));
			serializer.WriteMessage(message);
			FlushWriter(serializer);
			HTTPResult result = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
			CloseWriter(serializer);
			ApplyItem(account, new AMFDeserializer(new MemoryStream(result.Body)).ReadAMFMessage().Bodies[0].Content);
		}
	}
}
