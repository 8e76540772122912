/*
 * Preloads the login assets listed in LoginConf a few at a time and later releases them. All four
 * lists are walked as one sequence through the single counter m_nowNum, and ChooseLoadStage maps
 * that counter to a stage. Turning enable on resets the counter, and after that each Update loads
 * up to three items; setting end to true loads everything left in a single call. When the counter
 * reaches the total, loading switches itself off, loads StartGamePanel and runs m_action once.
 */
using UnityEngine;
using System;
using PelroTo;

public class LoginResSyncLoadManager : Singleton<LoginResSyncLoadManager>
{
    /// <summary>
    /// Declaration order matches the load order, and Undefine means no stage is chosen.
    /// </summary>
    enum LoadStage
    {
        Undefine = 0,
        Model,
        VFX,
        Sounds,
        Panel
    }
    
    // 步长值
    const int m_everyFrameLoadNum = 3;
    bool m_enable = false;
    /// <summary>
    /// Turning it on from off reloads the lists and restarts the count at zero. Turning it on at
    /// any time marks the assets for ClearAllLoginAssets.
    /// </summary>
    public bool enable
    {
        get
        {
            return m_enable;
        }
        set
        {
            if (value && !m_enable)
            {
                ReadyToLoad();
            }
            m_enable = value;

            if (enable)
            {
                m_isLoadAssets = true;
            }
        }
    }

    bool loadedUIBundle = false;

    bool m_end = false;
    /// <summary>
    /// Setting true forces one Update that finishes every remaining item: ToGetLoadCount stops
    /// limiting per call, and FreshStage moves to the next stage within that same call. The
    /// resource structure load runs only on the first true.
    /// </summary>
    public bool end
    {
        get
        {
            return m_end;
        }
        set
        {
            m_end = value;
            if (m_end)
            {
                Update();
            }

            if (value && !loadedUIBundle)
            {
                loadedUIBundle = true;
                ResourcesManager.sharedInstance.LoadResourcesStruction(null);
            }
        }
    }

    // 加载结束后的回调
    public Action m_action;

    bool m_isLoadAssets;
    int m_allNum;
    /// <summary>
    /// Position in the combined list; it counts every entry tried, including empty ones.
    /// </summary>
    int m_nowNum;
    LoadStage m_nowLoadState;
    string[] m_panels;
    string[] m_models;
    string[] m_vfx;
    string[] m_sounds;

    public override void Initialize() { }

    public override void Uninitialize() { }
    
    /// <summary>
    /// Without end, each call stays in one stage even when fewer than three items remain there,
    /// because FreshStage leaves the stage unchanged; the next call moves on.
    /// </summary>
    public void Update()
    {
        if (m_enable)
        {
            ChooseLoadStage();
            if (m_nowLoadState == LoadStage.Model)
            {
                LoadModel();
                FreshStage();
            }
            if (m_nowLoadState == LoadStage.VFX)
            {
                LoadVFX();
                FreshStage();
            }
            if (m_nowLoadState == LoadStage.Sounds)
            {
                LoadSounds();
                FreshStage();
            }
            if (m_nowLoadState == LoadStage.Panel)
            {
                LoadPanel();
                FreshStage();
            }
        }
    }

    void FreshStage()
    {
        if (m_end)
        {
            ChooseLoadStage();
        }
    }

