using Common;
using UnityEngine;

public class TipsSet
{
    /// <summary>
    /// Places setTrs beside posObj in screen space, clamped so the panel stays on screen. Screen
    /// sizes are converted from UI units by dividing by activeScale.
    /// </summary>
    public static void SetPos(GameObject posObj, Transform setTrs, UIWidget widget)
    {
        Camera cameraUITop = Singleton<Common.UIManager>.Instance.CameraUITop;
        if (cameraUITop == null)
        {
            return;
        }
        float num = 1f / Common.CommonHelper.UIHelps.activeScale;
        Vector3 screenPoint = default(Vector3);
        float num2 = 0f;
        float num3 = 0f;
        if (posObj == null)
        {
            // With no anchor object, the panel is placed at 85% across and 70% up the viewport.
            screenPoint = cameraUITop.ViewportToScreenPoint(new Vector3(0.85f, 0.7f, 0f));
        }
        else
        {
            UIWidget component = posObj.GetComponent<UIWidget>();
            if (component)
            {
                screenPoint = cameraUITop.WorldToScreenPoint(posObj.transform.position);
                num2 = (float)component.height * num;
                num3 = (float)component.width * num;
            }
            else
            {
                screenPoint = cameraUITop.WorldToScreenPoint(posObj.transform.position);
            }
        }
        float num4 = (float)widget.height * num;
        // If the panel would overflow the bottom, its top is pinned at the panel height so that
        // its bottom edge sits at the screen bottom. Otherwise its top aligns with the anchor's
        // bottom.
        if (TipsSet.IsTipsPanelHeightOutOfScreen(screenPoint.y - num2 / 2f, num4))
        {
            screenPoint.y = num4;
        }
        else
        {
            screenPoint.y -= num2 / 2f;
        }
        float num5 = ((float)widget.width - 10f) * num;
        // Normally the panel opens to the left of the anchor. If that would cross x = 0 it opens
        // to the right instead. The 10 subtracted from the width is a margin.
        if (TipsSet.IsTipsPanelWidthOutOfScreen(screenPoint.x - num3 / 2f, num5))
        {
            screenPoint.x += (num5 + num3) / 2f;
        }
        else
        {
            screenPoint.x -= (num5 + num3) / 2f;
        }
        setTrs.position = cameraUITop.ScreenToWorldPoint(screenPoint);
        // A fixed z pushes the panel in front of other UI on this camera.
        setTrs.localPosition = new Vector3(setTrs.localPosition.x, setTrs.localPosition.y, -800f);
    }
    private static bool IsTipsPanelHeightOutOfScreen(float tipsPosy, float tipsHeight)
    {
        return tipsPosy - tipsHeight < 0f;
    }
    private static bool IsTipsPanelWidthOutOfScreen(float tipsPosX, float tipsWidth)
    {
        return tipsPosX - tipsWidth < 0f;
    }
}
