namespace Core
{
	public class Batch
	{
		public int Id, Kind, EndTime, StartTime, Count, State, Stage, Target, djl;
		// The item (an ItemRecord) the batch works on.
		public object Item;
	}
}
