/*
 * Stand-in for the program's hidden string table. The data behind the ids is not part of this
 * project, so nothing is decoded: each id yields a stable token that names it ("#61196"),
 * distinct for each id.
 */
namespace Resources
{
	public static class StringTable
	{
		public static string GetString(int id)
		{
			return "#" + id;
		}
	}
}
