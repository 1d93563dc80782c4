using System.Collections;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Compares two ListViewItems by the text of their SortColumn cell, in Order; with Order None
	/// all items compare equal.
	/// </summary>
	public class ListColumnSorter : IComparer
	{
		public int SortColumn { get; set; }
		public SortOrder Order { get; set; }

		public int Compare(object a, object b)
		{
			int result = string.Compare(((ListViewItem)a).SubItems[SortColumn].Text, ((ListViewItem)b).SubItems[SortColumn].Text);
			return Order == SortOrder.Ascending ? result : Order == SortOrder.Descending ? -result : 0;
		}
	}
}
