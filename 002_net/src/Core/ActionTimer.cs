/*
 * Holds ActionSlot's five int fields plus Limit and has no logic; every field starts at zero.
 */
namespace Core
{
	public class ActionTimer
	{
		public int Current, Maximum, Interval, NextTime, Step, Limit;
	}
}
