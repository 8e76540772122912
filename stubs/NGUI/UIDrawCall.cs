// Stand-in for NGUI: UIDrawCall, which in the kit batches widgets for the renderer. Here it only
// holds its render queue and names the clipping modes of panels.
public class UIDrawCall
{
    public enum Clipping
    {
        None,
        SoftClip,
    }

    public int renderQueue = 3000;
}
