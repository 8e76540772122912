/*
 * While the World state is active and the power-saving option is on, lowers the target frame rate
 * after 180 seconds without input. On the next input it restores the frame rate and the screen
 * brightness captured by Create. Create must run before Tick, which is called repeatedly; Destroy
 * puts the captured brightness back.
 */
using Common;
using Common.GameManager;
using Database;
using UnityEngine;

public static class PowerSaver
{
    // seconds without user input before the power saving starts
    private const float KDarkScreenTime = 180f;
    // min brightness of screen
    private const float KMinBrightnessOfScreen = 0.1f;
    // min fps
    private const int KMinFps = 10;

    /// <summary>
    /// Frame rate used normally and restored after an idle period.
    /// </summary>
    private static int m_targetFPS = ClientProxy.normalMaxTargetFrame;
	// screen brightness
    private static float m_oriScreenBrightness = 1.0f;
    /// <summary>
    /// Time.time of the last input. Starting at 0 lets saving begin 180 seconds after startup if
    /// nothing is touched.
    /// </summary>
    private static float m_lastTouchTime = 0;
    private static float m_lastAjustTime = 0f;
    /// <summary>
    /// Keeps the tips panel from being reopened on every step of one idle period.
    /// </summary>
    private static bool m_isTips = false;
    
    public static void Create()
    {
        Application.targetFrameRate = m_targetFPS;
        m_oriScreenBrightness = PlatformHelper.DeviceSetting.screenBrightness;
    }
    public static void Destroy()
    {
        PlatformHelper.DeviceSetting.screenBrightness = m_oriScreenBrightness;
    }

    public static void Tick()
    {
        var sceneManager = GameSceneManager.sharedInstance;
        IGameScene scene = sceneManager != null ? sceneManager.GetCurrentTickScene() : null;
        var state = scene != null ? scene.GetCurrentState() as GameStateBase : null;
        if ( state != null && state.GetStateId() == GameStateId.World )
        {
            DetectUserActivity();
        }
    }
    private static void DetectUserActivity()
    {
        if ( !PowerSavingTips.m_isOpenPowerSaving )
        {
            return;
        }

        // Restore light if we see any user input
        if ( Input.anyKeyDown || Input.touchCount > 0 )
        {
            // Restores only when the idle period had passed 180 seconds. A held touch counts on
            // every frame, so it keeps resetting the timer.
            if ( Time.time - m_lastTouchTime > KDarkScreenTime )
            {
                Application.targetFrameRate = m_targetFPS;
                PlatformHelper.DeviceSetting.screenBrightness = m_oriScreenBrightness;
                ULogFile.sharedInstance.Log( "restore light & fps screenBrightness = " + m_oriScreenBrightness +
                                             ", targetFrameRate = " + m_targetFPS );
            }
            m_lastTouchTime = Time.time;
            m_isTips = false;
            PowerSavingTips.Close();
        }
        // Lower the frame rate when no user activity last 3 minutes.
        // Make devices low power-consumption status.
        if ( Time.time - m_lastTouchTime > KDarkScreenTime
            && Time.time - m_lastAjustTime > 0.2f
            && Application.targetFrameRate > KMinFps )
        {
            m_lastAjustTime = Time.time;
            float brightness = PlatformHelper.DeviceSetting.screenBrightness - 0.01f;
            brightness = ( brightness < KMinBrightnessOfScreen ) ? KMinBrightnessOfScreen : brightness;
            // Steps the frame rate down by one, at most once every 0.2 seconds, and never below
            // 10. Starting from 30 it takes 20 steps, at least 4 seconds, to reach 10.
            int Fps = Application.targetFrameRate - 1;
            Fps = ( Fps >= KMinFps ) ? Fps : KMinFps;
            Application.targetFrameRate = Fps;
            if ( m_isTips == false )
            {
                m_isTips = true;
                PowerSavingTips.Open();
            }
        }
    }
}
