/*
 * Stand-in for the mshtml COM interop assembly: only the two members the program calls.
 * There is no COM under Mono, so no object implements these at run time; the casts that
 * reach them fail as they would without Internet Explorer's document object.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
	[ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDocument2
	{
		IHTMLWindow2 parentWindow { get; }
	}

	[ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLWindow2
	{
		object execScript(string code, string language);
	}
}
