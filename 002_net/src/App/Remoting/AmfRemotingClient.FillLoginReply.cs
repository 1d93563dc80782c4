/*
 * The login read: an account's login call, whose reply FillRecord parses into the account's stored
 * context.
 */
using System.Runtime.CompilerServices;
using FluorineFx;

namespace App.Remoting
{
	internal partial class AmfRemotingClient
	{
		/// <summary>
		/// Makes SendAmfRequest's call for the account with both indexes 0 and hands its reply to
		/// FillRecord with the account's stored context as the target. SendAmfRequest gives null
		/// for a failed call; that is read as an empty reply, so it fails on the marker like any
		/// reply without it. FillRecord's exceptions reach the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void FillLoginReply(object key)
		{
			FillRecord(key, SendAmfRequest(key, 0, 0, false) ?? new ASObject(), GetStoredContext(key));
		}
	}
}
