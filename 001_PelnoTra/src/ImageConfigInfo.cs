/// <summary>
/// The original pixel size of an image file, read by ResourcesUtils.LoadImageConfigFromBin.
/// </summary>
public class ImageConfigInfo
{
    public string m_originfile = string.Empty;
    public int m_originWidth = 0;
    public int m_originHeight = 0;
}
