/*
 * Shows a dialogue panel for one NPC, driven by the static `m_model`, which must be set before the
 * scene starts because `Start` and `Update` both read it. `Awake` works out the screen width in UI
 * units and finds the child widgets. `Start` asks for the NPC head image asynchronously, then
 * fills the buttons, name and content without waiting for it. A loaded image is parented to the
 * bottom-left anchor and slides in from off-screen while fading in; with no image, the name and
 * content are moved left and the content label is widened. Each frame the panel closes itself once
 * the model is cleared or the player is more than five units from the NPC, and closing turns the
 * NPC back and unloads the head texture.
 */
using UnityEngine;
using Common;
using PelnoTra;
using PelroTo;

namespace NewMission
{
    public class NewNpcDialoguePanel : UIScene
    {

        /// <summary>
        /// Both tweens from `SetTweenComponent` use this duration, and the alpha tween starts from
        /// `tweenOrgAlpha`.
        /// </summary>
        private const float tweenDuritionTime = 0.2f;
        private const float tweenOrgAlpha = 0f;
        /// <summary>
        /// World-space distance, compared by `Update` against `Vector3.Distance` between the NPC
        /// and the local player.
        /// </summary>
        private const float maxTalkDis = 5f;
        private Transform m_newNpcPanel;

        private Transform m_BottomLeftAnchor;
        private GameObject m_content;
        private UILabel m_contentLab;
        private GameObject m_closeBtn;
        private UISprite m_closeSp;
        private GameObject m_npcName;
        private UILabel m_npcNameLab;
        private GameObject[] m_btns = new GameObject[2];
        private Transform m_background;

        /// <summary>
        /// Ratio of screen pixels to UI root units.
        /// </summary>
        private float m_screenScaleSize;
        /// <summary>
        /// Screen width in UI units, the coordinate space used for every horizontal position and
        /// width below.
        /// </summary>
        private int m_screenWidth;
        private int m_npcImageWidth;
        private string m_currentImage;
        /// <summary>
        /// Widget created for the head image; `OnClosePanel` unloads its texture and clears it.
        /// </summary>
        private UITexture uiTexture;
        /// <summary>
        /// Static, so it is shared by every instance and must be filled by the opener before
        /// `Start` runs.
        /// </summary>
        public static NewNpcDiaModel m_model;

        private void Awake()
        {
            // Example: a 1920x1080 screen with a `manualHeight` of 720 gives a scale of 1.5, so
            // `m_screenWidth` becomes 1280.
            m_screenScaleSize = Screen.height / (float)Singleton<UIManager>.Instance.root.transform.GetComponent<UIRoot>().manualHeight;
            m_screenWidth = (int)(Screen.width / m_screenScaleSize);
            m_newNpcPanel = transform.FindChild("Anchor/Offset/NewNpcPanel");
            m_background = m_newNpcPanel.FindChild("Bg");
            m_content = m_newNpcPanel.FindChild("Content").gameObject;
            m_contentLab = m_content.GetComponent<UILabel>();
            m_closeBtn = m_newNpcPanel.FindChild("CloseBtn").gameObject;
            m_closeSp = m_closeBtn.GetComponent<UISprite>();

            m_npcName = m_newNpcPanel.FindChild("NpcName").gameObject;
            m_npcNameLab = m_npcName.GetComponent<UILabel>();
            m_btns[0] = m_newNpcPanel.FindChild("Btn1").gameObject;
            m_btns[1] = m_newNpcPanel.FindChild("Btn2").gameObject;
            m_BottomLeftAnchor = transform.FindChild("Anchor/Offset/NewNpcPanel/BottomLeftAnchor");
            // The close button and the distance check in `Update` both end in `OnClosePanel`.
            UIEventListener.Get(m_closeBtn).onClick += OnClosePanel;
            UIWidget m_backgroundSp = m_background.GetComponent<UIWidget>();
        }

