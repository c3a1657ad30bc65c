/*
 * Keeps a List in ascending CompareTo order by inserting each value at its BinarySearch position.
 */
using System;
using System.Collections.Generic;

namespace PixelEngine
{
	public class OrderedList<T> : List<T> where T : class, IComparable
	{
		public void AddSorted(T value)
		{
			var index = BinarySearch(value);
			if (index < 0)
			{
				Insert(~index, value);
			}
			else
			{
				Insert(index, value);
			}
		}
	}
}
