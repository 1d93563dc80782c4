namespace ah
{
	public class ActionCost
	{
		public int Current, Maximum, Interval, NextTime, Step;
	}
}
