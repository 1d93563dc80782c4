namespace ag
{
	public class RecordItem
	{
		public int Id;
		public bool IsChecked;
	}
}