        void Start()
        {
            if (m_model != null)
            {
                // The callback gets the created image object, or null when there is no image; both
                // layout helpers act only on null.
                AsyncLoadNpcPanel((GameObject npcImage) =>
                {
                    SetPositionOfNameAndContent(npcImage);
                    SetContentWidth(npcImage);
                });
                // Buttons and text are filled right away, so they are in place while the image is
                // still loading.
                SetButtons();
                SetContentAndName();
            }
        }

        private void Update()
        {
            Scene scene = WorldState.activeScene;
            LocalPlayer localPlayer = scene != null ? scene.GetLocalPlayer() : null;
            // Any frame in which the model is gone or the player has walked past `maxTalkDis`
            // closes the panel.
            if (m_model == null || Vector3.Distance(m_model.NpcPosition, localPlayer.position) > maxTalkDis)
            {
                OnClosePanel(null);
            }
        }

        public void OnClosePanel(GameObject go)
        {
            // The NPC is found by its code among the active scene's entities so it can be turned
            // back to its original direction.
            Npc npc = m_model != null ? WorldState.activeScene.entities.Find(m_model.NpcCode) as Npc : null;
            if (npc != null)
            {
				npc.SetToOriginalDir();
            }
            Singleton<UIManager>.Instance.CloseScene(this,true);

            if (uiTexture != null)
            {
                Texture2D tmpTexture2D =  uiTexture.mainTexture as Texture2D;
                TextureLoader.UnloadTexture( ref tmpTexture2D );
                uiTexture.mainTexture = null;
            }
        }

        /// <summary>
        /// Static, so it can serve as a button callback with no panel instance; it asks `NPCShop`
        /// for the item list of the model's NPC.
        /// </summary>
        public static void OnOpenStore(GameObject go)
        {
            if (m_model != null)
            {
                Singleton<NPCShop>.Instance.RequestItemList(m_model.NpcId, m_model.NpcCode);
            }
        }


        private void SetButtons()
        {
            // Each button entry turns on the prebuilt button at the same index, sets its label and
            // adds its callback with `+=`.
            if (m_model.m_npcBtnInfo != null && m_model.m_npcBtnInfo.Count > 0)
            { //目前只支持2个button
                for (int i = 0; i < m_model.m_npcBtnInfo.Count; i++)
                {
                    m_btns[i].SetActive(true);
                    UILabel btnText = m_btns[i].GetComponentInChildren<UILabel>();
                    if (btnText != null)
                    {
                        btnText.text = m_model.m_npcBtnInfo[i].m_buttonName;
                    }
                    UIEventListener.Get(m_btns[i]).onClick += m_model.m_npcBtnInfo[i].m_buttonCallback;
                }
            }
        }

        /// <summary>
        /// Wraps `AsyncLoadNpcImage`: a loaded image gets bottom-left pivot, depth 2 and a slide-in
        /// tween before `action` runs.
        /// </summary>
        private void AsyncLoadNpcPanel(System.Action<GameObject> action)
        {
            NewNpcDialoguePanel tPanel = this;
            AsyncLoadNpcImage(m_model.HeadImage, "npcImage", (go) =>
            {
                // `tPanel` is compared through Unity's object equality, so a panel destroyed
                // before loading finished skips the setup.
                if (tPanel != null)
                {
                    if (go != null)
                    {
                        UITexture npcImageSp = go.GetComponent<UITexture>();
                        m_npcImageWidth = npcImageSp.width;
                        npcImageSp.pivot = UIWidget.Pivot.BottomLeft;
                        npcImageSp.depth = 2;
                        Vector3 toTransPos = Vector3.zero;
                        // Starts left of the screen by half the screen plus half the image.
                        // Example: screen 1280, image 400 gives x = -640 - 200 = -840.
                        Vector3 fromTransPos = new Vector3(-m_screenWidth / 2 - npcImageSp.width / 2, 0, 0);

                        SetTweenComponent(go, fromTransPos, toTransPos);
                    }
					// `action` runs even when `go` is null, so the caller's fallback layout still
					// happens.
					Root.RunAction(action, go);	
                }
                tPanel = null;
            });
        }

