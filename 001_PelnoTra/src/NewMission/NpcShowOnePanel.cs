/*
 * Plays a scripted run of NPC lines. `ShowOneModel` holds the lines, an optional talk sound and a
 * callback for when every line has been shown. `NpcShowOnePanel` reads the model from a static
 * field that must be set before `Init`. `Init` plays the sound and, after 0.2 s, draws the first
 * line: the head image is loaded into a clipped sub-panel and the content label gets a typewriter.
 * `Update` steps a state machine from typing through a per-line wait to the next line, and after
 * the last one `CloseShowOnePanel` runs the callback, tweens out and closes the scene 0.3 s later.
 * `ShowTwoModel` and `ShowTwoHalfImageData` hold two-sided dialogue lines.
 */
using System;

namespace NewMission
{
	using UnityEngine;
	using System.Collections;
	using Common;
	using System.Collections.Generic;

	/// <summary>
	/// One line of the run: speaker name, head image file name under `headFolderPath`, text, and
	/// seconds to wait after typing ends.
	/// </summary>
	public class ShowOneData
	{
		public string m_name;
		public string m_headImagePath;
		public string m_content;
		public float m_delayTime;
		public ShowOneData (string name, string headPath, string content, float delayTime)
		{
			m_name = name;
			m_headImagePath = headPath;
			m_content = content;
			m_delayTime = delayTime;
		}
	}

	public class ShowOneModel
	{
		public List<ShowOneData> m_lstData = new List<ShowOneData> ();
		/// <summary>
		/// Invoked by `CloseShowOnePanel` before the panel tweens out.
		/// </summary>
		public System.Action m_actAfterContentDone;
		/// <summary>
		/// Played by `Init` when not empty.
		/// </summary>
		public string m_showTalk;
		public int m_groupId;
	}

    public class NpcShowOnePanel : UIScene
    {
        const string headNameStr = "NpcHead";
        const string headFolderPath = "Textures/Image_npc/";
        /// <summary>
        /// Static, so the `Model` setter on any instance changes it for all of them; `Init` reads
        /// it without a null check.
        /// </summary>
        static ShowOneModel m_model;
        [HideInInspector, System.NonSerialized]
        public Action m_onBegin;
        [HideInInspector, System.NonSerialized]
        public Action m_onEnd;

        public UILabel Content { get { return m_content; } set { m_content = value; } }
        public TypeWriterState TyperState { get { return m_typeWriterState; } set { m_typeWriterState = value; } }
        public ShowOneModel Model { get { return m_model; } set { m_model = value; } }
        private int ContentLabelWidth;
        private int m_contentIndex;
        private int m_panelLayer;
        private float m_delayBeginTime;
        private float m_typeTakeTime;
        private UILabel m_npcName;
        private UILabel m_content;
        private Transform m_headPanel;
        private GameObject m_headImage;
        private string m_oldHeadImage;
        /// <summary>
        /// The first head slides in and fades in; later heads only fade in.
        /// </summary>
        private bool m_isFirstShowHead = true; //show头像和名字
        private GameObject m_contentLabObj;
        private Transform m_offset;
        private Transform m_ContentBg;
        private TypeWriterState m_typeWriterState;
        private bool m_destroyed = true;
        /// <summary>
        /// Default wait after typing ends; `Draw` overwrites it with each line's `m_delayTime`.
        /// </summary>
        private float m_afterTypeWriterDelayTime = 1.5f;
        void Awake()
        {
            m_onBegin = null;
            m_onEnd = null;

            m_offset = this.gameObject.transform.FindChild("Anchor/Offset");
            m_headPanel = m_offset.FindChild("HeadPanel");
            m_npcName = m_headPanel.FindChild("Content/LabName").GetComponent<UILabel>();
            m_contentLabObj = m_headPanel.FindChild("Content/LabContent").gameObject;
            m_ContentBg = m_headPanel.transform.FindChild("Content/ContentBg");
            Content = m_contentLabObj.GetComponent<UILabel>();
            ContentLabelWidth = Content.width;
            UIPanel panel = GetComponent<UIPanel>();
            // Stored so the created head object renders on the same layer as this panel.
            m_panelLayer = panel.gameObject.layer;

            // Clicks on the head panel drive `OnClickMask`, which skips typing or waiting.
            UIEventListener.Get(m_headPanel.gameObject).onClick += OnClickMask;
        }

