/*
 * Indexes a hash set by walking its enumeration to the index-th element, and throws past the end.
 */
using System;
using System.Collections.Generic;

public class CrushBlockSet<T> : HashSet<T>
{
	public T this[int index]
	{
		get
		{
			int i = 0;
			foreach (T value in this)
			{
				if (i == index)
				{
					return value;
				}
				i++;
			}
			throw new IndexOutOfRangeException();
		}
	}
}
