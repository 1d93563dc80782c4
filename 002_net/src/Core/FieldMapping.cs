using System.Collections;

namespace Core
{
	public class FieldMapping
	{
		public int FieldId, Column, Time, Min, Max, Index, Value, UpdatedTime;
		public bool HasOption, IsBound;
		// The ItemRecord the entry refers to, and the entry's text values.
		public object Item;
		public ArrayList TextValues = new ArrayList();
	}
}
