/*
 * Holds one shared running byte total that the list and cache code adjust.
 */
namespace NGUI {

public static class Utils
{
    public static long TotalAllocated;
}

}
