/// <summary>
/// One entry of the NPC head image config: the source image and the fractions (0 to 1) of its
/// width and height where the head's edges lie, read by ResourcesUtils.LoadNpcImageConfig.
/// </summary>
public class HeadTexInfo
{
    public string m_originfile = string.Empty;
    public float headImageTop = 0f;
    public float headImageBottom = 0f;
    public float headImageLeft = 0f;
    public float headImageRight = 0f;
}
