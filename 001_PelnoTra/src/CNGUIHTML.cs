/*
 * Unity component that only stores a public maximum line width.
 */
using UnityEngine;
using Common;

// NGUI富文本工具
public class CNGUIHTML : MonoBehaviour
{
    public int maxLineWidth;
}