        private void SetContentAndName()
        {
            m_npcNameLab.text = m_model.Name;

            m_contentLab.text = m_model.Content;
            // The typewriter is added only when the label does not already have one.
            if (m_content.GetComponent<UITypeWriter>() == null)
            {
                UITypeWriter uitp = m_content.AddComponent<UITypeWriter>();
                uitp.Update();
            }
				
        }

        private void SetContentWidth(GameObject image)
        {
            if (image == null)
            {
                // Without an image the label spans the screen less a 100-unit margin and the close
                // button. Example: 1280 - 100 - 40 = 1140.
                m_contentLab.width = m_screenWidth - 100 - m_closeSp.width;
            }
        }

        private void SetPositionOfNameAndContent(GameObject image)
        {
            if (image == null)
            {
                // Left edge plus a 100-unit margin; the name sits 10 units above the content.
                m_npcName.transform.localPosition = new Vector3(-m_screenWidth / 2 + 100, 155, 0);
                m_content.transform.localPosition = new Vector3(-m_screenWidth / 2 + 100, 145, 0);
            }
        }

        private void AsyncLoadNpcImage(string imageFilePath, string objName, System.Action<GameObject> action)
        {
            // With no path, no name or no callback, the callback is handed null at once and
            // nothing is loaded.
            if (string.IsNullOrEmpty(imageFilePath) || string.IsNullOrEmpty(objName) || action == null)
            {
                Root.RunAction(action, null);
                return;
            }
            // `m_currentImage` records the path that was requested.
            m_currentImage = imageFilePath;
            NewNpcDialoguePanel tPanel = this;
            TextureLoader.AsyncLoadTexture(imageFilePath, (UnityEngine.Object retObject) =>
            {
                Texture2D headImage = retObject as Texture2D;
                // If the panel was destroyed while loading, the texture is unloaded instead of
                // shown.
                if (tPanel != null)
                {
                    GameObject headImageNode = null;
                    if (headImage != null)
                    {
                        headImageNode = new GameObject();
                        // Parenting to the bottom-left anchor and resetting the scale to 1 keeps
                        // the image sized in UI units.
                        headImageNode.transform.parent = m_BottomLeftAnchor;
                        headImageNode.transform.localScale = new Vector3(1, 1, 1);
                        headImageNode.name = objName;
                        uiTexture = headImageNode.AddComponent<UITexture>();
                        if (uiTexture != null)
                        {
                            uiTexture.mainTexture = headImage;
                            uiTexture.width = headImage.width;
                            uiTexture.height = headImage.height;
                            // The widget first takes the texture's own size, then
                            // `TextureLoader.ResizeUIByObj` adjusts it from the loaded object.
                            TextureLoader.ResizeUIByObj(uiTexture, retObject);
                            m_npcImageWidth = headImage.width;
                        }
                        // Recorded in `m_dynaUsedTextures` along with the panel's other
                        // dynamically loaded textures.
                        m_dynaUsedTextures.Add(headImage);
                    }

                    Root.RunAction(action, headImageNode);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref headImage );
                }
            });
        }

        /// <summary>
        /// Adds an alpha tween and a position tween with the same duration; only the alpha tween's
        /// start value is set.
        /// </summary>
        private void SetTweenComponent(GameObject obj, Vector3 fromPos, Vector3 toPos)
        {
            TweenAlpha tA = obj.AddComponent<TweenAlpha>();
            tA.duration = tweenDuritionTime;
            tA.from = tweenOrgAlpha;

            TweenPosition tp = obj.AddComponent<TweenPosition>();
            tp.duration = tweenDuritionTime;
            tp.from = fromPos;
            tp.to = toPos;
        }
    }
}
