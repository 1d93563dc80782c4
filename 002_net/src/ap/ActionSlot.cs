namespace ap
{
	public class ActionSlot
	{
		public int Current, Maximum, Interval, NextTime, Step;
	}
}
