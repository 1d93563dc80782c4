/*
 * Pairs an int Id with an IsChecked flag; a new instance starts with 0 and false.
 */
namespace Core
{
	public class RecordItem
	{
		public int Id;
		public bool IsChecked;
	}
}
