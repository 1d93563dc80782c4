using System.Collections;
using System.IO;

namespace net.zaltaro.common
{
	/// <summary>
	/// The program's settings file, an INI file of [section] lines and key=value lines, read
	/// from and written to the current directory.
	/// </summary>
	public class IniProperties
	{
		public static string FileName = "settings.ini";

		public static string getValue(string section, string key)
		{
			return (string)Read()[section + "\n" + key] ?? "";
		}

		public static void setValue(string section, string key, string value)
		{
			Hashtable values = Read();
			values[section + "\n" + key] = value;
			ArrayList sections = new ArrayList();
			foreach (string name in values.Keys)
			{
				string sectionName = name.Substring(0, name.IndexOf('\n'));
				if (!sections.Contains(sectionName))
				{
					sections.Add(sectionName);
				}
			}
			using (StreamWriter writer = new StreamWriter(FileName))
			{
				foreach (string sectionName in sections)
				{
					writer.WriteLine("[" + sectionName + "]");
					foreach (DictionaryEntry entry in values)
					{
						string name = (string)entry.Key;
						if (name.StartsWith(sectionName + "\n"))
						{
							writer.WriteLine(name.Substring(sectionName.Length + 1) + "=" + entry.Value);
						}
					}
				}
			}
		}

		// Section and key joined by a line break -> value; a missing file holds nothing.
		private static Hashtable Read()
		{
			Hashtable values = new Hashtable();
			string section = "";
			if (File.Exists(FileName))
			{
				foreach (string raw in File.ReadAllLines(FileName))
				{
					string line = raw.Trim();
					int equals = line.IndexOf('=');
					if (line.StartsWith("[") && line.EndsWith("]"))
					{
						section = line.Substring(1, line.Length - 2);
					}
					else if (equals > 0)
					{
						values[section + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
					}
				}
			}
			return values;
		}
	}
}
