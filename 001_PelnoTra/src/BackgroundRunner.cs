/*
 * Bridges app lifecycle and system events into the game. Heartbeat calls drive the current scene's
 * update, and pausing and resuming stop and restart the login heartbeater. Memory warnings are
 * re-emitted as a game signal, which OnMemoryWarning handles by sweeping caches. Create must run
 * before those signal handlers can be reached, and Destroy removes the same two subscriptions.
 */
using UnityEngine;
using Common;
using Network;
using Debug = UnityEngine.Debug;

using Locale;
using Game;

public static class BackgroundRunner
{
    public static void Create()
    {
        Sig.NetCondition.slot_NetConditionChanged += OnNetCondChanged;

        Sig.System.slot_MemoryWarning += OnMemoryWarning;
    }

    public static void Destroy()
    {
        Sig.System.slot_MemoryWarning -= OnMemoryWarning;

        Sig.NetCondition.slot_NetConditionChanged -= OnNetCondChanged;        
        
    }

    /// <summary>
    /// Nothing runs when no scene is current; the frame time comes from Time.deltaTime, not from
    /// param.
    /// </summary>
    public static void OnHeartbeat( string param )
    {
        if ((null != GameSceneManager.curScene))
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            GameSceneManager.curScene.OnUpdate(deltaTime);
        }        
    }

    public static void OnAppResignActive(string param)
    {
        ULogFile.sharedInstance.Log("OnAppResignActive");
        LoginLogic.StopHeartBeater();
    }

    public static void OnAppBecomeActive(string param)
    {
        ULogFile.sharedInstance.Log(string.Format("OnAppBecomeActive: deltaTime = {0}", Time.deltaTime));
        Singleton<LoginLogic>.Instance.ReStartHeartBeaterFromBackgroundRunner();
        Game.Sig.System.emit_AppBecomeActiveFromBackground();
    }

    public static void OnReceiveMemoryWarning(string param)
    {
        // This reaches OnMemoryWarning only through the subscription made in Create.
        Game.Sig.System.emit_MemoryWarning();
    }

    /// <summary>
    /// Time.time of the last handled warning. Because it starts at 0, warnings in the first three
    /// seconds are ignored; after one at 10s, a warning at 12s is skipped (13 is not below 12) and
    /// one at 13.5s is handled.
    /// </summary>
    private static float __lastMemoryWarningTime__ = 0f;
    public static void OnMemoryWarning()
    {            
        // 3秒钟之内不连续清理
        if (__lastMemoryWarningTime__ + 3 < Time.time)
        {
            __lastMemoryWarningTime__ = Time.time;
            
            // 低内存时，清特效、模型、音效
            if (Singleton<PelroTo.VFXManager>.valid)
            {
                // 先是std模式下清cache
                Singleton<PelroTo.VFXManager>.Instance.Sweep(false);
                PelroTo.GameAssetsLoader.Sweep(false);
                Database.DBLoadedItems.Sweep(false);
                UniSound.UniSoundBuffer.Sweep(true);

                // This class never clears _resLODlower, so the quality level is lowered at most
                // once per run.
                if (!_resLODlower)
                {
                    _resLODlower = true;
                    Common.CommonHelper.QualitySettingsEx.SetQualitySettings("AresEighth");
                }

                if (Singleton<LocalVersion>.Instance != null && Singleton<LocalVersion>.Instance.developer)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(LocaleTextDef_SideBarChat.UI2020081815691071) + Common.MemoryInfoPlugin.GetFreeMemoryString(), null, null, 0, MsgPriority.Low);
                }
            }                      
        }          
    }


    static bool _resLODlower = false;

    /// <summary>
    /// Whenever the network condition changes, the current socket handle is passed to the platform
    /// plugin; nothing happens when no Networker exists.
    /// </summary>
    private static void OnNetCondChanged( Network.SocketClient.Status condition)
    {
        Network.Networker netMgr = Network.Networker.Instance;
        if (null == netMgr)
            return;


        var handle = netMgr.socketHandle;

        PlatformHelper.MacInfoPlugin.SetNetHandle(handle, (int)NetMessageDef.NMD_y, (sbyte)6);

        
    }
}
