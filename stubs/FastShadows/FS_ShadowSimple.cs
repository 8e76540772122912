// Stand-in for FastShadows (blob shadows under characters): holds the settings; nothing is drawn.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour
{
    public float girth = 1f;
    public LayerMask layerMask;
}
