// TODO placeholder
namespace App { public class ListColumnSorter : System.Collections.IComparer { public int SortColumn { get; set; } public System.Windows.Forms.SortOrder Order { get; set; } public int Compare(object a, object b) { throw new System.NotImplementedException(); } } }
