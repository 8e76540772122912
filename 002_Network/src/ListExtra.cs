/*
 * Adds Resize to List<T>: shrinking drops trailing items, growing raises Capacity once then
 * appends the fill value (default(T) in the short overload), so size 2 to 5 appends three copies.
 */
using System.Collections.Generic;

public static class ListExtra
{
    public static void Resize<T>(this List<T> list, int sz, T c)
    {
        int cur = list.Count;
        if (sz < cur)
            list.RemoveRange(sz, cur - sz);
        else if (sz > cur)
        {
            if (sz > list.Capacity)
                list.Capacity = sz;
            int newitemCount = sz - cur;
            for (int i = 0; i < newitemCount; ++i)
                list.Add(c);
        }
    }

    public static void Resize<T>(this List<T> list, int sz)
    {
        Resize<T>(list, sz, default(T));
    }
}
