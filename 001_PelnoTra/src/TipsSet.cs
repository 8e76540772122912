/*
 * Places a tip panel next to the object that opened it, or at a fixed viewport point when there is
 * none, using the top UI camera. It works in screen space and moves the panel to the other side
 * when it would cross the bottom or left edge. It then converts back to world space and forces
 * local z to -800.
 */
using Common;
using UnityEngine;

public class TipsSet
{
    public static void SetPos(GameObject posObj, Transform setTrs, UIWidget widget)
    {
        Camera cameraUITop = Singleton<Common.UIManager>.Instance.CameraUITop;
        if (cameraUITop == null)
        {
            return;
        }
        // Widget sizes are multiplied by this to compare them with screen coordinates.
        float uiToScreen = 1f / Common.CommonHelper.UIHelps.activeScale;
        Vector3 screenPoint = default(Vector3);
        float anchorHeight = 0f;
        float anchorWidth = 0f;
        if (posObj == null)
        {
            screenPoint = cameraUITop.ViewportToScreenPoint(new Vector3(0.85f, 0.7f, 0f));
        }
        else
        {
            UIWidget anchorWidget = posObj.GetComponent<UIWidget>();
            if (anchorWidget)
            {
                screenPoint = cameraUITop.WorldToScreenPoint(posObj.transform.position);
                anchorHeight = (float)anchorWidget.height * uiToScreen;
                anchorWidth = (float)anchorWidget.width * uiToScreen;
            }
            else
            {
                screenPoint = cameraUITop.WorldToScreenPoint(posObj.transform.position);
            }
        }
        float tipsHeight = (float)widget.height * uiToScreen;
        // When the panel would extend past the bottom edge, y is set to the panel's height.
        if (TipsSet.IsTipsPanelHeightOutOfScreen(screenPoint.y - anchorHeight / 2f, tipsHeight))
        {
            screenPoint.y = tipsHeight;
        }
        else
        {
            screenPoint.y -= anchorHeight / 2f;
        }
        float tipsWidth = ((float)widget.width - 10f) * uiToScreen;
        // The panel normally goes left of the anchor by half the combined widths, and goes right
        // when that would pass the left edge.
        if (TipsSet.IsTipsPanelWidthOutOfScreen(screenPoint.x - anchorWidth / 2f, tipsWidth))
        {
            screenPoint.x += (tipsWidth + anchorWidth) / 2f;
        }
        else
        {
            screenPoint.x -= (tipsWidth + anchorWidth) / 2f;
        }
        setTrs.position = cameraUITop.ScreenToWorldPoint(screenPoint);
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
