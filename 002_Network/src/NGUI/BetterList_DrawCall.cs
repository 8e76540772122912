/*
 * A growable array of structs that adds the byte size of every new backing array to
 * Utils.TotalAllocated. Add doubles the capacity from a minimum of 32. Clear only resets the
 * count. ToArray shrinks the buffer to exactly size elements, or sets it to null when the list is
 * empty, and then returns it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NGUI {

public class BetterList_DrawCall<T> where T : struct
{
    /// <summary>
    /// Byte size of one marshalled T, used to turn element counts into allocated bytes.
    /// </summary>
    public readonly static int DataSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));

    public T[] buffer;
    public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	void AllocateMore ()
	{
		T[] newList = (buffer != null) ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
        Utils.TotalAllocated += newList.Length * DataSize;
		if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
		buffer = newList;
	}

    void Trim ()
	{
		if (size > 0) { if (size < buffer.Length) { T[] newList = new T[size]; Utils.TotalAllocated += size * DataSize; for (int i = 0; i < size; ++i) newList[i] = buffer[i]; buffer = newList; } }
		else buffer = null;
	}


    public void Clear ()
	{
		size = 0;
	}

    public void Add (T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore();
        buffer[size++] = item;
	}

    public int Add ()
	{
		if (buffer == null || size == buffer.Length) AllocateMore();
        return size++;
	}

    public T[] ToArray () { Trim(); return buffer; }
}

}
