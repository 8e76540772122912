/*
 * Indexes OriginFile, Width and Height as 0 to 2, and Count equals 3, the number of entries.
 */
using Common;

public enum ImageConfigData
{
    OriginFile = 0,
    Width,
    Height,

    Count
}