        /// <summary>
        /// Expects at least one line in the model.
        /// </summary>
        IEnumerator DelayShowHead()
        {
            yield return new WaitForSeconds(0.2f);
            Draw(Model.m_lstData[0]);
        }

        IEnumerator DelayClose()
        {
            // The 0.3 s wait matches the 0.3 s exit tweens that `CloseShowOnePanel` starts.
            yield return new WaitForSeconds(0.3f);
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        IEnumerator DelayTypeWriter(ShowOneData data)
        {
            yield return new WaitForSeconds(0.5f);
            if (m_model != null)
            {
                m_npcName.text = data.m_name + ":";
                WordwrapUtil.WrappedUILabel(Content, data.m_content);
                if (m_contentLabObj.GetComponent<UITypeWriter>() == null)
                {
                    UITypeWriter uitp = m_contentLabObj.AddComponent<UITypeWriter>();
                    uitp.Update();
                }
            }
        }

        IEnumerator DelayDestoryHead()
        {
            yield return new WaitForSeconds(0);
            if (m_headImage != null)
            {
                // Unparented and hidden first, because `Destroy` removes the object only at the
                // end of the frame.
                m_headImage.transform.parent = null;
                m_headImage.SetActive(false);
                Destroy(m_headImage);
                m_destroyed = true;
            }
        }

        void Start()
        {
            Init();
        }

        /// <summary>
        /// Restarts the run from the first line and replays the content background's position and
        /// alpha tweens over 0.5 s.
        /// </summary>
        public void Enable()
        {
            Init();
            if (m_ContentBg != null)
            {
                TweenPosition tp = m_ContentBg.GetComponent<TweenPosition>();
                tp.enabled = true;
                tp.duration = 0.5f;
                tp.Play();

                TweenAlpha ta = m_ContentBg.GetComponent<TweenAlpha>();
                ta.enabled = true;
                ta.duration = 0.5f;
                ta.Play();
            }

        }
        public void Init()
        {
            // Resets to the first line, so each `Init` plays the whole list again.
            m_contentIndex = 0;
            if (!string.IsNullOrEmpty(m_model.m_showTalk))
            {
                EventSound.play(m_model.m_showTalk);
            }

            // Coroutines are started on `Common.Root.coro` rather than on this panel.
            Common.Root.coro.StartCoroutine(DelayShowHead());

            if (m_onBegin != null)
            {
                m_onBegin();
                m_onBegin = null;
            }
        }

        protected override void OnPreDestroy()
        {
            if (m_onEnd != null)
            {
                m_onEnd();
                m_onEnd = null;
            }
        }

        /// <summary>
        /// Builds or reuses one `NpcHead` object with its own depth-2 `UIPanel` and a `HeadTex`
        /// child that holds the texture. The texture loads asynchronously, while placement and
        /// tweens are applied right away.
        /// </summary>
        private IEnumerator LoadHeadImage(string headPath)
        {
            yield return new WaitForEndOfFrame();
            if (m_headPanel == null)
            {
                yield break;
            }

            if (m_headImage == null)
            {
                m_headImage = new GameObject();
                m_headImage.transform.parent = m_headPanel;
                m_headImage.name = headNameStr;
                m_headImage.layer = m_panelLayer;
                m_headImage.transform.localScale = new Vector3(1, 1, 1);
            }

            UIPanel panel = m_headImage.GetComponent<UIPanel>();
            if (panel == null)
            {
                panel = m_headImage.AddComponent<UIPanel>();
            }

            panel.depth = 2;
            if (panel != null)
            {
                Transform subChild = m_headImage.transform.Find("HeadTex");
                GameObject subChildObj;
                if (subChild == null)
                {
                    subChildObj = new GameObject();
                    subChildObj.transform.parent = m_headImage.transform;
                    subChildObj.transform.localScale = new Vector3(1, 1, 1);
                    subChildObj.name = "HeadTex";
                }
                else
                {
                    subChildObj = subChild.gameObject;
                }

                UITexture uiTexture = subChildObj.GetComponent<UITexture>();
                if (uiTexture == null)
                {
                    uiTexture = subChildObj.AddComponent<UITexture>();
                }
                if (uiTexture != null)
                {
                    string file = headFolderPath + headPath;
                    TextureLoader.AsyncLoadTexture(file, (Object retObject) =>
                    {
                        Texture2D curHeadImage = retObject as Texture2D;
                        // `subChildObj` uses Unity's object equality; if the object was destroyed
                        // during loading, the texture is unloaded instead.
                        if (subChildObj != null)
                        {
                            HeadTexInfo headInfo = TextureLoader.GetNpcHeadInfo(file);
                            if (curHeadImage != null && headInfo != null)
                            {
                                // Shown at 75% of the texture size, or 75% of the original size
                                // when `TextureLoader` has an image config for it.
                                int width = (int)(curHeadImage.width * 0.75f);
                                int height = (int)(curHeadImage.height * 0.75f);
                                ImageConfigInfo config = TextureLoader.GetImageConfigByObj(retObject);
                                if (config != null)
                                {
                                    width = (int)(config.m_originWidth * 0.75f);
                                    height = (int)(config.m_originHeight * 0.75f);
                                }
                                // The clip window keeps only the face box given as fractions.
                                // Example: width 400, left 0.1, right 0.6 gives `realWidth` 200
                                // and x = 100 - 40 = 60, moving the box's center onto the clip
                                // center.
                                int realWidth = (int)(width * (headInfo.headImageRight - headInfo.headImageLeft));
                                int realHeight = (int)(height * (headInfo.headImageTop - headInfo.headImageBottom));
                                int x = (width - realWidth) / 2 - (int)(width * headInfo.headImageLeft);
                                // Same in height, counted from the top. Example: height 400,
                                // bottom 0.1, top 0.9 gives `realHeight` 320 and y = 40 - 40 = 0.
                                int y = (height - realHeight) / 2 - (int)(height * (1 - headInfo.headImageTop));

                                uiTexture.mainTexture = curHeadImage;
                                uiTexture.width = width;
                                uiTexture.height = height;
                                panel.clipping = UIDrawCall.Clipping.SoftClip;
                                panel.baseClipRegion = new Vector4(0, 0, realWidth, realHeight);
                                subChildObj.transform.localPosition = new Vector3(x, 0 - y, 0);

                                // Recorded in `m_dynaUsedTextures` with the panel's other loaded
                                // textures.
                                m_dynaUsedTextures.Add(curHeadImage);
                            }
                        }
                        else
                        {
                            TextureLoader.UnloadTexture(ref curHeadImage);
                        }
                        subChildObj = null;
                    });
                }

                // Puts the head left of the content background, offset by half the clip width, and
                // raises it to line up with the background. Example: clip 240x320 and background
                // height 100 give offsets 120 and 11 + 110 = 121, so the position is (-260, 121).
                int offsetX = 0;
                int offsetY = 0;
                if (m_headPanel != null)
                {
                    Transform t = m_headPanel.transform.FindChild("Content/ContentBg");
                    UISprite sp = null;
                    if (t != null)
                    {
                        sp = t.GetComponent<UISprite>();
                        if (sp != null)
                        {
                            Vector4 clipReg = panel.baseClipRegion;
                            offsetX = (int)(clipReg.z / 2f);
                            offsetY = 11 + (int)((panel.baseClipRegion.w - sp.height) / 2f);
                        }
                    }
                    panel.transform.localPosition = new Vector3(-140 - offsetX, offsetY, 0);
                    m_oldHeadImage = headPath;
                    // The first head slides in from -300 to -150 (less `offsetX`) over 0.1 s while
                    // fading in; later heads fade in over 0.2 s.
                    if (m_isFirstShowHead)
                    {
                        TweenPosition tp = m_headImage.GetComponent<TweenPosition>();
                        if (tp == null)
                        {
                            tp = m_headImage.AddComponent<TweenPosition>();
                        }
                        tp.from = new Vector3(-300 - offsetX, offsetY, 0);
                        tp.to = new Vector3(-150 - offsetX, offsetY, 0);
                        tp.PlayForward();
                        tp.duration = 0.1f;

                        TweenAlpha ta = m_headImage.GetComponent<TweenAlpha>();
                        if (ta == null)
                        {
                            ta = m_headImage.AddComponent<TweenAlpha>();
                        }
                        ta.from = 0;
                        ta.to = 1;
                        ta.duration = 0.1f;
                        ta.PlayForward();

                        m_isFirstShowHead = false;
                    }
                    else
                    {
                        TweenAlpha ta = m_headImage.GetComponent<TweenAlpha>();
                        if (ta == null)
                        {
                            ta = m_headImage.AddComponent<TweenAlpha>();
                        }
                        ta.from = 0;
                        ta.to = 1;
                        ta.duration = 0.2f;
                        ta.PlayForward();
                    }

                    m_destroyed = false;
                }
            }
        }

        void DestoryHeadImage()
        {
            Common.Root.coro.StartCoroutine(DelayDestoryHead());
        }

        /// <summary>
        /// Starts the head load, sets the state to `Typing`, resets the typing timer and fills name
        /// and text. The line's wait time is taken only while a model is set.
        /// </summary>
        void Draw(ShowOneData data)
        {
            Common.Root.coro.StartCoroutine(LoadHeadImage(data.m_headImagePath));
            TyperState = TypeWriterState.Typing;
            m_typeTakeTime = 0f;
            if (m_model != null)
            {
                m_npcName.text = data.m_name + ":";
                WordwrapUtil.WrappedUILabel(Content, data.m_content);
                if (m_contentLabObj != null && m_contentLabObj.GetComponent<UITypeWriter>() == null)
                {
                    UITypeWriter uitp = m_contentLabObj.AddComponent<UITypeWriter>();
                    uitp.Update();
                }
                m_afterTypeWriterDelayTime = data.m_delayTime;
            }
        }

        /// <summary>
        /// Called each frame. Typing ends once no `UITypeWriter` is on the label. `TypeDone` lasts
        /// one frame to reset the wait timer. `Delaying` counts up to the line's wait, and
        /// `DelayDone` moves on to the next line.
        /// </summary>
        void Update()
        {
            switch (m_typeWriterState)
            {
                case TypeWriterState.Typing:
                    m_typeTakeTime += Time.deltaTime;
                    UITypeWriter objTypeWriter = m_contentLabObj.GetComponent<UITypeWriter>();
                    if (objTypeWriter == null)
                    {
                        TyperState = TypeWriterState.TypeDone;
                    }
                    break;
                case TypeWriterState.TypeDone:
                    SetDelayBeginTime();
                    TyperState = TypeWriterState.Delaying;
                    break;
                case TypeWriterState.Delaying:
                    m_delayBeginTime += Time.deltaTime;
                    if (m_delayBeginTime >= m_afterTypeWriterDelayTime)
                    {
                        TyperState = TypeWriterState.DelayDone;
                    }
                    break;
                case TypeWriterState.DelayDone:
                    m_contentIndex++;
                    SetNextContent();
                    break;
                // While closing, the labels are blanked every frame and the run no longer
                // advances.
                case TypeWriterState.DelayClose:
                    m_npcName.text = string.Empty;
                    m_content.text = string.Empty;
                    break;
                default:
                    break;
            }
        }

        void RemoveTypeWriter()
        {
            UITypeWriter objTypeWriter = m_contentLabObj.GetComponent<UITypeWriter>();
            if (objTypeWriter != null)
            {
                UnityEngine.Object.DestroyImmediate(objTypeWriter);
                // A click during typing removes the typewriter and writes the same line's full
                // text into the label, so it shows at once.
                WordwrapUtil.WrappedUILabel(Content, Model.m_lstData[m_contentIndex].m_content);
            }
        }

        /// <summary>
        /// Runs the model's callback first, then switches to `DelayClose` so `Update` stops
        /// advancing. The head slides from -140 to -1000 and fades out over 0.3 s, and the content
        /// background plays its tweens in reverse.
        /// </summary>
        public void CloseShowOnePanel()
        {
            if (m_model.m_actAfterContentDone != null)
            {
                m_model.m_actAfterContentDone();
            }
            TyperState = TypeWriterState.DelayClose;
            Common.Root.coro.StartCoroutine(DelayClose());
            m_npcName.text = string.Empty;
            m_content.text = string.Empty;

            Transform t = m_headPanel.FindChild(headNameStr);
            if (t != null)
            {
                TweenPosition tp = t.gameObject.GetComponent<TweenPosition>();
                if (tp == null)
                {
                    tp = t.gameObject.AddComponent<TweenPosition>();
                }
                tp.from = new Vector3(-140, 40, 0);
                tp.to = new Vector3(-1000, 40, 0);
                tp.duration = 0.3f;
                tp.PlayForward();

                TweenAlpha ta = m_headImage.GetComponent<TweenAlpha>();
                if (ta == null)
                {
                    ta = m_headImage.gameObject.AddComponent<TweenAlpha>();
                }
                ta.from = 1;
                ta.to = 0;
                ta.duration = 0.3f;
                ta.PlayForward();

                Transform childTransform = m_headPanel.FindChild("Content/ContentBg");
                TweenPosition tp1 = childTransform.GetComponent<TweenPosition>();
                tp1.PlayReverse();
                tp1.enabled = true;
                TweenAlpha ta1 = childTransform.GetComponent<TweenAlpha>();
                ta1.PlayReverse();
            }
        }

        /// <summary>
        /// Example: with three lines, indices 0, 1 and 2 are drawn, and index 3 closes the panel.
        /// </summary>
        private void SetNextContent()
        {
            if (m_contentIndex >= m_model.m_lstData.Count)
            {
                CloseShowOnePanel();
                return;
            }
            Draw(m_model.m_lstData[m_contentIndex]);
        }

        private void SetDelayBeginTime()
        {
            m_delayBeginTime = 0f;
        }

        /// <summary>
        /// During typing a click completes the line at once; during the wait it ends the wait.
        /// Clicks in other states are ignored.
        /// </summary>
        private void OnClickMask(GameObject go)
        {
            switch (m_typeWriterState)
            {
                case TypeWriterState.Typing:
                    RemoveTypeWriter();
                    TyperState = TypeWriterState.TypeDone;
                    break;
                case TypeWriterState.Delaying:
                    TyperState = TypeWriterState.DelayDone;
                    break;
                default:
                    break;
            }
        }
    }

    public class ShowTwoModel
    {
        private List<ShowTwoHalfImageData> m_lstData;
        private Action m_actAfterContentDone;

        /// <summary>
        /// Lines of a two-sided dialogue and the callback for when they are done.
        /// </summary>
        public List<ShowTwoHalfImageData> LstData { get { return m_lstData;} set { m_lstData = value;} }
        public Action ActAfterContentDone { get { return m_actAfterContentDone;} set { m_actAfterContentDone = value;} }
    }

    public class ShowTwoHalfImageData
    {
        public enum NpcSide
        {
            None = 0,
            Left = 1,
            Right = 2,
        }

        public NpcSide m_npcSide;
        private const string localPleyerNameFromConfig = "0";

        public string m_name;

        public string m_content;


        public string m_headImage;

        public ShowTwoHalfImageData(int side, string name, string content, string headImage)
        {
            this.m_content = content;
            this.m_name = name;
            m_headImage = headImage;
            // Side 1 maps to `Left` and any other value, 0 included, maps to `Right`, so this
            // constructor never yields `None`.
            this.m_npcSide = (side == 1 ? NpcSide.Left : NpcSide.Right);
        }
    }
}
