/*
 * Holds five public ints, all zero on creation; this is a different type from Pages.ItemRecord
 * despite the shared name.
 */
namespace Core
{
	public class ItemRecord
	{
		public int Kind, Count, Id, Level, State;
	}
}
