/*
 * Full-screen background panel that loads a default texture synchronously in Awake, scales it in
 * Start so it fills the screen, and unloads the texture before the panel is destroyed. Close finds
 * any open instance through UIManager and closes it, doing nothing when none is open.
 */
using UnityEngine;
using Common;
using CommonHelper = Common.CommonHelper;
using Common.CommonHelper;

public class StartBgPanel : UIScene 
{

    private UITexture m_bg;
    private string m_bgAtlasCommonPath_default = "Default/Texture/defaultLoading";

    
    public static StartBgPanel Open()
    {
        StartBgPanel panel = null;
        return panel;
    }

    public static void Close()
    {
        StartBgPanel panel = Common.UIManager.Instance.FindUISceneByType<StartBgPanel>();
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }

    void Awake()
    {
        m_bg = UnityUtils.RequireComponent<UITexture>(transform.FindChild("Anchor/BgTexture").gameObject);
        LoadBGTextureByPath(m_bgAtlasCommonPath_default);
    }

	// Use this for initialization
	public void Start () 
    {
        Resize();
	}


    protected override void OnPreDestroy()
    {
        UnLoadTexture();
    }



    private void LoadBGTextureByPath(string pathStr)
    {
        if (m_bg != null)
        {
            Texture2D tempTexture = TextureLoader.SyncloadTexture(pathStr);
            if (tempTexture != null)
            {
                // The size is computed from the widget's current size before the new texture is
                // assigned.
                Vector3 finalSize=CommonHelper.UIHelps.RatioAspectKeepAutoScale(new Vector2(m_bg.width, m_bg.height), 1.01f);
                m_bg.mainTexture = tempTexture;
                m_bg.width = (int)finalSize.x;
                m_bg.height = (int)finalSize.y;
            }
        }
    }

    /// <summary>
    /// Uses the larger of the width and height ratios, so the texture covers the screen and
    /// overflows on the other axis, plus 0.01 extra: a 1024x768 texture on a 1280x720 screen gives
    /// 1.25 and 0.9375, so scale 1.26. Screen pixels are converted to UI units with the root's
    /// pixelSizeAdjustment, or 1 without a UIRoot.
    /// </summary>
    private void Resize()
    {
        if (m_bg != null)
        {
            UIRoot root = (Common.UIManager.Instance.root).GetComponent<UIRoot>();
            float pixelAdjust = root == null ? 1f : root.pixelSizeAdjustment;
            Vector3 screenSize = new Vector3(Screen.width * pixelAdjust, Screen.height * pixelAdjust);
            float wScale = screenSize.x / m_bg.width;
            float hScale = screenSize.y / m_bg.height;
            float temp = wScale > hScale ? wScale : hScale;
            temp += 0.01f;
            m_bg.transform.localScale = new Vector3(temp,temp,1);
            ULogFile.sharedInstance.Log("set scale "+temp);
        }
    }

    private void UnLoadTexture()
    {
        if (m_bg != null)
        {
            CommonHelper.UIHelps.UnloadTexture(ref m_bg);
        }
    }
}
