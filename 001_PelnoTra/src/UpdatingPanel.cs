/*
 * Shows download progress during an update. Awake finds the labels, adds the progress bar under
 * its anchor, and loads and scales a full-screen background, and Start closes any open
 * LoadingPanel. Callers fill in the version labels, title, prompt and total size, then set
 * m_bInited. From then on, each Update calls ValueGeter before reading m_fCurrentSize and redraws
 * the bar and the size text. The title label is rewritten every frame from the stored string plus
 * a cycling ellipsis, so it has to be set through SetTitle.
 */
using UnityEngine;

using Common;
using CommonHelper = Common.CommonHelper;


//管理是否正在更新相关的所有panel
public class UpdatingPanel : UIScene
{
    private const string ms_newProgressBarPrefanPath = "Default/UI/LoadingPage/NewProgressBar";

    private const string msr_bgTexture = "Default/Texture/defaultLoading";

    private GameObject m_progressBarPrefab;

    private GameObject m_progressAnchor;

    /// <summary>
    /// Divisor for the bar fraction in Update; stays 1 until SetTotalUpdateSize is called.
    /// </summary>
    public float m_fTotalSize = 1;                //文件总大小

    private string m_fTotalSizeM = string.Empty;   //用于进度条显示的总大小文本

    public float m_fCurrentSize;        //当前已经下载到的大小（可能压缩过）

    private GameObject m_currentVersion;    //当前使用的版本

    private GameObject m_serverVersion;     //服务器上的版本

    private GameObject m_downloadInfo;  //当前下载大小

    private GameObject m_versionInfo;   //版本显示

    private GameObject m_currentVersionTitle;

    private GameObject m_serverVersionTitle;

    private UIProgressBar m_progressBarObj;

    private UILabel m_currentSize;  //当前下载大小

    private UILabel m_title;    //文件名标题

    private UILabel m_prompt;   //下载失败时的消息提示

    private string m_dot = string.Empty;

    private string m_titleStr = string.Empty;

    public delegate void GetValue();

    public GetValue ValueGeter;

    /// <summary>
    /// Update touches the bar and the size label only while this is true; callers set it.
    /// </summary>
    public bool m_bInited = false;

    private UITexture m_bg;

    /// <summary>
    /// Frame count that drives the title's ellipsis animation.
    /// </summary>
    private int m_frameCounter = 0;

    private void Awake()
    {
        m_downloadInfo = GetChild("DownloadInfo");
        m_versionInfo   = GetChild("VersionInfo");
        m_progressAnchor = GetChild("ProgressBarAnchor");

        m_currentSize   = GetChild("DownloadInfo/CurrentSize").GetComponent<UILabel>();
        m_title         = GetChild("Title").GetComponent<UILabel>();
        m_prompt        = GetChild("Prompt").GetComponent<UILabel>();
		
        m_currentVersion = GetChild("VersionInfo/CurrentVersion");
        m_serverVersion  = GetChild("VersionInfo/ServerVersion");
		
        m_currentVersionTitle   = GetChild("VersionInfo/CurrentVersionTitle");
        m_serverVersionTitle    = GetChild("VersionInfo/ServerVersionTitle");

        m_prompt.text = string.Empty;
		
        // Adds the progress-bar prefab as a child of the anchor; InitPanel below looks up the bar
        // inside it.
        m_progressBarPrefab = NGUITools.AddChild(m_progressAnchor, ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(ms_newProgressBarPrefanPath));

        // Runs before Resize, so InitBackGroundSize enlarges the widget first and Resize then
        // scales against the enlarged size.
        InitPanel();

		Transform texture = transform.FindChild("Texture");
        if (null != texture)
        {
            m_bg = texture.GetComponent<UITexture>();
            if (null != m_bg)
            {
                m_bg.mainTexture = TextureLoader.SyncloadTexture(msr_bgTexture);
            }
        }
		Resize();
    }

	void Start()
	{
		CommonHelper.UIHelps.CloseOpenedUIPanel<LoadingPanel>();
	}

    /// <summary>
    /// Scales the background to cover the screen, using the larger of the two screen-to-texture
    /// ratios plus 0.01. Example: a 1280x720 screen at factor 1 over a 1024x768 widget gives ratios
    /// 1.25 and 0.9375, so the scale is 1.26.
    /// </summary>
    void Resize()
    {
        if (null != m_bg)
        {
            UIRoot root = UIManager.sharedInstance.root.GetComponent<UIRoot>();
            // Without a UIRoot, the screen size is used unscaled.
            float scale_factor = null == root ? 1.0f : root.pixelSizeAdjustment;
            Vector3 screen_size = new Vector3(Screen.width * scale_factor, Screen.height * scale_factor);

            float rao_w = screen_size.x / m_bg.width;
            float rao_h = screen_size.y / m_bg.height;
            float adaptive_scale = rao_w > rao_h ? rao_w : rao_h;
            float reverse_scale = rao_w < rao_h ? rao_w : rao_h;
            adaptive_scale = adaptive_scale + 0.01f;
            m_bg.transform.localScale = new Vector3(adaptive_scale, adaptive_scale, 1);

            ULogFile.sharedInstance.Log("set scale " + adaptive_scale);
        }
    }
	
	/// <summary>
	/// Releases the background texture loaded in Awake.
	/// </summary>
	protected override void OnPreDestroy()
    {
        if (null != m_bg)
        {
            CommonHelper.UIHelps.UnloadTexture(ref m_bg);
        }
    }

