/*
 * A settings panel that lets the user adjust the active camera's follow distance, yaw and maximum
 * pitch with three sliders, choose one of three resource load modes, toggle a skill hurt display
 * flag and submit an integer FPS value. Start caches child objects by fixed hierarchy paths and
 * wires click and press handlers. It also attaches onChange delegates that map each slider's 0..1
 * value into a CameraControl field. It then calls InitObject, InitPanel, InitSlider and
 * InitBtnCheck, where InitSlider does the inverse mapping from camera fields back to slider
 * positions. Pressing a slider, or using reset, fades the background through two coroutines that
 * share the m_canFade flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HUD;
using Common;

public class CameraSetting : UIScene
{

    public static bool isBloom = false;
    public static bool isColorGrading = false;
    /// <summary>
    /// Shared by FadeIn and FadeOut: cleared while a fade tween runs and set again when it ends. A
    /// coroutine that finds it false waits before starting, and it is false on first use.
    /// </summary>
    bool m_canFade = false;
    /// <summary>
    /// Multiplier on the follow distance used by ChangeScrollVale, which clamps it so the scaled
    /// distance stays inside the camera's min/max distance.
    /// </summary>
    float m_touchScale = 1f; //zoom scale

    float m_lastBaseLength = 0; //need not for now
    float m_currentBaseLength = 0;
    int counter = 0;
    /// <summary>
    /// Yaw range used by the yaw slider delegate. InitSlider replaces these defaults with cam_yaw ±
    /// cam_yawmove from the current map setting when one exists. For example, cam_yaw 270 and
    /// cam_yawmove 45 give 225..315.
    /// </summary>
    float minYaw = 180;
    float maxYaw = 360;
    public static bool showStateBar = true;

    Camera m_camera;
    CameraControl m_cameraControl;

    GameObject m_closeBtn;
    GameObject m_resetBtn;
    GameObject m_background;

    
    GameObject m_disSlider;
    GameObject m_yawSlider;
    GameObject m_pitchSlider;

    GameObject m_disLabel;
    GameObject m_yawLabel;
    GameObject m_pitchLabel;

    GameObject m_downSwitch;
    GameObject m_resourcesSwitch;
    GameObject m_bundleSwitch;
    GameObject m_skillHurtShowSwitch;
    GameObject m_downCheck;
    GameObject m_resourcesCheck;
    GameObject m_bundleSwitchCheck;
    /// <summary>
    /// Check sprites of the three load-mode switches, in the order download, resources, bundle.
    /// SetCheckTrue treats them as a radio group.
    /// </summary>
    GameObject[] m_checks = new GameObject[3];

    /// <summary>
    /// Same UIScrollBar as the distance slider's, cached for ChangeScrollVale.
    /// </summary>
    UIScrollBar m_scollBar;
    void Start()
    {
        base.Start();

        m_camera = WorldState.activeScene.camera;
        m_cameraControl = PelnoTra.Scene.GetCameraControl();
        // FindChild returns null for a missing path, so any path here that does not match the
        // prefab throws on .gameObject.
        m_closeBtn = transform.FindChild("CenterAnchor/Button_Offset/Close_Btn").gameObject;
        m_resetBtn = transform.FindChild("CenterAnchor/Button_Offset/Reset_Btn").gameObject;
        
        m_disSlider = transform.FindChild("CenterAnchor/Slider_Offset/Dis_Slider/Slider").gameObject;
        m_yawSlider = transform.FindChild("CenterAnchor/Slider_Offset/Yaw_Slider/Slider").gameObject;
        m_pitchSlider = transform.FindChild("CenterAnchor/Slider_Offset/Pitch_Slider/Slider").gameObject;
        m_downSwitch = transform.FindChild("CenterAnchor/DownLoadCheck/Switch").gameObject;
        m_resourcesSwitch = transform.FindChild("CenterAnchor/ResourcesLoadCheck/Switch").gameObject;
        m_bundleSwitch = transform.FindChild("CenterAnchor/BundleLoadCheck/Switch").gameObject;
        m_skillHurtShowSwitch = transform.FindChild("CenterAnchor/SkillHurtShowCheck/Switch").gameObject;

        // Each switch shows its checked state through a child named "Sprite". SetCheckTrue and
        // ChangeCheckState look it up by that same name.
        m_downCheck = m_downSwitch.transform.FindChild("Sprite").gameObject;
        m_resourcesCheck = m_resourcesSwitch.transform.FindChild("Sprite").gameObject;
        m_bundleSwitchCheck = m_bundleSwitch.transform.FindChild("Sprite").gameObject;

        m_checks[0] = m_downCheck;
        m_checks[1] = m_resourcesCheck;
        m_checks[2] = m_bundleSwitchCheck;

        m_disLabel = m_disSlider.transform.FindChild("Dis_Label").gameObject;
        m_yawLabel = m_yawSlider.transform.FindChild("Yaw_Label").gameObject;
        m_pitchLabel = m_pitchSlider.transform.FindChild("Pitch_Label").gameObject;
        m_background = transform.Find("Background").gameObject;
        m_scollBar = m_disSlider.GetComponent<UIScrollBar>();

        UIEventListener.Get(m_closeBtn).onClick += OnClick_Close_Btn;
        UIEventListener.Get(m_resetBtn).onClick += OnClick_Reset_Btn;
        // NGUI passes true on press and false on release, so dragging a slider fades the
        // background out and letting go fades it back in.
        UIEventListener.Get(m_disSlider).onPress += HidePanel;
        UIEventListener.Get(m_yawSlider).onPress += HidePanel;
        UIEventListener.Get(m_pitchSlider).onPress += HidePanel;
        UIEventListener.Get(m_downSwitch).onClick += OnClickDownCheck;
        UIEventListener.Get(m_resourcesSwitch).onClick += OnClickResCheck;
        UIEventListener.Get(m_bundleSwitch).onClick += OnClickBundleCheck;
        UIEventListener.Get(m_skillHurtShowSwitch).onClick += OnClickSkillHurtShowCheck;

        UIScrollBar disScrollBar = m_disSlider.GetComponent<UIScrollBar>();
        if (disScrollBar != null)
        {
            EventDelegate disControlMethod = new EventDelegate(() =>
                {
                    if (m_disSlider != null)
                    {
                        UIScrollBar scrollBar = m_disSlider.GetComponent<UIScrollBar>();

                        if (scrollBar != null && m_cameraControl != null)
                        {
                            float min = m_cameraControl.m_followMinDistance;
                            float max = m_cameraControl.m_followMaxDistance;
                            // Linear map from slider value to distance. For example, with min 5,
                            // max 15 and value 0.3, newDis is 8 and the label reads "dis:8".
                            float newDis = (max - min) * scrollBar.value + min;
                            WriteLabel(m_disLabel,string.Format("dis:{0}",(int)newDis));
                            m_cameraControl.m_followDistance = newDis;
                            m_cameraControl.m_skipFirstSmooth = true;
                        }
                    }
                }
            );
            disScrollBar.onChange.Add(disControlMethod);
            // The load-mode check is initialised only when the distance slider has a scroll bar.
            SetDefaultCheck();

        }

        UIScrollBar yawScrollBar = m_yawSlider.GetComponent<UIScrollBar>();
        if (yawScrollBar != null)
        {

            EventDelegate yawControlMethod = new EventDelegate(() =>
                {
                    if (m_yawSlider != null)
                    {
                        UIScrollBar scrollBar = m_yawSlider.GetComponent<UIScrollBar>();

                        if (scrollBar != null && m_cameraControl != null)
                        {
                            // >:<！ m_yaw大于360 or 小于-360就回出问题，所以我在这里要转换数值
                            float angel = Mathf.Lerp(minYaw, maxYaw, scrollBar.value);
                            WriteLabel(m_yawLabel, string.Format("yaw:{0}", (int)angel));
                            m_cameraControl.m_yaw = angel;
                            m_cameraControl.m_skipFirstSmooth = true;
                        }
                    }
                }
            );
            yawScrollBar.onChange.Add(yawControlMethod);
        }

        UIScrollBar pitchScrollBar = m_pitchSlider.GetComponent<UIScrollBar>();
        if (pitchScrollBar != null)
        {

            EventDelegate pitchControlMethod = new EventDelegate(() =>
                {
                    if (m_pitchSlider != null)
                    {
                        UIScrollBar scrollBar = m_pitchSlider.GetComponent<UIScrollBar>();

                        if (scrollBar != null && m_cameraControl != null)
                        {
                            float min = 0;
                            float max = 89;
                            // Maps the slider onto 0..89 degrees and writes it to m_maxPitch. For
                            // example, 0.5 gives 44.5 and the label reads "pitch:44".
                            float angel = (max - min) * scrollBar.value;
                            WriteLabel(m_pitchLabel, string.Format("pitch:{0}", (int)angel));
                            m_cameraControl.m_maxPitch = angel;
                            m_cameraControl.m_skipFirstSmooth = true;
                        }
                    }
                }
            );
            pitchScrollBar.onChange.Add(pitchControlMethod);
        }
        // InitPanel already calls InitSlider, so the sliders are synced twice. The yaw range is
        // loaded from the map setting here, before any yaw drag can use it.
        InitObject();
        InitPanel();
        InitSlider();
        InitBtnCheck();
    }

    /// <summary>
    /// Shows the check for the current Global.LoadMode. For any other mode, no sprite is changed.
    /// </summary>
    private void SetDefaultCheck()
    {
        if (Global.LoadMode == AresResources.GAMELOADMODE.DOWNLOAD)
        {
            SetCheckTrue(m_downSwitch);
        }
        else if (Global.LoadMode == AresResources.GAMELOADMODE.RESOURCESLOAD)
        {
            SetCheckTrue(m_resourcesSwitch);
        }
        else if (Global.LoadMode == AresResources.GAMELOADMODE.BUNDLELOAD)
        {
            SetCheckTrue(m_bundleSwitch);
        }
        
    }
    /// <summary>
    /// Activates the check sprite of go and hides the other two. If go's sprite is not one of
    /// m_checks, all three are hidden.
    /// </summary>
    private void SetCheckTrue(GameObject go)
    {
        for(int i = 0;i<m_checks.Length;i++)
        {
            GameObject check = go.transform.FindChild("Sprite").gameObject;
            if(m_checks[i] == check)
            {
                m_checks[i].SetActive(true);
            }
            else
            {
                m_checks[i].SetActive(false);
            }
        }
    }
    private void OnClickDownCheck(GameObject go)
    {
        SetCheckTrue(go);
        // Global.LoadMode is static, so the chosen mode outlives this panel.
        Global.LoadMode = AresResources.GAMELOADMODE.DOWNLOAD;
    }
    private void OnClickResCheck(GameObject go)
    {
        SetCheckTrue(go);
        Global.LoadMode = AresResources.GAMELOADMODE.RESOURCESLOAD;
    }
    private void OnClickBundleCheck(GameObject go)
    {
        SetCheckTrue(go);
        Global.LoadMode = AresResources.GAMELOADMODE.BUNDLELOAD;
    }
    private void OnClickSkillHurtShowCheck(GameObject go)
    {
        // Flips the static flag and mirrors the new value on the switch's sprite.
        if (UIVariableSwitch.SkillHurtShow)
        {
            UIVariableSwitch.SkillHurtShow = false;
            ChangeCheckState(go, false);
        }
        else
        {
            UIVariableSwitch.SkillHurtShow = true;
            ChangeCheckState(go, true);
        }
    }
    private void ChangeCheckState(GameObject go, bool isCheck)
    {
        GameObject check = go.transform.FindChild("Sprite").gameObject;
        if (isCheck)
        {
            check.SetActive(true);
        }
        else
        {
            check.SetActive(false);
        }
    }

    /// <summary>
    /// Sizes the background collider to the screen in UI units, so that it covers the whole view.
    /// For example, 1280x720 at activeScale 1.5 gives 1920x1080.
    /// </summary>
    void InitPanel()
    {
        float relScale = Common.CommonHelper.UIHelps.activeScale;
        BoxCollider boxCollider = gameObject.transform.FindChild("Background").GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.center = Vector3.zero;
            boxCollider.size = new Vector3(Screen.width * relScale,Screen.height * relScale,0);
        }
        InitSlider();
    }

    /// <summary>
    /// Inverse of the slider delegates: reads the camera's current values and positions each slider
    /// and label to match.
    /// </summary>
    void InitSlider()
    {
        if (m_disSlider != null)
        {

            UIScrollBar scrollBar = m_disSlider.GetComponent<UIScrollBar>();

            if (scrollBar != null && m_cameraControl != null)
            {
                float value = m_cameraControl.m_followDistance;
                float min = m_cameraControl.m_followMinDistance;
                float max = m_cameraControl.m_followMaxDistance;

                WriteLabel(m_disLabel, string.Format("dis:{0}", (int)value));

                // A span under 1 is divided by 1 instead, which avoids dividing by zero or by a
                // tiny span. For example, a distance of 8 between 5 and 15 gives 0.3.
                if (Mathf.Abs(max - min) < 1)
                {
                    scrollBar.value = (value - min) / (1);
                }
                else
                {
                    scrollBar.value = (value - min) / (max - min);
                }
            }
        }

        if (m_yawSlider != null)
        {

            UIScrollBar scrollBar = m_yawSlider.GetComponent<UIScrollBar>();

            if (scrollBar != null && m_cameraControl != null)
            {
                Database.Mapsetting mapsetting = HUDHelper.GetCurrentMapSetting();

                float angel = m_cameraControl.m_yaw;
                float angelYawMove = 0;

                // Without a map setting, the previous yaw range is kept; on first use that is
                // 180..360.
                if (mapsetting != null)
                {
                    angelYawMove = mapsetting.cam_yawmove;
                    minYaw = mapsetting.cam_yaw - angelYawMove;
                    maxYaw = mapsetting.cam_yaw + angelYawMove;
                }

                // >:<！ m_yaw大于360 or 小于-360就回出问题，所以我在这里要转换数值
                if (angel > maxYaw)
                {
                    angel = maxYaw;
                }
                if (angel < minYaw)
                {
                    angel = minYaw;
                }
                if (Mathf.Abs(maxYaw - minYaw) < 1)
                {
                    scrollBar.value = (angel - minYaw) / (1);
                }
                else { 
                    scrollBar.value = (angel - minYaw) / (maxYaw - minYaw);

                }
                WriteLabel(m_yawLabel, string.Format("yaw:{0}", (int)angel));
            }
        }

        if (m_pitchSlider != null)
        {

            UIScrollBar scrollBar = m_pitchSlider.GetComponent<UIScrollBar>();

            if (scrollBar != null && m_cameraControl != null)
            {
                float angel = m_cameraControl.m_maxPitch;
                float min = 0;
                float max = 89;
                // Values over 89 are truncated to int and reduced modulo 90; for example, 135.7
                // becomes 45. Negatives have 90 added until they are non-negative; for example,
                // -100 becomes 80. Only the slider and label use the wrapped value, and m_maxPitch
                // is left as is.
                if (angel > 89)
                {
                    angel = (int)angel % 90;
                }
                if (angel < 0)
                {
                    while (angel < 0)
                    {
                        angel += 90;
                    }
                }
                if (Mathf.Abs(max - min) < 1)
                {
                    scrollBar.value = (angel - min) / (1);
                }
                else
                {
                    scrollBar.value = (angel - min) / (max - min);
                }
                WriteLabel(m_pitchLabel, string.Format("pitch:{0}", (int)angel));
            }
        }
    }

    /// <summary>
    /// Syncs the skill hurt switch sprite with the static flag when the panel opens.
    /// </summary>
    void InitBtnCheck()
    {
        if (UIVariableSwitch.SkillHurtShow)
        {
            ChangeCheckState(m_skillHurtShowSwitch, true);
        }
        else
        {
            ChangeCheckState(m_skillHurtShowSwitch, false);
        }
    }
    void OnClick_Close_Btn(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    void OnClick_Reset_Btn(GameObject go)
    {

        // Both fades are started in the same frame and coordinate through m_canFade. FadeIn finds
        // the flag cleared and waits, so it begins its tween only after the fade-out has had time
        // to finish. For example, with the flag set, the fade-out runs from 0 to 0.25s and the
        // fade-in starts at 0.5s.
        StartCoroutine(FadeOut(m_background, 0.25f));

        CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
        if (cameraControl != null)
        {
            Database.Mapsetting mapsetting = HUDHelper.GetCurrentMapSetting();
            if (mapsetting != null)
            {
                float newYaw = 0;

                float pitch = 0;
                newYaw = mapsetting.cam_yaw;
                pitch = mapsetting.cam_pitch;

                // The camera is reset to the map's configured pitch and yaw. Without a map setting
                // the camera is left untouched, but the sliders are still resynced below.
                cameraControl.InitialFromConfig(pitch, newYaw);
            }
        }
        
        InitSlider();

        StartCoroutine(FadeIn(m_background, 0.25f));
    }

    /// <summary>
    /// Clamps m_touchScale with a 0.5 margin inside the distance limits and then moves the distance
    /// slider and label, without writing the camera's distance. For example, with base 10, range
    /// 5..15 and scale 2, the scaled 20 exceeds 15, so the scale becomes 14.5/10 = 1.45, newDis is
    /// 14.5 and the slider is 0.95.
    /// </summary>
    void ChangeScrollVale()
    {
        if (m_scollBar != null && m_cameraControl != null)
        {

            float baseDis = m_cameraControl.m_followDistance;
            if (baseDis * m_touchScale < m_cameraControl.m_followMinDistance)
            {
                m_touchScale = (m_cameraControl.m_followMinDistance + 0.5f) / baseDis;
            }
            else if (baseDis * m_touchScale > m_cameraControl.m_followMaxDistance)
            {
                m_touchScale = (m_cameraControl.m_followMaxDistance - 0.5f) / baseDis;
            }

            float newDis = baseDis * m_touchScale;
            m_scollBar.value = (newDis - m_cameraControl.m_followMinDistance) / (m_cameraControl.m_followMaxDistance - m_cameraControl.m_followMinDistance);
            WriteLabel(m_disLabel, string.Format("dis:{0}", (int)newDis));
        }
    }

    void HidePanel(GameObject go, bool state)
    {
        if (state && m_background != null)
        {
            StartCoroutine(FadeOut(m_background, 0.25f));
        }
        if (!state && m_background != null)
        {
            StartCoroutine(FadeIn(m_background, 0.25f));
        }
    }

    /// <summary>
    /// Adds a TweenAlpha if the object has none. It waits deltatime if another fade holds the flag,
    /// then always waits deltatime before tweening alpha to 1, so the fade-in starts at least
    /// deltatime after the call.
    /// </summary>
    IEnumerator FadeIn(GameObject go, float deltatime)
    {
        TweenAlpha myFade = go.GetComponent<TweenAlpha>();

        if (myFade == null)
        {
            myFade = go.AddComponent<TweenAlpha>();
        }
        myFade.from = 0;
        if (m_canFade == false)
        {
            yield return new WaitForSeconds(deltatime);
            m_canFade = true;
        }
        m_canFade = false;
        yield return new WaitForSeconds(deltatime);
        myFade.from = 0.0f;
        TweenAlpha.Begin(go, deltatime, 1);
        yield return new WaitForSeconds(deltatime);
        m_canFade = true;
    }

    /// <summary>
    /// Waits half of deltatime only when the flag is cleared, then tweens alpha to 0 at once and
    /// sets the flag again after deltatime.
    /// </summary>
    IEnumerator FadeOut(GameObject go, float deltatime)
    {

        TweenAlpha myFade = go.GetComponent<TweenAlpha>();

        if (myFade == null)
        {
            myFade = go.AddComponent<TweenAlpha>();
        }
        myFade.from = 1;

        if (m_canFade == false)
        {
            yield return new WaitForSeconds(deltatime / 2);
            m_canFade = true;
        }

        m_canFade = false;
        TweenAlpha.Begin(go, deltatime, 0);
        yield return new WaitForSeconds(deltatime);
        m_canFade = true;
    }
    /// <summary>
    /// Does nothing when go has no UILabel. With supportEncoding enabled, NGUI interprets markup in
    /// the text.
    /// </summary>
    void WriteLabel(GameObject go, string newMsg)
    {
        UILabel m_label = go.GetComponent<UILabel>();
        if (m_label == null)
        {
            return;
        }
        m_label.supportEncoding = true;
        m_label.text = newMsg;
    }

    /// <summary>
    /// Binds the optional TestNode controls. Unlike Start, a missing child here only skips the
    /// binding.
    /// </summary>
    void InitObject()
    {
        Transform thisTrans = this.transform;
        // Get object CameraSettingPanel_TestNode_SubmitBtn's reference .
		m_CameraSettingPanel_TestNode_SubmitBtn_Transform = thisTrans.FindChild("TestNode/SubmitBtn");
        if (m_CameraSettingPanel_TestNode_SubmitBtn_Transform != null)
        {
            this.m_CameraSettingPanel_TestNode_SubmitBtn_GameObject = m_CameraSettingPanel_TestNode_SubmitBtn_Transform.gameObject;

            this.m_CameraSettingPanel_TestNode_SubmitBtn_UISprite = m_CameraSettingPanel_TestNode_SubmitBtn_Transform.GetComponent<UISprite>();
        }

        // Get object CameraSettingPanel_TestNode_Input_InputField's reference .
		m_CameraSettingPanel_TestNode_Input_InputField_Transform = thisTrans.FindChild("TestNode/Input/InputField");
        if (m_CameraSettingPanel_TestNode_Input_InputField_Transform != null)
        {
            this.m_CameraSettingPanel_TestNode_Input_InputField_GameObject = m_CameraSettingPanel_TestNode_Input_InputField_Transform.gameObject;

            this.m_CameraSettingPanel_TestNode_Input_InputField_UILabel = m_CameraSettingPanel_TestNode_Input_InputField_Transform.GetComponent<UILabel>();
        }

        // Bind event
        if (m_CameraSettingPanel_TestNode_SubmitBtn_Transform != null)
        {
            UIEventListener.Get(m_CameraSettingPanel_TestNode_SubmitBtn_Transform.gameObject).onClick += delegate(GameObject _go)
            {
                if (m_CameraSettingPanel_TestNode_Input_InputField_UILabel != null)
                {
                    int resultInt = 0;
                    string resultStr = m_CameraSettingPanel_TestNode_Input_InputField_UILabel.text;

                    // Text that is not an integer is ignored. For example, "30" calls
                    // UpdateFPSInfo(30).
                    if (int.TryParse(resultStr, out resultInt))
                    {
                        Singleton<GameSettingData>.Instance.UpdateFPSInfo(resultInt);
                    }
                }
            };
        }
    }

    /// <summary>
    /// Set by InitObject; these stay null when the TestNode children are absent.
    /// </summary>
    private GameObject m_CameraSettingPanel_TestNode_SubmitBtn_GameObject;
    private UnityEngine.Transform m_CameraSettingPanel_TestNode_SubmitBtn_Transform;
    private UISprite m_CameraSettingPanel_TestNode_SubmitBtn_UISprite;
    private GameObject m_CameraSettingPanel_TestNode_Input_InputField_GameObject;
    private UnityEngine.Transform m_CameraSettingPanel_TestNode_Input_InputField_Transform;
    private UILabel m_CameraSettingPanel_TestNode_Input_InputField_UILabel;
}