    /// <summary>
    /// With 25 models and 29 effects, m_nowNum 24 gives Model, 25 to 53 give VFX, and 54 starts
    /// Sounds. Nothing happens while the models, effects or sounds list is null.
    /// </summary>
    void ChooseLoadStage()
    {
        if (m_models != null &&
            m_vfx != null &&
            m_sounds != null)
        {
            int modelsLength = m_models.Length;
            int vfxLength = m_vfx.Length;
            int soundsLength = m_sounds.Length;
            int panelLength = m_panels.Length;

            if (m_nowNum < modelsLength)
            {
                m_nowLoadState = LoadStage.Model;
            }
            else if (m_nowNum >= modelsLength && m_nowNum < modelsLength + vfxLength)
            {
                m_nowLoadState = LoadStage.VFX;
            }
            else if (m_nowNum >= modelsLength + vfxLength && m_nowNum < modelsLength + vfxLength + soundsLength && m_nowNum < m_allNum)
            {
                m_nowLoadState = LoadStage.Sounds;
            }
            else if (m_nowNum >= modelsLength + vfxLength + soundsLength && m_nowNum < m_allNum)
            {
                m_nowLoadState = LoadStage.Panel;
            }
            else if (m_nowNum >= m_allNum)
            {
                enable = false;
                ResetData();
                string path = PelnoTra.EquipTool.MakeLoginPanelPath("StartGamePanel");
                ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(path);
                if (m_action != null)
                {
                    // The callback is cleared after it runs, so it fires once per completed load.
                    m_action();
                    m_action = null;
                }
            }
        }
    }

    void ResetData()
    {
        m_nowLoadState = LoadStage.Undefine;
        // Goes through the end setter, which with false neither updates nor loads the resource
        // structure.
        end = false;
        m_nowNum = 0;
    }
    
    /// <summary>
    /// Converts the global counter to an index within the current stage. For example, m_nowNum 30
    /// in the VFX stage is effect index 5 (30 - 25).
    /// </summary>
    int CountNumToStage()
    {
        int stageOffset = 0;
        if (m_nowLoadState == LoadStage.Model)
        {
            stageOffset = m_nowNum;
        }
        else if (m_nowLoadState == LoadStage.VFX)
        {
            stageOffset = m_nowNum - m_models.Length;
        }
        else if (m_nowLoadState == LoadStage.Sounds)
        {
            stageOffset = m_nowNum - (m_models.Length + m_vfx.Length);
        }
        else if (m_nowLoadState == LoadStage.Panel)
        {
            stageOffset = m_nowNum - (m_models.Length + m_vfx.Length + m_sounds.Length);
        }

        return stageOffset;
    }

    /// <summary>
    /// Normally returns m_everyFrameLoadNum, or fewer at the end of a stage: 25 models with the
    /// counter at 24 gives 1. When end is set, it returns everything left in the stage.
    /// </summary>
    int ToGetLoadCount(int length)
    {
        int loadCount = 0;
        int lastnum = CountNumToStage();

        if (m_end)
        {
            loadCount = length - lastnum;
        }
        else
        {
            if (length - lastnum < m_everyFrameLoadNum)
            {
                loadCount = length - lastnum;
            }
            else
            {
                loadCount = m_everyFrameLoadNum;
            }
        }
        return loadCount;
    }

    // 加载界面资源
    void LoadPanel()
    {
        if (m_panels != null)
        {
            int loadCount = ToGetLoadCount(m_panels.Length);
            int lastnum = CountNumToStage();
            for (int i = lastnum; i < lastnum + loadCount; i++)
            {
                // The counter advances for every entry even if nothing loads, so progress always
                // reaches m_allNum.
                m_nowNum++;
                SyncLoadPanel(m_panels[i]);
            }
        }
    }