    private void InitPanel()
    {
        if (null != m_progressBarPrefab)
        {
            m_progressBarPrefab.transform.localPosition = new Vector3(0, 0, 0);
            m_progressBarPrefab.transform.localScale = new Vector3(1.2f, 1, 1);

            UIProgressBar progressBar = m_progressBarPrefab.GetComponentInChildren<UIProgressBar>();
            if (null != progressBar)
            {
                // The bar starts at 0.05 rather than empty; Update replaces the value once
                // m_bInited is set.
                progressBar.value = 0.05f;
                m_progressBarObj = progressBar;
            }
        }

        m_currentSize.text = "0M";
        InitBackGroundSize();
    }

    /// <summary>
    /// Enlarges the background widget to cover the screen with a 1% margin. It keeps the aspect
    /// ratio by applying the larger of the width and height factors to both sides, and truncates
    /// the results to int.
    /// </summary>
    private void InitBackGroundSize()
    {
        GameObject texture = GetChild("Texture");
        if (null != texture)
        {
            UITexture texSprite = texture.GetComponent<UITexture>();
            if (null != texSprite)
            {
                float scale = CommonHelper.UIHelps.activeScale;
                float kPova = 1.01f;
                float bgWidth = Screen.width * scale * kPova;
                float bgHeight = Screen.height * scale * kPova;
                float scaleFactor = (bgWidth / texSprite.width > bgHeight / texSprite.height)
                                    ? bgWidth / texSprite.width
                                    : bgHeight / texSprite.height;
                texSprite.width = (int)(texSprite.width * scaleFactor);
                texSprite.height = (int)(texSprite.height * scaleFactor);
            }
        }
    }

    public void SetVersionInfor(string currentVersion, string serverVersion)
    {
        GetChild("VersionInfo/CurrentVersion").GetComponent<UILabel>().text = currentVersion;
        // An empty server version makes both labels show the current version.
        GetChild("VersionInfo/ServerVersion").GetComponent<UILabel>().text = ((string.Empty == serverVersion) ? currentVersion : serverVersion);
    }
    
    public void showUpdatePatchResText()
    {
        m_currentVersionTitle.GetComponent<UILabel>().text = UpdateText.TEXT_CURRENT_PATCH_VERSION;
        m_serverVersionTitle.GetComponent<UILabel>().text = UpdateText.TEXT_NEXT_PATCH_VERSION;
    }

    public void showUpdateBaseResText()
    {
        m_currentVersionTitle.GetComponent<UILabel>().text = UpdateText.TEXT_CURRENT_BASE_VERSION;
        m_serverVersionTitle.GetComponent<UILabel>().text = UpdateText.TEXT_NEXT_BASE_VERSION;
    }

    /// <summary>
    /// totalSize is treated as bytes; for example, 5242880 gives the suffix "/5.0M", which Update
    /// appends to the current size.
    /// </summary>
    public void SetTotalUpdateSize(float totalSize)
    {
        m_fTotalSize = totalSize;
        m_fTotalSizeM = "/" + (totalSize / (1024 * 1024)).ToString("F1") + "M";
    }

    public void SetTitle(string title)
    {
        m_titleStr = title;
        m_title.text = title;
    }

    public void SetPrompt(string prompt)
    {
        m_prompt.text = prompt;
    }

	public void HideLabels()
	{
		m_downloadInfo.SetActive(false);
        m_versionInfo.SetActive(false);
	}
	
	public void ShowLabels()
	{
		m_downloadInfo.SetActive(true);
        m_versionInfo.SetActive(true);
	}

    public void HideDownloadInfo(bool hide = true)
    {
        // Looks up the UpdatingPanel known to UIManager, rebinds m_downloadInfo to that panel's
        // child and toggles it. It logs the stack when the child is missing and does nothing when
        // no panel is found.
        UpdatingPanel panel = UIManager.sharedInstance.FindUISceneByType<UpdatingPanel>();
        if (null != panel)
        {
            m_downloadInfo = panel.GetChild("DownloadInfo");
            if (m_downloadInfo != null)
            {
                m_downloadInfo.SetActive(!hide);
            }
            else
            {
                ULogFile.sharedInstance.Log(" NULL from: " + UnityEngine.StackTraceUtility.ExtractStackTrace());
            }
        }
    }
    /// <summary>
    /// Toggles only the value labels; the title labels stay as they are.
    /// </summary>
    public void ShowVersionInfo(bool bShow = true)
    {
        m_currentVersion.SetActive(bShow);
        m_serverVersion.SetActive(bShow);
    }

	public void ShowProgressBar(bool bShow = true)
	{
		if (null != m_progressAnchor)
		{
			m_progressAnchor.SetActive (bShow);
		}
	}

	void Update()
	{
        if (m_bInited)
        {
            if (null != ValueGeter)
            {
                ValueGeter();
            }
            // Fraction of bytes done; for example, 2 MB of 8 MB gives 0.25 and the label
            // "2.0M/8.0M".
            m_progressBarObj.value = m_fCurrentSize / m_fTotalSize;
            m_currentSize.text = (m_fCurrentSize / (1024 * 1024)).ToString("F1") + "M" + m_fTotalSizeM;
        }

        #region 计数更改textTitle内容
        // The dots cycle every 241 frames: one dot at 60, two at 120, three at 180, cleared once
        // the count passes 240.
        m_frameCounter++;
        if (m_frameCounter > 240)
        {
            m_frameCounter = 0;
            m_dot = string.Empty;
        }
        if (60 == m_frameCounter)
            m_dot = ".";
        else if (120 == m_frameCounter)
            m_dot = "..";
        else if (180 == m_frameCounter)
            m_dot = "...";
        
        m_title.text = string.Format("{0}{1}", m_titleStr, m_dot);
        #endregion


	}
}
