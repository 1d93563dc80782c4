/*
 * Plain data with five public int fields and no behavior; each new instance starts with all of
 * them at zero.
 */
namespace Core
{
	public class ActionCost
	{
		public int Current, Maximum, Interval, NextTime, Step;
	}
}
