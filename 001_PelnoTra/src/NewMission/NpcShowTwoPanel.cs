/*
 * Plays a two-sided NPC dialogue. Each entry in the static model's LstData gives a side, a
 * portrait path, a speaker name and a line of text. Draw lays out one entry, loading that side's
 * portrait asynchronously and fading it in. A state machine in Update goes from typing to a
 * two-second pause and then to the next entry. Clicking the background finishes the typing at once
 * or ends the pause. After the last entry everything fades out, the model's completion action
 * runs, and this panel and the skip panel close. Model must be set before Start, which reads
 * LstData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;

namespace NewMission
{
    public class NpcShowTwoPanel : UIScene
    {
        /// <summary>
        /// Length in seconds of every fade and slide tween, and also the wait in ClosePanel before
        /// closing, so the reverse fades can finish.
        /// </summary>
        private const float tweenDuritionTime = 0.2f;
        /// <summary>
        /// Starting alpha of the fade-in tweens, so portraits appear from fully transparent.
        /// </summary>
        private const float tweenOrgAlpha = 0f;
        private Vector3 contentBgFromPos = new Vector3(0, -30, 0);
        private Vector3 contentBgToPos = new Vector3(0, 0, 0);
        private const string leftNpcObjName = "NpcImageLeft";
        private const string rightNpcObjName = "NpcImageRight";
        /// <summary>
        /// Seconds a finished line stays on screen before Update advances to the next entry.
        /// </summary>
        private const float MaxDelayTime = 2.0f;
        /// <summary>
        /// Despite its name, this holds the seconds elapsed since the pause started;
        /// SetDelayBeginTime resets it to zero.
        /// </summary>
        private float m_delayBeginTime = 0;
        /// <summary>
        /// Index into m_model.LstData of the entry currently shown; Update increments it after each
        /// pause.
        /// </summary>
        private int m_contentIndex = 0;
        private string m_npcImageLeftFilePath = null;
        private string m_npcImageRightFilePath = null;
        /// <summary>
        /// Path of the last left portrait load; when it differs from m_npcImageLeftFilePath, the
        /// portrait is reloaded.
        /// </summary>
        private string m_oldLeftPath = null;
        private string m_oldRightPath = null;
        private string m_currentImage = null;
        /// <summary>
        /// Static, so it can be assigned before the panel's Start reads it; ClosePanel sets it back
        /// to null.
        /// </summary>
        private static ShowTwoModel m_model;
        private GameObject m_npcLeftName = null;
        private GameObject m_npcRightName = null;
        private GameObject m_npcLeftContent = null;
        private UILabel m_npcLeftContentLab = null;
        private GameObject m_npcRightContent = null;
        private UILabel m_npcRightContentLab = null;
        private UILabel m_npcLeftNameLab = null;
        private UILabel m_npcRightNameLab = null;
        private GameObject m_npcImageLeft = null;
        private GameObject m_npcImageRight = null;
         
        private GameObject m_content = null; 
        private UISprite m_contentSp = null;
        private GameObject m_bg = null;
        private Transform m_newNpcPanel = null;

        private int m_panelLayer = 0;
        /// <summary>
        /// Ratio of the real screen height to the UI root's manual height, used to turn pixel sizes
        /// into UI units.
        /// </summary>
        private float m_screenScaleSize = 0;
        /// <summary>
        /// Screen width in UI units: for example, 1920 pixels at scale 1.5 gives 1280.
        /// </summary>
        private int m_screenWidth = 0;    
        private int m_leftImageWidth = 0;
        private int m_RightImageWidth = 0;
        private ShowTwoHalfImageData.NpcSide m_currentSide;
        private TypeWriterState m_typeWriterState;

        /// <summary>
        /// Hands the left portrait to action. It loads the portrait first when none exists yet or
        /// the requested path changed since the last load; otherwise it passes the existing object
        /// at once.
        /// </summary>
        public void GetAsyncNpcImageLeft(Action<GameObject> action)
        {
            if (action == null)
            {
                Common.Root.RunAction(action, null);
                return;
            }
            if (m_npcImageLeft == null || m_npcImageLeftFilePath != m_oldLeftPath)
            {
                NpcShowTwoPanel tPanel = this;
                // The callback may run after this panel is gone, so it checks tPanel, which
                // Unity's overloaded equality reports as null once destroyed.
                AsyncLoadNpcImage(m_npcImageLeftFilePath, leftNpcObjName, (GameObject go) =>
                {
                    m_oldLeftPath = m_npcImageLeftFilePath;
                    if (tPanel == null)
                    {
                        return;
                    }
                    // A replaced portrait is destroyed, so only one left image stays under the
                    // panel.
                    if (m_npcImageLeft != null && m_npcImageLeft != go)
                    {
                        GameObject.Destroy(m_npcImageLeft);
                    }
                    m_npcImageLeft = go;
                    if (m_npcImageLeft != null)
                    {
                        var tUITexture = m_npcImageLeft.GetComponent<UITexture>();
                        if (tUITexture != null)
                        {
                            m_leftImageWidth = tUITexture.width;
                            tUITexture.pivot = UIWidget.Pivot.Bottom;
                            tUITexture.depth = 2;
                            // Slides in from half its own width further left. With m_screenWidth
                            // 1280 and a width of 400, it moves from x -840 to -640 (integer
                            // division).
                            var tToPos = new Vector3(-m_screenWidth / 2, 0, 0);
                            var tFromPos = new Vector3(-m_screenWidth / 2 - tUITexture.width / 2, 0, 0);
                            SetTweenComponent(m_npcImageLeft, tFromPos, tToPos);
                            // The name and content labels sit right of the left portrait, so they
                            // are placed again once its width is known.
                            SetPositionOfNameAndContent();
                        }
                    }
                    else
                    {
                        ULogFile.sharedInstance.LogError("Show Two Left Image Is null");
                    }
                    Common.Root.RunAction(action, m_npcImageLeft);
                });
                // Recorded right after the load starts, so repeated calls with the same path
                // before the callback arrives don't start another load.
                m_oldLeftPath = m_npcImageLeftFilePath;
            }
            else
            {
                Common.Root.RunAction(action, m_npcImageLeft);
            }
        }

        public void GetAsyncNpcImageRight(Action<GameObject> action)
        {
            if (action == null)
            {
                Common.Root.RunAction(action, null);
                return;
            }
            if (m_npcImageRight == null || m_npcImageRightFilePath != m_oldRightPath)
            {
                NpcShowTwoPanel tPanel = this;
                AsyncLoadNpcImage(m_npcImageRightFilePath, rightNpcObjName, (GameObject go) =>
                {
                    if (tPanel == null)
                    {
                        return;
                    }
                    if (m_npcImageRight != null && m_npcImageRight != go)
                    {
                        GameObject.Destroy(m_npcImageRight);
                    }
                    m_npcImageRight = go;
                    if (m_npcImageRight != null)
                    {
                        m_npcImageRight.transform.localRotation = new Quaternion(0, 180, 0, 1);
                        var tUITexture = m_npcImageRight.GetComponent<UITexture>();
                        if (tUITexture != null)
                        {
                            m_RightImageWidth = tUITexture.width;
                            tUITexture.pivot = UIWidget.Pivot.Bottom;
                            tUITexture.depth = 2;
                            var toPos = new Vector3(m_screenWidth / 2, 0, 0);
                            // Mirror of the left case: with m_screenWidth 1280 and a width of 400,
                            // it slides from x 840 to 640.
                            var fromPos = new Vector3(m_screenWidth / 2 + tUITexture.width/2, 0, 0);
                            SetTweenComponent(m_npcImageRight, fromPos, toPos);
                        }
                    }
                    else
                    {
                        ULogFile.sharedInstance.LogError("Show Two Right Image Is null");
                    }
                    Common.Root.RunAction(action, m_npcImageRight);
                });
                m_oldRightPath = m_npcImageRightFilePath;
            }
            else
            {
                Common.Root.RunAction(action, m_npcImageRight);
            }
        }

        public ShowTwoModel Model
        {
            get
            {
                return m_model;
            }
            set
            {
                m_model = value;
            }
        }

        void Awake()
        {
            // Example: a 1080-pixel-high screen with manualHeight 720 gives a scale of 1.5.
            m_screenScaleSize = (float)Screen.height /
                (float)Singleton<UIManager>.Instance.root.transform.
                GetComponent<UIRoot>().manualHeight;
            m_screenWidth = (int)(Screen.width / m_screenScaleSize);
            // These FindChild paths must match the prefab hierarchy; if a child is missing, the
            // chained calls throw a NullReferenceException.
            m_newNpcPanel = transform.FindChild("Anchor/Offset/NewNpcPanel");
            m_content = m_newNpcPanel.FindChild("Content").gameObject;
            m_contentSp = m_content.transform.FindChild("ContentBg").GetComponent<UISprite>();
            m_npcLeftName = m_content.transform.FindChild("LeftContent/LeftNpcName").gameObject;
            m_npcRightName = m_content.transform.FindChild("RightContent/RightNpcName").gameObject;
            m_npcLeftNameLab = m_npcLeftName.GetComponent<UILabel>();
            m_npcRightNameLab = m_npcRightName.GetComponent<UILabel>();
            m_npcLeftContent = m_content.transform.FindChild("LeftContent/LeftContentLabel").gameObject;
            m_npcLeftContentLab = m_npcLeftContent.GetComponent<UILabel>();
     
            m_npcRightContent = m_content.transform.FindChild("RightContent/RightContentLabel").gameObject;
            m_npcRightContentLab = m_npcRightContent.GetComponent<UILabel>();

            m_bg = m_newNpcPanel.FindChild("Bg").gameObject;
            // Background clicks go to OnClickMask, which skips the typing or the pause.
            UIEventListener.Get(m_bg).onClick += OnClickMask;
            var tPanel = transform.GetComponent<UIPanel>();
            m_panelLayer = tPanel.gameObject.layer;
            // Calls CoverSkillButton on the main panel's skill control, but only when both the
            // panel and the control exist.
            var tMainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
            if (tMainPanel != null && tMainPanel.m_controlSkill != null)
            {
                tMainPanel.m_controlSkill.CoverSkillButton();
            }
        }

        void Start()
        {
            InvinitializePanel();
        }
        void Update()
        {
            // Typing waits for the current side's UITypeWriter to be gone. TypeDone starts the
            // pause, Delaying counts up to MaxDelayTime, and DelayDone moves to the next entry.
            switch (m_typeWriterState)
            {
                case TypeWriterState.Typing:
                    UITypeWriter tUITypeWriter;
                    if (m_currentSide == ShowTwoHalfImageData.NpcSide.Left)
                    {
                        tUITypeWriter = m_npcLeftContent.GetComponent<UITypeWriter>();
                        
                    }
                    else
                    {
                        tUITypeWriter = m_npcRightContent.GetComponent<UITypeWriter>();
                    }
                    // Once the label has no UITypeWriter, for example after RemoveTypeWriter, the
                    // line counts as fully typed.
                    if (tUITypeWriter == null)
                    {
                        m_typeWriterState = TypeWriterState.TypeDone;
                    }
                    break;
                case TypeWriterState.TypeDone:
                    SetDelayBeginTime();
                    m_typeWriterState = TypeWriterState.Delaying;
                    break;
                case TypeWriterState.Delaying:
                    // Example: at 60 frames per second, about 120 frames pass before the timer
                    // reaches 2 seconds.
                    m_delayBeginTime += Time.deltaTime;
                    if (m_delayBeginTime >= MaxDelayTime)
                    {
                        m_typeWriterState = TypeWriterState.DelayDone;
                    }
                    break;
                case TypeWriterState.DelayDone:
                    // Runs only once per line, because Draw sets the state back to Typing, or
                    // QuitPanel moves it to DelayClose and starts the close.
                    m_contentIndex++;
                    SetNextContent(m_contentIndex);
                    break;
                    
            }
        }
       
        /// <summary>
        /// Draws the entry at contentIndex, or starts closing once the index runs past the last
        /// entry; with three entries, index 3 quits.
        /// </summary>
        void SetNextContent(int contentIndex)
        {
            if (m_contentIndex >= m_model.LstData.Count)
            {
                QuitPanel();
            }
            else
            {
                Draw(m_model.LstData[contentIndex]);
            }
        }

        /// <summary>
        /// Plays each fade tween in reverse to fade out the portraits and content, then starts
        /// ClosePanel, which waits for that fade.
        /// </summary>
        void QuitPanel()
        {
            // Leaves DelayDone, so Update does not quit again on the next frames.
            m_typeWriterState = TypeWriterState.DelayClose;
            if (m_npcImageLeft != null)
            {
                TweenAlpha tTweenAlpha = m_npcImageLeft.GetComponentInChildren<TweenAlpha>();
                if (tTweenAlpha != null)
                {
                    tTweenAlpha.PlayReverse();
                }
            }
            else
            {
                ULogFile.sharedInstance.LogError("npcImageLeft is null~!");
            }
            if (m_npcImageRight != null)
            {
                TweenAlpha tTweenAlpha = m_npcImageRight.GetComponentInChildren<TweenAlpha>();
                if (tTweenAlpha != null)
                {
                    tTweenAlpha.PlayReverse();
                }

            }
            else
            {
                ULogFile.sharedInstance.LogError("npcImageRight is null~!");
            }
            
            if (m_content != null)
            {
                TweenAlpha tTweenAlpha = m_content.GetComponentInChildren<TweenAlpha>();
                if (tTweenAlpha != null)
                {
                    tTweenAlpha.PlayReverse();
                }
            }
            else
            {
                ULogFile.sharedInstance.LogError("m_content is null~!");
            }
            StartCoroutine(ClosePanel());

        }

        /// <summary>
        /// Waits tweenDuritionTime so the reverse fades finish. Then it restores the other UI with
        /// ShowAll and runs the completion action before clearing the static model. Last, it closes
        /// this scene and the skip panel if one exists.
        /// </summary>
        IEnumerator ClosePanel()
        {
            yield return new WaitForSeconds(tweenDuritionTime);
            Singleton<UIManager>.Instance.ShowAll();
            if (m_model.ActAfterContentDone != null)
            {
                m_model.ActAfterContentDone();
            }
            m_model = null;
            Singleton<UIManager>.Instance.CloseScene(this, true);
            SkipBtnPanel skip = Singleton<SinglePanelMgr>.Instance.GetSkipPanel();
            if (skip != null)
            {
                Singleton<UIManager>.Instance.CloseScene(skip, true);
            }
        }

        /// <summary>
        /// The left labels start at the left portrait's right edge: with m_screenWidth 1280 and a
        /// width of 400, x is -640 + 400 = -240. The right-side labels sit 100 units in from the
        /// left edge. Names go at y 155 and text at y 135.
        /// </summary>
        void SetPositionOfNameAndContent()
        {
            m_npcLeftName.transform.localPosition = 
                new Vector3(-m_screenWidth/2 + m_leftImageWidth, 155, 0);
            m_npcLeftContent.transform.localPosition = 
                new Vector3(-m_screenWidth / 2 + m_leftImageWidth, 135, 0);
            m_npcRightName.transform.localPosition =
                new Vector3(-m_screenWidth / 2 + 100, 155, 0);
            m_npcRightContent.transform.localPosition = 
                new Vector3(-m_screenWidth / 2 + 100, 135, 0);

        }

        /// <summary>
        /// The text width is what remains after the portrait and a 100-unit margin, e.g. 1280 - 400
        /// - 100 = 780. While a portrait's width is still 0, the label keeps its previous width.
        /// </summary>
        void SetSizeOfContent()
        {
            m_npcLeftContentLab.height = 100;
            if (m_leftImageWidth != 0)
            {
                m_npcLeftContentLab.width = m_screenWidth - m_leftImageWidth - 100;
            }
            m_npcRightContentLab.height = 100;
            if (m_RightImageWidth != 0)
            {
                m_npcRightContentLab.width = m_screenWidth - m_RightImageWidth - 100;
            }
        }

        /// <summary>
        /// Makes the background sprite 1.5 times the screen in UI units. Both sides come from
        /// Screen.width, so 1920 pixels at scale 1.5 gives 1920 by 1920.
        /// </summary>
        void SetBackground()
        {
            var tSprit = m_bg.GetComponent<UISprite>();
            tSprit.width = (int)(m_screenWidth * 1.5f);
            tSprit.height = (int)(Screen.width / m_screenScaleSize * 1.5f);

        }

        /// <summary>
        /// Called from Start; when LstData is null or empty, nothing is drawn.
        /// </summary>
        void InvinitializePanel()
        {
            SetBackground();
            if (m_model.LstData != null && m_model.LstData.Count > 0)
            {
                var tModel = m_model.LstData[0];
                Draw(tModel);
            }
        }

        /// <summary>
        /// Dimming hides the other speaker's portrait by deactivating its object, not by changing
        /// its colour.
        /// </summary>
        void SetImageDim(GameObject obj)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        void SetImageBright(GameObject obj)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the speaking side's portrait once its load completes, and at once hides the other
        /// side's portrait if it exists.
        /// </summary>
        void SetImagesShowState(ShowTwoHalfImageData.NpcSide side)
        {
            if (side == ShowTwoHalfImageData.NpcSide.Left)
            {
                GetAsyncNpcImageLeft((GameObject npcImageLeft) =>
                {
                    SetImageBright(npcImageLeft);
                });
                if (m_npcImageRight != null)
                {
                    SetImageDim(m_npcImageRight);
                }
            }
            else if (side == ShowTwoHalfImageData.NpcSide.Right)
            {
                GetAsyncNpcImageRight((GameObject npcImageRight) =>
                {
                    SetImageBright(npcImageRight);

                });
                if (m_npcImageLeft != null)
                {
                    SetImageDim(m_npcImageLeft);
                }
            }
        }
        /// <summary>
        /// Shows only the speaking side's name label, with a colon added after the name.
        /// </summary>
        void SetDispName(ShowTwoHalfImageData model)
        {
            if (model.m_npcSide == ShowTwoHalfImageData.NpcSide.Left)
            {
                m_npcLeftNameLab.text = model.m_name + ":";
                m_npcLeftName.SetActive(true);
                m_npcRightName.SetActive(false);
            }
            else if (model.m_npcSide == ShowTwoHalfImageData.NpcSide.Right)
            {
                m_npcRightNameLab.text = model.m_name + ":";
                m_npcRightName.SetActive(true);
                m_npcLeftName.SetActive(false);
            }
        }

        void SetImagePath(ShowTwoHalfImageData model)
        {
            if (model.m_npcSide == ShowTwoHalfImageData.NpcSide.Left)
            {
                m_npcImageLeftFilePath = model.m_headImage;
            }
            else if (model.m_npcSide == ShowTwoHalfImageData.NpcSide.Right)
            {
                m_npcImageRightFilePath = model.m_headImage;
            }
        }

        /// <summary>
        /// Word-wraps the line into the speaking side's label, hides the other side's text, and
        /// attaches a UITypeWriter if none exists.
        /// </summary>
        void SetContent(ShowTwoHalfImageData model)
        {
            if (model.m_npcSide == ShowTwoHalfImageData.NpcSide.Left)
            {
                m_npcLeftContent.SetActive(true);
                m_npcRightContent.SetActive(false);
                WordwrapUtil.WrappedUILabel(m_npcLeftContentLab, model.m_content);
                if (m_npcLeftContent.GetComponent<UITypeWriter>() == null)
                {
                    var tUITypeWriter = m_npcLeftContent.AddComponent<UITypeWriter>();
                    // Runs the new typewriter's Update at once instead of waiting for the engine's
                    // next frame.
                    tUITypeWriter.Update();
                }
            }
            else
            {
                m_npcRightContent.SetActive(true);
                m_npcLeftContent.SetActive(false);
                WordwrapUtil.WrappedUILabel(m_npcRightContentLab, model.m_content);
                if (m_npcRightContent.GetComponent<UITypeWriter>() == null)
                {
                    var tUITypeWriter = m_npcRightContent.AddComponent<UITypeWriter>();
                    tUITypeWriter.Update();
                }
            }
        }

        /// <summary>
        /// m_currentSide tells Update which label's typewriter to watch. SetImagePath must run
        /// before SetImagesShowState, which compares the new path with the last one loaded.
        /// </summary>
        void Draw(ShowTwoHalfImageData model)
        {
            m_currentSide = model.m_npcSide;
            SetImagePath(model);  
            m_typeWriterState = TypeWriterState.Typing;
            SetImagesShowState(model.m_npcSide);
            SetSizeOfContent();
            SetPositionOfNameAndContent();
            SetDispName(model);
            SetContent(model);         
        }

        /// <summary>
        /// Adds fresh alpha and position tweens to obj; QuitPanel later plays the first TweenAlpha
        /// it finds in reverse.
        /// </summary>
        void SetTweenComponent(GameObject obj, Vector3 fromPos, Vector3 toPos)
        {
            var tTweenAlpha = obj.AddComponent<TweenAlpha>();
            tTweenAlpha.duration = tweenDuritionTime;
            tTweenAlpha.from = tweenOrgAlpha;
            var tTweenPosition = obj.AddComponent<TweenPosition>();
            tTweenPosition.duration = tweenDuritionTime;
            tTweenPosition.from = fromPos;
            tTweenPosition.to = toPos;
        }

        /// <summary>
        /// Loads the texture at imageFilePath and passes action a new GameObject under
        /// m_newNpcPanel that shows it as a UITexture. If the path or name is empty, or no texture
        /// comes back, action gets null instead.
        /// </summary>
        void AsyncLoadNpcImage(string imageFilePath, string objName, Action<GameObject> action)
        {
            if (string.IsNullOrEmpty(imageFilePath) || string.IsNullOrEmpty(objName) || action == null)
            {
                Common.Root.RunAction(action, null);
                return;
            }
            NpcShowTwoPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(imageFilePath, (UnityEngine.Object retObject) =>
            {
                Texture2D tNpcTexture = retObject as Texture2D;
                if (tPanel != null)
                {
                    GameObject tGameObject = null;
                    if (tNpcTexture != null)
                    {
                        tGameObject = new GameObject();
                        tGameObject.transform.parent = m_newNpcPanel;
                        tGameObject.name = objName;
                        // The new object takes the panel's layer so it is drawn with the rest of
                        // this UI.
                        tGameObject.layer = m_panelLayer;
                        tGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        var tUITexture = tGameObject.AddComponent<UITexture>();
                        if (tUITexture != null)
                        {
                            m_currentImage = imageFilePath;
                            tUITexture.mainTexture = tNpcTexture;
                            tUITexture.width = tNpcTexture.width;
                            tUITexture.height = tNpcTexture.height;
                            TextureLoader.ResizeUIByObj(tUITexture, retObject);
                        }
                    }
                    Common.Root.RunAction(action, tGameObject);
                    // Records the loaded texture in m_dynaUsedTextures.
                    m_dynaUsedTextures.Add(tNpcTexture);
                }
                else
                {
                    // If the panel was destroyed before the load finished, the texture is unloaded
                    // instead of shown.
                    TextureLoader.UnloadTexture(ref tNpcTexture);
                }
            });
        }

        void SetDelayBeginTime()
        {
            m_delayBeginTime = 0;
        }

        /// <summary>
        /// Completes the current line at once. It removes whichever side's typewriter exists,
        /// checking the left first, and writes the full text of entry m_contentIndex into that
        /// label.
        /// </summary>
        void RemoveTypeWriter()
        {
           UITypeWriter tTypeWriter = m_npcLeftContent.GetComponent<UITypeWriter>();
           if (tTypeWriter != null)
           {
               GameObject.Destroy(tTypeWriter);
               m_npcLeftContentLab.text = m_model.LstData[m_contentIndex].m_content;
           }
           else
           {
               tTypeWriter = m_npcRightContent.GetComponent<UITypeWriter>();
               if (tTypeWriter != null)
               {
                   GameObject.Destroy(tTypeWriter);
                   m_npcRightContentLab.text = m_model.LstData[m_contentIndex].m_content;
               }
           }
        }

        /// <summary>
        /// During Typing, a click shows the whole line and jumps to TypeDone, so Update starts the
        /// pause. During Delaying, it ends the pause. Clicks in other states do nothing.
        /// </summary>
        void OnClickMask(GameObject go)
        {
            switch (m_typeWriterState)
            {
                case TypeWriterState.Typing:
                    RemoveTypeWriter();
                    m_typeWriterState = TypeWriterState.TypeDone;
                    break;
                case TypeWriterState.Delaying:
                    m_typeWriterState = TypeWriterState.DelayDone;
                    break;

            }
        }

        /// <summary>
        /// Clears CareerBookPanel.needOpen, if it is set, as the panel is destroyed.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (CareerBookPanel.needOpen)
            {
                CareerBookPanel.needOpen = false;
            }
        }

    }
}
