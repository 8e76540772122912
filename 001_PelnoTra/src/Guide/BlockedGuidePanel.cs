/*
 * Runs a blocking tutorial step: it finds a target button in another open UI scene, clones it onto
 * this overlay, points an arrow at the clone and relays its clicks to the original. GuideInfo
 * carries the step's data; Start passes m_currInfo to CopyButton, which waits, finds the button by
 * child-name search or an IFindItem lookup, and either clones it at once or has ScrollViewMove
 * scroll it into view first and then call AddCopyedBtn. Clicking the clone destroys it, starts the
 * step named by m_nextId, and closes the panel unless that step has guidetype 1. Each failed
 * lookup closes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Guide;
using System;

namespace Guide
{
    /// <summary>
    /// One guide step: m_para3 is a UI scene type name, m_para4 a child-name substring or, when
    /// m_uiOrItem is 2, an item id, and m_para5 a button-name substring.
    /// </summary>
    public class GuideInfo
    {
        public int m_id = -1;
        public int m_nextId = -1;
        public string m_para5;
        public string m_para4;
        public string m_para3;
        public ArrowPanel.ArrowDir m_arrDir = ArrowPanel.ArrowDir.NONE;
        /// <summary>
        /// Wait before searching for the target when the constructor is given no delay.
        /// </summary>
        private const float MinDelayTime = 0.5f;
        public float m_delayTime = MinDelayTime;
        public GuideType m_guideType;
        public int m_uiOrItem = -1;
        public string m_guideStr;
        public int m_finishType;
        public int m_finishPar;
        /// <summary>
        /// 1 makes a click on the clone call CloseAllWhenOpenType before the original's handler
        /// runs.
        /// </summary>
        public int m_close = 0;
        public GuideInfo(string para3, string para4,
                      string para5, ArrowPanel.ArrowDir dir,
                      GuideType guideType, int uiOrItem, string guideStr,
                      int id, int nextId, int finishType, int finishPar,
                      float delayTime = MinDelayTime, int close = 0)
        {
            m_id = id;
            m_nextId = nextId;
            m_arrDir = dir;
            // para4 and para5 are lowercased; para3 keeps its case, since it is passed to
            // FindUISceneByTypeName and compared with "SkillPanel".
            m_para5 = para5.ToLower();
            m_para4 = para4.ToLower();
            m_para3 = para3;
            m_delayTime = delayTime;
            m_guideType = guideType;
            m_uiOrItem = uiOrItem;
            m_guideStr = guideStr;

            m_finishType = finishType;
            m_finishPar = finishPar;
            m_close = close;
        }
    }

    /// <summary>
    /// Overlay holding the clone; m_originalBtn is the real target in the other scene and m_newBtn
    /// its clone under this panel.
    /// </summary>
    public class BlockedGuidePanel : UIScene
    {       
        public GameObject m_originalBtn;
        private const int ChangedDepth = 10;
        /// <summary>
        /// Added to each UIPanel depth inside the clone to raise it, e.g. depth 5 becomes 536.
        /// </summary>
        private const int BlockPanelDepth = 531;        
        public GameObject m_newBtn;
        public Transform m_btnParent;
        public GuideInfo m_currInfo;
        public ArrowPanel m_arrowPic;
        public GameObject m_closeBtn;

        /// <summary>
        /// Scroll view disabled while the clone is up; ClickCallBack turns it back on.
        /// </summary>
        public UIScrollView m_stopScrollView;       

        /// <summary>
        /// With an info, starts that same step id again through GuideManager.GenGuide before
        /// closing; with null it only closes.
        /// </summary>
        private void ClosePanel(GuideInfo info)
        {
            m_btnParent = null;
            if (info != null)
                Common.Root.coro.StartCoroutine(Singleton<GuideManager>.Instance.GenGuide(Database.Guide.Get(info.m_id), false));
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }

        void Start()
        {
            m_closeBtn = transform.FindChild("Anchor/Offset/CloseBtn").gameObject;
            // The close button ends the step without starting the next one.
            UIEventListener.Get(m_closeBtn).onClick += (GameObject go) =>
            {
                ClosePanel(null);
            };

            ChatPanel.Close();

            // m_currInfo must be set before Start runs, because it is handed to CopyButton here.
            Common.Root.coro.StartCoroutine(CopyButton(m_currInfo));
            MainPanel d = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
            if (d != null && d.m_controlSkill != null)
            {
                d.m_controlSkill.CoverSkillButton();
            }
        }

        private IEnumerator SetBtnActTrue(GameObject btn)
        {
            yield return new WaitForEndOfFrame();
            btn.SetActive(true);
        }

        /// <summary>
        /// Any press event, down or up, advances the guide the same way a click does.
        /// </summary>
        void PressCallBack(GameObject go, bool state)
        {
            ClickCallBack(go);
        }

        void ClickCallBack(GameObject go)
        {
            DeleteButton();
            // The next step is looked up by m_nextId; when no record is found, the guide ends and
            // the panel closes.
            var info = Database.Guide.Get(m_currInfo.m_nextId);
            if (m_stopScrollView != null && !m_stopScrollView.enabled)
            {
                m_stopScrollView.enabled = true;
            }
            if (info != null)
            {
                Common.Root.coro.StartCoroutine(Singleton<GuideManager>.Instance.GenGuide(info, false));
                // Only a next step with guidetype 1 keeps this panel open.
                if (info.guidetype != 1)
                    ClosePanel(null);
            }
            else
            {
                ClosePanel(null);
            }
        }

        void CloseArrow()
        {
            if (m_arrowPic != null)
                Singleton<Common.UIManager>.Instance.CloseScene(m_arrowPic, true);
        }

        void DeleteButton()
        {
            CloseArrow();
            Destroy(m_newBtn);
        }

        /// <summary>
        /// Walks up from m_originalBtn, whatever child is passed, and returns true when a parent
        /// UIScrollView is found.
        /// </summary>
        bool IsBtnInScrollView(GameObject child, out UIScrollView result)
        {
            result = Common.UnityUtils.GetNearestComponentFromParents<UIScrollView>(m_originalBtn);
            return result == null ? false : true;
        }

        public IEnumerator CopyButton(GuideInfo info)
        {
            m_currInfo = info;
            // NotBlock steps need no overlay: ClosePanel hands the step back to GenGuide and
            // closes this panel.
            if (info.m_guideType == GuideType.NotBlock)
            {
                ClosePanel(info);
                yield break;
            }
            //Since guide info is opened before time, so we need to delay the gen of guide,or we can't find the UI scene.
            yield return new WaitForSeconds(info.m_delayTime);

            // The target scene is found by the type name in m_para3; if it isn't open, the panel
            // closes.
            UIScene parent = Singleton<Common.UIManager>.Instance.FindUISceneByTypeName(info.m_para3);
            if (parent != null)
            {
                if (info.m_uiOrItem == 1)
                {
                    List<Transform> possibleParentObjs = new List<Transform>();
                    // Gathers the scene's descendants matched against m_para4; each candidate is
                    // tried in turn until one yields a button.
                    Common.UnityUtils.FindAllChildContainsString(parent.transform, info.m_para4, possibleParentObjs);                                        
                    if (possibleParentObjs == null)
                    {
                        ClosePanel(null);
                        yield break;
                    }

                    int possibleIndex = 0;
                    Transform originalBtnTran = null;
                    // Stops at the first candidate that gives a button.
                    while (possibleIndex < possibleParentObjs.Count && originalBtnTran == null)
                    {
                        // For the skill panel's passive list, the target is the first child of
                        // Panel/Point instead of a match on m_para5.
                        if (info.m_para3 == "SkillPanel" && info.m_para4 == "passive_content")
                            originalBtnTran = possibleParentObjs[possibleIndex].transform.FindChild("Panel/Point").GetChild(0);
                        else
                            originalBtnTran = Common.UnityUtils.FindChildContainsStringWithBoxCollider(possibleParentObjs[possibleIndex].transform, info.m_para5);
                        ++possibleIndex;
                    }                   
                    if (originalBtnTran == null)
                    {
                        ClosePanel(null);
                        yield break;
                    }
                    m_originalBtn = originalBtnTran.gameObject;
                }
                else if (info.m_uiOrItem == 2)
                {
                    // Item mode needs the scene to implement IFindItem and m_para4 to parse to a
                    // nonzero id; otherwise m_originalBtn is not assigned here and the null check
                    // below closes the panel.
                    GuideUtils.IFindItem ifind = parent as GuideUtils.IFindItem;
                    if (ifind != null)
                    {
                        int parRes = 0;
                        int.TryParse(info.m_para4, out parRes);
                        if (parRes != 0)
                        {
                            m_originalBtn = ifind.FindItem(parRes);
                        }
                    }
                }
                if (m_originalBtn == null)
                {
                    ClosePanel(null);
                    yield break;
                }


                UIScrollView scrollView = null;
                // A button in a scroll view is cloned at once only if its sprite's corners lie
                // inside the panel's corners; otherwise ScrollViewMove scrolls it and calls
                // AddCopyedBtn when it finishes.
                if (IsBtnInScrollView(m_originalBtn, out scrollView))
                {
                    var sp = m_originalBtn.GetComponentInChildren<UISprite>();
                    if (sp != null)
                    {
                        if (Common.UnityUtils.IsFieldAInFieldB2D(sp.worldCorners, scrollView.panel.worldCorners))
                        {
                            AddCopyedBtn(info);
                        }
                        else
                        {
                            ScrollViewMove sm = gameObject.AddComponent<ScrollViewMove>();
                            sm.m_scrollView = scrollView;
                            sm.m_targetItem = m_originalBtn.transform;
                            sm.m_info = info;
                            sm.m_DelOnFinished = AddCopyedBtn;
                        }
                    }
                }
                else
                    AddCopyedBtn(info);
            }
            else
            {
                ClosePanel(null);
            }
        }

        void SetBtnPanelDepth(GameObject btn)
        {
            foreach (var item in btn.GetComponentsInChildren<UIPanel>())
            {
                item.depth += BlockPanelDepth;
            }
        }

        private void AddCopyedBtn(GuideInfo info)
        {
            try
            {
                // This can run after a delay from ScrollViewMove, so the panel or the original may
                // be gone by now.
                if (transform == null || m_originalBtn == null)
                {
                    ClosePanel(null);
                    return;
                }
                UIScrollView sc;

                // The clone is parented under this overlay and then moved to the original's world
                // position.
                m_newBtn = NGUITools.AddChild(gameObject, m_originalBtn);

                SetBtnPanelDepth(m_newBtn);

                if (m_newBtn != null)
                {
                    // Disables the original's scroll view so the list can't move away from the
                    // clone; ClickCallBack re-enables it.
                    if (IsBtnInScrollView(m_newBtn, out sc))
                    {
                        sc.enabled = false;
                        m_stopScrollView = sc;
                    }

                    m_newBtn.layer = PelroTo.LayerUtils.UITop;
                    m_newBtn.transform.position = m_originalBtn.transform.position;

                    // The clone's listener gets ClickCallBack first, to advance the guide, and
                    // then a relay that runs the original's handler, so the real button action
                    // still happens.
                    var currListener = m_originalBtn.GetComponentInChildren<UIEventListener>();
                    var newListener = m_newBtn.GetComponentInChildren<UIEventListener>();
                    Common.ULogFile.sharedInstance.LogWarning(currListener);
                    if (currListener != null && newListener != null)
                    {
                        // A click handler on the original wins; a press-only original is relayed
                        // with state true.
                        if (currListener.onClick != null)
                        {
                            newListener.onClick += ClickCallBack;
                            newListener.onClick += (GameObject go) =>
                            {
                                if (info.m_close == 1)
                                {
                                    Singleton<Common.UIManager>.Instance.CloseAllWhenOpenType();
                                }
                                
                                // The original's handler is called with the original's GameObject
                                // as sender.
                                currListener.onClick(currListener.gameObject);
                                UIToggle to = m_originalBtn.GetComponent<UIToggle>();
                                if (to != null)
                                    to.value = true;
                            };
                        }
                        else if (currListener.onPress != null)
                        {
                            newListener.onPress += PressCallBack;
                            newListener.onPress += (GameObject go, bool state) =>
                            {
                                currListener.onPress(currListener.gameObject, true);
                            };
                        }
                    }               
                    else
                    {
                        // If either listener is missing, a new listener on the clone's root relays
                        // to the original's onClick when the original has a listener, then
                        // advances the guide.
                        newListener = m_newBtn.AddComponent<UIEventListener>();
                        newListener.onClick += (GameObject go) =>
                        {
                            if (currListener != null)
                                currListener.onClick(currListener.gameObject);                           
                        };
                        newListener.onClick += ClickCallBack;
                        
                    }

                    // SkillButtonFlick steps use m_finishPar as the arrow style and start the
                    // arrow's OverTimeClose; other steps use the circle style.
                    if (info.m_finishType == (int)GuideUtils.GuideFinishType.SkillButtonFlick)
                    {
                        m_arrowPic = GuideUtils.AddArrow(m_newBtn, info, info.m_finishPar);
                        m_arrowPic.m_isBlocked = true;
                        Common.Root.coro.StartCoroutine(m_arrowPic.OverTimeClose());
                    }
                    else
                    {
                        m_arrowPic = GuideUtils.AddArrow(m_newBtn, info, (int)ArrowPanel.BgTexStyle.CircleStyle);
                    }
                    
                    // Parenting the arrow to the clone keeps them together, so destroying the
                    // clone also removes the arrow.
                    m_arrowPic.transform.parent = m_newBtn.transform;

                    //根据按钮的锚点进行微调
                    var nguiWidget = m_newBtn.gameObject.GetComponent<UIWidget>();
                    // Moves the arrow half the widget size toward its centre, e.g. a Left pivot
                    // with width 100 moves it 50 right. Combined pivots such as TopLeft match Left
                    // first, so only the horizontal shift applies.
                    if (nguiWidget != null)
                    {
                        string pivot = Enum.GetName(typeof(UIWidget.Pivot), nguiWidget.pivot);
                        var pos = m_arrowPic.transform.localPosition;
                        if (pivot.Contains("Left"))
                            m_arrowPic.transform.localPosition = new Vector3(pos.x + nguiWidget.width / 2, pos.y, pos.z);
                        else if (pivot.Contains("Right"))
                            m_arrowPic.transform.localPosition = new Vector3(pos.x - nguiWidget.width / 2, pos.y, pos.z);
                        else if (pivot.Contains("Top"))
                            m_arrowPic.transform.localPosition = new Vector3(pos.x, pos.y - nguiWidget.height / 2, pos.z);
                        else if (pivot.Contains("Bottom"))
                            m_arrowPic.transform.localPosition = new Vector3(pos.x, pos.y + nguiWidget.height / 2, pos.z);
                    }
                }
                else
                {
                    ClosePanel(null);
                }

            }
            catch (Exception)
            {
                ClosePanel(null);
            }
        }
    }
}
