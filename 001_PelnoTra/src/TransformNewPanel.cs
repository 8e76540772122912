/*
 * Builds a horizontally scrolling row of transformation cards for the player's career and handles
 * clicks that upgrade them. Awake opens the 3D camera, caches the card template's labels and wires
 * the buttons. LoadCards then walks the card table, and AddCard clones the template once per card,
 * keyed by card id in m_cardObjs. SetScrollView snaps the list to whole cards after a drag. Card
 * state comes from TransformManager's wake info, read again on each click and on each
 * UpdateWakeInfo call, which refreshes every clone and forwards card changes to the lazily created
 * TransformView.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;
using Goods;

public class TransformNewPanel : UIScene
{
    #region MemberVariables
    /// <summary>
    /// One clone of the card template per card id; UpdateWakeInfo walks it to refresh states, and a
    /// repeated id keeps only the last clone.
    /// </summary>
    private Dictionary<int, GameObject> m_cardObjs = new Dictionary<int, GameObject>();

    private Transform offsetTrs;
    /// <summary>
    /// Created only on the first press of the info button and null until then, so the destroy and
    /// update paths check it.
    /// </summary>
    private TransformView transformView;

    //card
    private GameObject m_cardParent;
    private GameObject m_cardPrefab;
    /// <summary>
    /// These labels sit on the template itself, not on a clone; AddCard writes them before cloning
    /// so each copy carries its own text.
    /// </summary>
    private UILabel m_cardName;
    private UILabel m_cardDesc;
    private UILabel m_cardFunc;

    /// <summary>
    /// Horizontal spacing between cards; the layout in AddCard and the drag snap both use it, so
    /// they change together.
    /// </summary>
    private const float itemWidth = 300f;
    #endregion

    #region ComponentMethods
    void Awake()
    {
        Singleton<UIManager>.Instance.OpenCamera(CameraType.ThreeD);

        // Get Component
        offsetTrs = transform.FindChild("Anchor/Offset");
        m_cardParent = offsetTrs.FindChild("TransformCard/List/Offset").gameObject;
        Transform cardTrs = m_cardParent.transform.FindChild("Prefab");
        m_cardPrefab = cardTrs.gameObject;
        m_cardName = cardTrs.FindChild("Name").GetComponent<UILabel>();
        m_cardDesc = cardTrs.FindChild("Desc").GetComponent<UILabel>();
        m_cardFunc = cardTrs.FindChild("Desc2").GetComponent<UILabel>();

        InitEvent();

        
        LoadCards();
        SetScrollView();
    }

    protected override void OnPreDestroy()
    {
        Singleton<UIManager>.Instance.CloseCamera(CameraType.ThreeD);
        if (transformView != null)
        {
            transformView.OnDestroyThis();
        }
    }
    #endregion

    #region MemberMethods
    private void InitEvent()
    {
        UIEventListener.Get(offsetTrs.FindChild("Close").gameObject).onClick = (GameObject _go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };

        // Attaches TransformView to the TransformInfo child on the first press only; later presses
        // leave the existing view as it is.
        UIEventListener.Get(offsetTrs.FindChild("ChangeBtn/TransformInfo").gameObject).onClick = (GameObject _go) =>
        {
            if (transformView == null)
            {
                transformView = offsetTrs.FindChild("TransformInfo").gameObject.RequireComponent<TransformView>();
            }
        };
    }

    /// <summary>
    /// Keeps only keys whose level-0 record matches the player's career. Each kept card is added at
    /// the level from its matching wake info, or at level 0 when the player has none. Example: keys
    /// 10, 11 and 12, where 11 is another career and only 12 has wake info at level 2, give clones
    /// named 1 and 2 at x 0 and 300, with 12 shown at level 2.
    /// </summary>
    private void LoadCards()
    {
        List<WakeInfo> wakeInfos = Singleton<TransformManager>.Instance.wakeInfos;
        if (wakeInfos == null) return;
        int index = 0;
        List<int> keys = TransformCard.GetKeys();
        if (keys != null)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                bool isPlay = false;

                TransformCard firstCard = TransformCard.GetByIdAndLevel(keys[i], 0);
                if (firstCard == null || firstCard.Class != ItemCheck.GetCareer) continue;

                for (int n = 0; n < wakeInfos.Count; n++)
                {
                    if (wakeInfos[n].m_cardID == keys[i])
                    {
                        AddCard(wakeInfos[n].m_cardID, wakeInfos[n].m_level, ref index);
                        isPlay = true;
                        break;
                    }
                }

                if (!isPlay)
                {
                    AddCard(keys[i], 0, ref index);
                }
            }
        }
        // Hides the template only after all clones exist, since each clone copies the template's
        // active state.
        m_cardPrefab.SetActive(false);
    }

    /// <summary>
    /// index advances only when a card record is found, so skipped cards leave no gap in names or
    /// positions.
    /// </summary>
    private void AddCard(int cardId, int cardLevel, ref int index)
    {
        TransformCard card = TransformCard.GetByIdAndLevel(cardId, cardLevel);
        if (card == null) return;

        m_cardName.text = card.Name;
        m_cardDesc.text = card.CardDesc;
        m_cardFunc.text = card.FuncDesc;

        GameObject temp = NGUITools.AddChild(m_cardParent, m_cardPrefab);
        // Names are 1-based positions; index 0 gives "1".
        temp.name = (index + 1).ToString();
        SetCardState(cardId, temp.transform);

        m_cardObjs[cardId] = temp;

        temp.transform.localPosition = new Vector3(itemWidth * index, 0f, 0f);
        index++;

        // Reads wake info again at click time so a level gained since the card was built is used.
        // At level 0 or below it offers an upgrade dialog when a next-level record exists. Above
        // level 0 it opens TransformCardPanel for the current level.
        UIEventListener.Get(temp).onClick = (GameObject _go) =>
        {
            WakeInfo cardInfo = Singleton<TransformManager>.Instance.GetWakeInfoById(cardId);

            TransformCard cardDb = TransformCard.GetByIdAndLevel(cardInfo.m_cardID, cardInfo.m_level);
            if (cardDb != null)
            {
                if (cardInfo.m_level <= 0)
                {
                    TransformCard nextCard = TransformCard.GetByIdAndLevel(cardInfo.m_cardID, (cardInfo.m_level + 1)); 
                    if(nextCard != null)
                    {                        
                        ButtonInformation leftBtnInfo = new ButtonInformation();
                        leftBtnInfo.buttonName = TextManager.GetText_S(TextDef.Panel_Buttom_SureLight);
                        leftBtnInfo.buttonFunc = () =>
                        {
                            // The bag count is checked again on confirm. On success the card items
                            // are sent first and the level-up request second, then the level-0
                            // card details are shown.
                            int count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(nextCard.NeedCardID);
                            if(count >= nextCard.NeedCardNum)
                            {
                                U2GS_UpWakeInfo msg = new U2GS_UpWakeInfo();
                                msg.m_cardID = cardInfo.m_cardID;
                                msg.m_num = (ushort)nextCard.NeedCardNum;
                                Networker.Instance.SendMessage(msg);

                                U2GS_UpGradeWakeInfo upLvMsg = new U2GS_UpGradeWakeInfo();
                                upLvMsg.m_cardID = cardInfo.m_cardID;
                                Networker.Instance.SendMessage(upLvMsg);

                                TransformCardPanel upCardPanel = Game.GlobalUI.sharedInstance.Get<TransformCardPanel>(Game.GlobalUI.GroupId.Default);
                                upCardPanel.SetCardInfo(cardDb, cardInfo.m_curNum);
                            }
                            else
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.PANEL_MALL_0041), null, null);
                            }
                           
                        };

                        ButtonInformation rightBtnInfo = new ButtonInformation();
                        rightBtnInfo.buttonName = TextManager.GetText_S(TextDef.ButtomText_Button_ClickToView);
                        
                        // A missing item record gives an empty name in the prompt rather than
                        // stopping the dialog.
                        Database.Item needCardInfo = Database.Item.Get(nextCard.NeedCardID);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.MessageInfo_CardInfo_0003), nextCard.NeedCardNum, needCardInfo != null ? needCardInfo.name : string.Empty, cardDb.Name),
                            leftBtnInfo, rightBtnInfo);
                    }
                }
                else
                {
                    TransformCardPanel cardPanel = Game.GlobalUI.sharedInstance.Get<TransformCardPanel>(Game.GlobalUI.GroupId.Default);
                    cardPanel.SetCardInfo(cardDb, cardInfo.m_curNum);
                }
            }
            
        };

        // Local copy so the async callback can test whether the panel still exists. Once the panel
        // is destroyed it compares equal to null, and the texture is unloaded instead of assigned.
        // The copy is cleared after one use.
        TransformNewPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(card.Icon, delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            if (tPanel != null)
            {
                UITexture uiTex = temp.transform.FindChild("Icon").GetComponent<UITexture>();
                if (uiTex != null && retTexture != null)
                {
                    uiTex.mainTexture = retTexture;
                    TextureLoader.ResizeUIByObj(uiTex, retObject);
                }
                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
            tPanel = null;
        });
    }
    
    /// <summary>
    /// Grays the card and shows the State marker when its level is 0 or less. Always writes the
    /// level number, and turns on LvUp when CanLvUpCard finds the next level affordable.
    /// </summary>
    private void SetCardState(int cardId, Transform trs)
    {
        WakeInfo cardInfo = Singleton<TransformManager>.Instance.GetWakeInfoById(cardId);
        bool haveGet = cardInfo.m_level > 0;

        Color color = !haveGet ? Color.gray : Color.white;
        trs.GetComponent<UISprite>().color = color;
        trs.FindChild("Icon").GetComponent<UITexture>().color = color;
        trs.FindChild("State").gameObject.SetActive(!haveGet);
        trs.FindChild("Lv").GetComponent<UILabel>().text = cardInfo.m_level.ToString();
        trs.FindChild("LvUp").gameObject.SetActive(CanLvUpCard(cardInfo));
    }

    /// <summary>
    /// After a drag, rounds the clip offset to the nearest card and springs the panel there.
    /// Example: clip x 420 gives 420/300 + 0.5 = 1.9, truncated to 1, so the target is x -300.
    /// </summary>
    private void SetScrollView()
    {
        GameObject scrollObj = offsetTrs.FindChild("TransformCard/List").gameObject;
        UIScrollView scrollView = scrollObj.RequireComponent<UIScrollView>();
        SpringPanel springPanel = scrollObj.RequireComponent<SpringPanel>();
        UIPanel uiPanel = scrollObj.GetComponent<UIPanel>();

        scrollView.onDragFinished = () =>
        {
            float x = (int)((uiPanel.finalClipRegion.x / itemWidth) + 0.5f) * itemWidth; 
            springPanel.target = new Vector3(-x, 0f, 0f);
            springPanel.enabled = true;

        };
    }

    /// <summary>
    /// True when a next-level record exists, when the bag holds at least the cards still owed
    /// (NeedCardNum minus the m_curNum already put in), and when gold plus bound gold reach
    /// NeedMoney. Example: need 5, 2 already in, 3 in the bag and enough money gives true.
    /// </summary>
    private bool CanLvUpCard(WakeInfo cardInfo)
    {
        bool canLvUp = false;
        TransformCard nextCard = TransformCard.GetByIdAndLevel(cardInfo.m_cardID, (cardInfo.m_level + 1));
        if (nextCard != null)
        {
            ulong money = 0;
            if (PelnoTra.LPersistentData.props != null)
            {
                // 金钱
                money += (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
                // 绑定金钱
                money += (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold);
            }

            canLvUp = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(nextCard.NeedCardID) >= (nextCard.NeedCardNum - cardInfo.m_curNum);
            canLvUp = canLvUp && !(money < (ulong)nextCard.NeedMoney);
        }

        return canLvUp;
    }
    #endregion

    #region AccessMethods
    /// <summary>
    /// Handles a wake update. An open TransformCardPanel is refreshed with the new level, every
    /// card's look is re-evaluated, and the changed card's function text is rewritten from its new
    /// level, reusing the record looked up for the panel. With cardChange set, the view is marked
    /// to rebuild on its next enable.
    /// </summary>
    public void UpdateWakeInfo(GS2U_WakeInfo msg, bool cardChange)
    {
        TransformCard card = null;
        TransformCardPanel cardPanel = Game.GlobalUI.sharedInstance.TryGet<TransformCardPanel>(Game.GlobalUI.GroupId.Default);
        if (cardPanel != null)
        {
            card = TransformCard.GetByIdAndLevel(msg.m_cardID, msg.m_level);
            cardPanel.SetCardInfo(card, msg.m_curNum);
        }

        foreach (int cardId in m_cardObjs.Keys)
        {
            GameObject cardObj;
            if (m_cardObjs.TryGetValue(cardId, out cardObj))
            {
                SetCardState(cardId, cardObj.transform);

                if (msg.m_cardID == cardId)
                {
                    if (card == null) card = TransformCard.GetByIdAndLevel(msg.m_cardID, msg.m_level);
                    if (card != null)
                    {
                        cardObj.transform.FindChild("Desc2").GetComponent<UILabel>().text = card.FuncDesc;
                    }
                }
            }
        }

        if (cardChange && transformView != null)
        {
            transformView.CardChange();
        }
    }
    #endregion
}