    private void SyncLoadPanel(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(PelnoTra.EquipTool.MakeLoginPanelPath(path));
        }
    }
    // 加载模型
    void LoadModel()
    {
        if (m_models != null)
        {
            int loadCount = ToGetLoadCount(m_models.Length);
            int lastnum = CountNumToStage();
            for (int i = lastnum; i < lastnum + loadCount; i++)
            {
                m_nowNum++;
                SyncLoadModel(PelnoTra.EquipTool.MakeLoginSyncModelPath(m_models[i]));
            }
        }
    }

    void LoadVFX()
    {
        if (m_vfx != null)
        {
            int loadCount = ToGetLoadCount(m_vfx.Length);
            int lastnum = CountNumToStage();
            for (int i = lastnum; i < lastnum + loadCount; i++)
            {
                m_nowNum++;
                SyncLoadVFX(PelnoTra.EquipTool.MakeLoginSyncVFXPath(m_vfx[i]));
            }
        }
    }

    void LoadSounds()
    {
        if (m_sounds != null)
        {
            int loadCount = ToGetLoadCount(m_sounds.Length);
            int lastnum = CountNumToStage();
            for (int i = lastnum; i < lastnum + loadCount; i++)
            {
                m_nowNum++;
                SyncLoadSound(m_sounds[i]);
            }
        }
    }

    void SyncLoadSound(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            UniSoundSystem.sharedInstance.PrepareSoundFX(str, true);
        }
    }

    void ReadyToLoad()
    {
        m_panels = LoginConf.panels;
        m_models = LoginConf.models;
        m_vfx = LoginConf.vfx;
        m_sounds = LoginConf.sounds;

        ResetData();

        m_allNum = m_models.Length + m_vfx.Length + m_sounds.Length + m_panels.Length;
    }

    /// <summary>
    /// Starts an instantiating load and unloads the created instance in its callback. The counter
    /// has already advanced before the load reports back.
    /// </summary>
    void SyncLoadModel(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            GameAssetsLoader.LoadModelFromFileAsync(path,
                (resholder) =>
                {
                    if (resholder)
                    {
                        Transform trans = resholder.go.transform;
                        GameAssetsLoader.Unload(ref trans);
                    }
                }, AssetLoadOption.InstantiatePrefab);
        }
    }

    void SyncLoadVFX(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            VFXManager.Instance.PreloadPrefab(path);
        }
    }

    /// <summary>
    /// Runs only if enable has been set since the last clear. It resets the effect pool's cull
    /// settings, releases UI, trims unused effect pools, and clears the sounds' immortal flag.
    /// </summary>
    public void ClearAllLoginAssets()
    {
        if (m_isLoadAssets)
        {
            PelnoTra.ModelPathMan.ResetPoolCullSettings(
                VFXManager.Instance.pool);

            UnloadUI();
            UnLoadVFX();
            UnLoadSound();
            m_isLoadAssets = false;
        }
    }

    /// <summary>
    /// Besides the listed panels, this also releases three login atlases and two fixed panel paths.
    /// </summary>
    void UnloadUI()
    {
        if (m_panels != null)
        {
            for (int i = 0; i < m_panels.Length; i++)
            {
                string path = m_panels[i];
                if (!string.IsNullOrEmpty(path))
                {
                    ResourcesManager.sharedInstance.UnloadUIAsset(PelnoTra.EquipTool.MakeLoginPanelPath(path));
                }
            }
        }

        // 图片
        ResourcesManager.sharedInstance.UnloadUIAsset("Default/UI/Atlas/LoginUI_0");
        ResourcesManager.sharedInstance.UnloadUIAsset("Default/UI/Atlas/LoginUI_1");
        ResourcesManager.sharedInstance.UnloadUIAsset("Default/UI/Atlas/LoginUI_2");

        ResourcesManager.sharedInstance.UnloadUIAsset("Default/UI/LoginProccessPanel/StartGamePanel");
        ResourcesManager.sharedInstance.UnloadUIAsset("Default/UI/LoadingPage/UpdatingPanel");

    }

    void UnLoadModel()
    {
        PelroTo.GameAssetsLoader.TrimUnusedPrefabPools();
    }

    void UnLoadVFX()
    {       
        VFXManager.Instance.TrimUnusedPrefabPools();
    }

    void UnLoadSound()
    {
        if (m_sounds != null)
        {
            for (int i = 0; i < m_sounds.Length; i++)
            {
                string path = m_sounds[i];
                if (!string.IsNullOrEmpty(path))
                {
                    UniSoundSystem.sharedInstance.SetSoundFXImmortal(path, false);
                }
            }
        }
    }

}
