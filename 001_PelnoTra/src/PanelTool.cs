/*
 * Static helpers for the login and role-selection screens. They size a background sprite to cover
 * the screen, show the role-selection background scene with its lightmap and camera, and open and
 * close the waiting, scene-view and updating panels. They also remember which role the player last
 * chose, as a PlayerPrefs string keyed by the stored account name plus "PreID": WriteRecordRoleID
 * stores it, and the default-selection methods read it back to pick a list index, falling back to
 * 0. Panels are taken from SinglePanelMgr when shown and looked up through UIManager when closed.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Network.Messages;
using PelnoTra;

public static class PanelTool
{
    private const string _selectPLayerLightMap = "Assets/LightMaps/landing3/LightmapFar-0";
    private const string _Login3DLightmap = "Default/Texture/LightmapFar-0";
    #region 背景图铺满屏幕
    /// <summary>
    /// Enlarges the sprite by a factor a = activeScale + 0.2, plus 10a, so it covers the screen
    /// while keeping its aspect ratio h = height / width. For a 1024x512 sprite on a 1920x1080
    /// screen, h = 0.5 is below 0.5625, so height follows the screen: with a = 1.2, width = 1080 /
    /// 0.5 * 1.2 + 12 = 2604 and height = 1080 * 1.2 + 12 = 1308.
    /// </summary>
    public static void FitBackgroud(UISprite Bg)
    {
        float a = Common.CommonHelper.UIHelps.activeScale + 0.2f;
        if (Bg != null)
        {
            float h = (float)Bg.height / (float)Bg.width;
            float h2 = (float)Screen.height / (float)Screen.width;
            // An image taller than the screen is fitted to the screen width and a wider one to the
            // screen height; the other side is derived from h.
            if (h > h2)
            {
                if (h > 0f)
                {
                    Bg.height = (int)((float)Screen.width * h * a + a * 10f);
                }
                Bg.width = (int)((float)Screen.width * a + a * 10f);
            }
            else
            {
                // Skips the ratio-derived side when h is not positive, which avoids dividing by
                // zero in this branch.
                if (h > 0f)
                {
                    Bg.width = (int)((float)Screen.height / h * a + a * 10f);
                }
                Bg.height = (int)((float)Screen.height * a + a * 10f);
            }
        }
    }
    #endregion

    #region 创建/选择背景处理
    // 创建和选择角色背景的查找和加载
    public static GameObject FindCreatAndSelectBg(bool isCreateIfNull)
    {
        // When the scene object exists, applies its lightmap, enables its BgCamera and removes
        // that camera's AudioListener; when it is missing, returns null and changes nothing.
        GameObject creatAndSelectBg = GameObject.Find("SceneRoot/CreatePlayerBg");

        if (creatAndSelectBg != null)
        {
            LoadCreatAndSelectBgLightMap(_selectPLayerLightMap);
            OpenCreatAndSelectBgCamera(creatAndSelectBg);

            Camera bgCamera = creatAndSelectBg.transform.Find("BgCamera").GetComponent<Camera>();
            if (bgCamera != null)
            {
                AudioListener listener = bgCamera.gameObject.GetComponent<AudioListener>();
                if (listener != null) { GameObject.Destroy(listener); }
            }
            Camera worldCamera = Singleton<Common.UIManager>.Instance.Camera3D;
        }

        return creatAndSelectBg;
    }

    private static void OpenCreatAndSelectBgCamera(GameObject creatAndSelectBg)
    {
        OpenOrCloseCreatAndSelectBgCamera(creatAndSelectBg, true);
    }

    public static void CloseCreatAndSelectBgCamera(GameObject creatAndSelectBg)
    {
        OpenOrCloseCreatAndSelectBgCamera(creatAndSelectBg, false);
    }

    private static void OpenOrCloseCreatAndSelectBgCamera(GameObject creatAndSelectBg, bool openOrClose)
    {
        if (creatAndSelectBg != null)
        {
            Transform creatAndSelectCameraTran = creatAndSelectBg.transform.Find("BgCamera");
            if (creatAndSelectCameraTran != null)
            {
                creatAndSelectCameraTran.gameObject.SetActive(openOrClose);
            }
        }
    }
    // 加载灯光贴图
    public static void LoadCreatAndSelectBgLightMap(string lightmapName)
    {
        // The callback applies the loaded asset as the sole lightmap, and only when it is a
        // Texture2D.
        ResourcesManager.sharedInstance.SyncLoadAsset(lightmapName, AssetsUtils.m_extExr, (UnityEngine.Object action) =>
        {
            var lightmap = action as Texture2D;
            if(lightmap != null)
            {
                List<Texture2D> lightmaps = new List<Texture2D>(1) { lightmap };
                PelnoTra.Scene.ApplyLightMap(lightmaps, null);
            }
        },AresResources.ClassesType.LIGHTMAP);
    }

    public static void LoadLogin3DLightmap()
    {
        // Loads from Resources rather than through the asset manager, and logs the path when no
        // texture is found.
        Texture2D lightmap = Resources.Load(_Login3DLightmap) as Texture2D;
        if (lightmap)
        {
            List<Texture2D> lightmaps = new List<Texture2D>(1) { lightmap };
            PelnoTra.Scene.ApplyLightMap(lightmaps, null);
        }
        else
        {
            Common.ULogFile.sharedInstance.Log("can not load texture at: {0}", _Login3DLightmap);
        }
    }

    #endregion

    /// <summary>
    /// 在cameraUI上面添加不响应面板
    /// </summary>
    /// <param name="isMask">是否屏蔽点击</param>
    public static void Mask_Panel(float time = 10f, bool isMask = true)
    {
        // isMask sets both the root collider and the background collider, so false shows the panel
        // while letting clicks pass through it.
        var panel = Singleton<SinglePanelMgr>.Instance.WaitingPanel;
        if (panel != null)
        {
            panel.SetParameters(time);
            if (!isMask)
            {
                var bc = panel.transform.GetComponent<BoxCollider>();
                if (bc != null) { bc.enabled = false; }

                bc = panel.transform.Find("Anchor/Offset/Background").GetComponent<BoxCollider>();
                if (bc != null) { bc.enabled = false; }
            }
            else 
            {
                var bc = panel.transform.GetComponent<BoxCollider>();
                if (bc != null) { bc.enabled = true; }

                bc = panel.transform.Find("Anchor/Offset/Background").GetComponent<BoxCollider>();
                if (bc != null) { bc.enabled = true; }
            }
        }
    }

    /// <summary>
    /// 在cameraUI上面取消/关闭面板
    /// </summary>
    public static void UN_MaskPanel()
    {
        // Tolerates a missing UIManager instance and closes only a WaitingPanel that is already
        // open.
        var panel =  Singleton<Common.UIManager>.Instance != null ? Singleton<Common.UIManager>.Instance.FindUISceneByType<WaitingPanel>():null;
        if (panel != null)
            panel.ClosePanel();
    }

    /// <summary>
    /// 设置物体到摄像机空间
    /// </summary>
    /// <param name="targetGo">目标物体(例如人物和戒指）</param>
    /// <param name="position">目的位置</param>
    /// <param name="layer">摄像机渲染层</param>
    private static void SetMessageBoxIn3DCamrea(Transform targetGo, Vector3 position, int layer = -1)
    {
        if (targetGo != null)
        {
            // A layer of -1 leaves the layers of the hierarchy unchanged.
            if (layer != -1)
            {
                Common.UnityUtils.SetLayerRecursively(targetGo, layer);
            }
            targetGo.localPosition = position;
        }
    }


    /// <summary>
    /// 设置模型到3D摄像机空间
    /// </summary>
    /// <param name="Obj">角色Transform</param>
    public static void ModifyPlayerLayer(Transform Obj)
    {
        if (Obj != null)
        {
            Common.UnityUtils.SetLayerRecursively(Obj, PelroTo.LayerUtils.UIRole);
        }
    }
    #region 显示场景信息界面
    public static SceneViewPanel ShowSceneViewPanel(UIEventListener.VoidDelegate deleFunc, string msg = null)
    {
        SceneViewPanel panel = Singleton<SinglePanelMgr>.Instance.sceneViewPanel;
        if (panel != null)
        {
            if (deleFunc != null)
            {
                // Assigning onClick replaces any earlier close handler rather than adding another.
                UIEventListener.Get(panel.m_ButtonClose).onClick = deleFunc;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                panel.SetMsgs(msg);
            }
            return panel;
        }
        return null;
    }

    public static void CloseSceneViewPanel()
    {
        SceneViewPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<SceneViewPanel>();
        if (panel != null)
        {
            panel.ClosePanel();
        }
    }
    #endregion

    public static void PlayAnimation(Animation animation, string animationName)
    {
        AnimationState state = animation[animationName];
        if (state != null)
        {
            // Speeds up only a state still at exactly 1, so repeated calls leave it at 1.1 instead
            // of compounding.
            if (state.speed == 1f)
            {
                state.speed = state.speed * 1.1f;
            }
            state.wrapMode = WrapMode.Once;
            animation.Play(animationName);
        }
    }

    /// <summary>
    /// Falls back to the first role when no recorded role id matches, so a non-null list must hold
    /// at least one entry.
    /// </summary>
    public static UserPlayerData DefaultSelectRoleData(List<UserPlayerData> RoleDataList)
    {
        if (RoleDataList != null)
        {
            int defaultIndex = -1;
            defaultIndex = LoadRecordRoleIndexIfExist(RoleDataList);
            return RoleDataList[defaultIndex == -1 ? 0 : defaultIndex];
        }
        return null;
    }

    public static int SetDefaultSelectRole(List<UserPlayerData> RoleDataList)
    {
        int defaultIndex = -1;
        defaultIndex = LoadRecordRoleIndexIfExist(RoleDataList);
        return defaultIndex == -1 ? 0 : defaultIndex;
    }

    //加载默认角色索引
    private static int LoadRecordRoleIndexIfExist(List<UserPlayerData> RoleDataList)
    {
        ulong preID = SeekRoleIDOfTheAccount();
        if (preID != 0)
        {
            return MatchRoleAccordingID(preID, RoleDataList);
        }
        else
        {
            return -1;
        }
    }

    private static int MatchRoleAccordingID(ulong defaultRoleID, List<UserPlayerData> RoleDataList)
    {
        if (RoleDataList != null)
        {
            for (int i = 0; i < RoleDataList.Count; i++)
            {
                if (RoleDataList[i].m_roleID == defaultRoleID)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    //获取角色选择的Roleid
    public static ulong SeekRoleIDOfTheAccount()
    {
        // A missing or unparsable value yields 0, which callers treat as no recorded role.
        string preSelectID = PlayerPrefs.GetString(BuildPreRoleIDStr());
        ulong preSelectRoleID = 0;
        if (!string.IsNullOrEmpty(preSelectID))
        {
            ulong.TryParse(preSelectID, out preSelectRoleID);
        }
        return preSelectRoleID;
    }

    /// <summary>
    /// For a stored account name abc the key is abcPreID, so each account remembers its own role.
    /// </summary>
    public static string BuildPreRoleIDStr()
    {
        StringBuilder tempSb = Common.StringUtils.newStringBuilder;
        tempSb.Append(PlayerPrefs.GetString(GamePlayerSettings.Player_string_Account.ToString()));
        tempSb.Append("PreID");
        return tempSb.ToString();
    }
    //保存上次的PlayerID
    public static void WriteRecordRoleID(ulong roleID)
    {
        PlayerPrefs.SetString(BuildPreRoleIDStr(), roleID.ToString());
        // Save writes the preference to disk immediately.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// true reconfigures the updating panel to a title-only Welcome view without a progress bar,
    /// and false closes it. The memory cache is logged at each step, and any exception is caught
    /// and ignored.
    /// </summary>
    public static void MaskUpdatingPanel(bool set = true)
    {
        try
        {
            if (set)
            {
                ResourcesUtils.PrintMemoryCache("MaskUpdatingPanel Start.");
                UpdatingPanel panel = Singleton<SinglePanelMgr>.Instance.updatingPanel;
                if (panel != null)
                {
                    ResourcesUtils.PrintMemoryCache("MaskUpdatingPanel Got.");
                    panel.HideLabels();
                    panel.ShowProgressBar(false);
                    panel.SetTitle("Welcome");
                    ResourcesUtils.PrintMemoryCache("MaskUpdatingPanel Show.");
                }
            }
            else
            {
                Common.CommonHelper.UIHelps.CloseOpenedUIPanel<UpdatingPanel>();
            }
        }
        catch (System.Exception)
        {
        }
    }
}
