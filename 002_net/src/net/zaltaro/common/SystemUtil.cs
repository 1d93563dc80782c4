/*
 * SetAllowUnsafeHeaderParsing sets the .NET switch. DoExitWin and HotKeyUtil are plain stand-ins
 * that leave the system as it is: exiting Windows and registering a system-wide hot key are
 * Windows-only OS actions (user32) that this program does not perform.
 */
using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

namespace net.zaltaro.common
{
	public class SystemUtil
	{
		/// <summary>
		/// Turns on the .NET configuration switch useUnsafeHeaderParsing (which lets HttpWebRequest
		/// accept replies with non-conforming headers) by setting the internal settings section's
		/// field through reflection. Returns whether the switch was found and set.
		/// </summary>
		public static bool SetAllowUnsafeHeaderParsing()
		{
			Type type = typeof(HttpWebRequest).Assembly.GetType("System.Net.Configuration.SettingsSectionInternal");
			object section = type?.GetProperty("Section", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null, null);
			FieldInfo field = type?.GetField("useUnsafeHeaderParsing", BindingFlags.Instance | BindingFlags.NonPublic);
			if (section == null || field == null)
			{
				return false;
			}
			field.SetValue(section, true);
			return true;
		}

		/// <summary>
		/// Logs a request to exit Windows in the given mode; Windows is not exited.
		/// </summary>
		public static void DoExitWin(int mode)
		{
			log4net.LogManager.GetLogger(typeof(SystemUtil)).Info("exit Windows requested, mode " + mode);
		}
	}

	/// <summary>
	/// Keeps which controls have a hot key registered, under a per-control id, without registering
	/// anything with the system.
	/// </summary>
	public class HotKeyUtil
	{
		private static Hashtable ids = new Hashtable();
		private static int lastId;

		/// <summary>
		/// Returns the control's hot-key id, registering it first if it has none.
		/// </summary>
		public static object registerHotKey(Control control)
		{
			if (!ids.ContainsKey(control))
			{
				ids[control] = ++lastId;
			}
			return ids[control];
		}

		public static void removeHotKey(Control control)
		{
			ids.Remove(control);
		}
	}
}
