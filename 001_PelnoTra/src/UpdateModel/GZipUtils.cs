using System.IO;

/// <summary>
/// Reads one packed file's bytes from an archive stream into a FileStreamInfo.
/// </summary>
public static class GZipUtils
{
    /// <summary>
    /// Reads up to size bytes of the current entry into info.buffer (a new buffer of that size);
    /// info.length is the count read, which is less than size when the entry ends early.
    /// </summary>
    public static void GetFile(ref FileStreamInfo info, string name, Stream stream, int size)
    {
        if (info == null)
        {
            info = new FileStreamInfo();
        }
        info.name = name;
        info.buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int n = stream.Read(info.buffer, read, size - read);
            if (n <= 0)
            {
                break;
            }
            read += n;
        }
        info.length = read;
    }
}
