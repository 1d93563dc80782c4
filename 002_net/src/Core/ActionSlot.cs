/*
 * Holds the same five int fields as ActionCost and has no logic; a new instance holds all zeros.
 */
namespace Core
{
	public class ActionSlot
	{
		public int Current, Maximum, Interval, NextTime, Step;
	}
}
