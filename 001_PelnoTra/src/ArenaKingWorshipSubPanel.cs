/*
 * Runs the arena king-worship sub-panel, which shows up to five player cards, one per honour rank
 * from 1 to 5. Awake collects the card children, wires the close button, starts loading the
 * background and then hides the panel, which also clears the cards. Callers fill the panel through
 * SetKingPlayerCards: each player info is placed on the card for its arena rank, and ranks with no
 * player get an empty card. Worship clicks send a worship message for the clicked player and then
 * request a fresh king list. The delegates passed to ForEach are cached in fields, and Update uses
 * one of them every frame to refresh card skins.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.CommonHelper;

using Network.Messages;

using Locale;

//----------------------------------------------
public class ArenaKingWorshipSubPanel : MonoBehaviour {
    /// <summary>
    /// The numeric values matter: InitCarComponents casts its loop index 1..5 to this enum, and
    /// SetKingPlayerCard casts a player's arena rank to it, so rank N maps straight to card N.
    /// </summary>
    enum HonourRank
    {
        Rank1 = 1,
        Rank2 = 2,
        Rank3 = 3,
        Rank4 = 4,
        Rank5 = 5,
    }

    // --------------------------------------------------------------------
    const int msr_kingCardComponentCount = 5;
    /// <summary>
    /// The rank number is appended to this name, so the card children must be named
    /// Card3D_Component1 through Card3D_Component5.
    /// </summary>
    const string msr_componentName = "Card3D_Component";

    // --------------------------------------------------------------------
    Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<HonourRank, ArenaPanel.PlayerCardComponent> m_kingWorshipPlayerCards;

    // ---------------------------------------------------------------------
    UITexture m_image;

    // -----------------------------------------------
    List<HonourRank> getHonourRankList
    {
        // Returns a new list on every read, so SetKingPlayerCards can remove ranks from its copy
        // without changing later reads.
        get{
            List<HonourRank> _ranks = new List<HonourRank>(msr_kingCardComponentCount);
            _ranks.Add(HonourRank.Rank1);
            _ranks.Add(HonourRank.Rank2);
            _ranks.Add(HonourRank.Rank3);
            _ranks.Add(HonourRank.Rank4);
            _ranks.Add(HonourRank.Rank5);
            return _ranks;
        }
    }

    // ---------------------------------------------
    List<HonourRank> honourRankList;
    System.Action<ArenaData.PlayerArenaInfo> _action_ShowChallengeInfo;
    System.Action<ArenaKingWorshipSubPanel.HonourRank, ArenaPanel.PlayerCardComponent> _action_SetHonourCardInfo;
    System.Action<ArenaKingWorshipSubPanel.HonourRank, ArenaPanel.PlayerCardComponent> _action_ResetKingWorshipBtn;
    System.Action<ArenaKingWorshipSubPanel.HonourRank, ArenaPanel.PlayerCardComponent> _action_UpdateUISkin;

    // ---------------------------------------------
    void Awake()
    {
        InitPanelObjs();
        // Hides the panel as soon as it is created; this also resets the cards and sets
        // ArenaPanel.setCardShow back to true.
        OnClick_CloseKingWorshipPanel(base.gameObject);
    }

    // --------------------------------------------------------------------
    void Start()
    {
    }

    // --------------------------------------------------------------------
    void OnDestroy()
    {
        // Releases the background texture that DrawArenaKingPanelBG loaded during Awake.
        ReleaseArenaKingPanelBG();
    }

    // ---------------------------------------------------------------------
    void InitPanelObjs()
    {
        m_image = UIHelps.GetComponentInChild<UITexture>(base.transform, "image");
        InitCarComponents();

        UIHelps.CreateMaskCollider(UIHelps.GetGameObject(base.transform, "BackGround"));
        UIHelps.SetUIEventVoidDelegate(UIHelps.GetGameObject(base.transform, "CloseBtn"), OnClick_CloseKingWorshipPanel, true);

        DrawArenaKingPanelBG();
    }

    // --------------------------------------------------
    void InitCarComponents()
    {
        // Builds the dictionary only once; later calls from SetKingPlayerCards return at once and
        // keep the existing cards.
        if(m_kingWorshipPlayerCards == null)
        {
            m_kingWorshipPlayerCards = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<HonourRank,ArenaPanel.PlayerCardComponent>();
            for(int i=1; i<=msr_kingCardComponentCount; i++)
            {
                HonourRank _rank = (HonourRank)i;

                string _goName = string.Format("{0}{1}", msr_componentName, i.ToString());
                GameObject _go = UIHelps.GetGameObject(base.transform, _goName);
                // A missing child is skipped, so the dictionary can hold fewer than five ranks,
                // and later lookups for that rank fail.
                if(_go != null)
                {
                    ArenaPanel.PlayerCardComponent _component = new ArenaPanel.PlayerCardComponent(_go);

                    if(_component.m_honour != null)
                    {
                        switch(_rank)
                        {
                            case HonourRank.Rank1:
                                _component.m_honour.text = TextManager.GetText_S((TextDef)TextForMatType.ArenaKingRank_1);
                                break;

                            case HonourRank.Rank2:
                                _component.m_honour.text = TextManager.GetText_S((TextDef)TextForMatType.ArenaKingRank_2);
                                break;

                            case HonourRank.Rank3:
                                _component.m_honour.text = TextManager.GetText_S((TextDef)TextForMatType.ArenaKingRank_3);
                                break;

                            case HonourRank.Rank4:
                                _component.m_honour.text = TextManager.GetText_S((TextDef)TextForMatType.ArenaKingRank_4);
                                break;

                            case HonourRank.Rank5:
                                 _component.m_honour.text = TextManager.GetText_S((TextDef)TextForMatType.ArenaKingRank_5);
                                break;
                            default:
                            break;
                        }
                    }

                    // Each rank is added at most once, because the dictionary is built only while
                    // it is still null.
                    m_kingWorshipPlayerCards.Add(_rank, _component);
                }
            }
        }
    }

    // -------------------------------------------
    void OnClick_CloseKingWorshipPanel(GameObject go)
    {
        SetShowPanelStep(false);
    }

    // -------------------------------------------
    public void OnClick_ShowKingWorshipPanel(GameObject go)
    {
        SetShowPanelStep(true);
    }

    // ------------------------------
    public void OnClick_KingWorshipBtn(GameObject sender)
    {
        ArenaData.PlayerArenaInfo _passData = UICustomDataHolder.Get(sender).data as ArenaData.PlayerArenaInfo;
        // Ignores clicks with no attached player data or with a player id of 0.
        if (_passData != null && _passData.m_playerCommonBaseInfo != null && _passData.m_playerCommonBaseInfo.m_playerID != 0uL)
        {
            UInt64 player_ID = 0uL;
            // Clicking your own card does nothing, so you can never worship yourself.
            if (EntityHelps.GetLP_RoleID(ref player_ID) && player_ID == _passData.m_playerCommonBaseInfo.m_playerID)
            {
                return;
            }

            // Runs the worship send and then a king-list request in one coroutine, so the cards
            // are re-requested after each worship.
            StartCoroutine(
                UIHelps.DoFuncAfterFunc(() => {
                        Send_U2GS_WorshipTarget(_passData.m_playerCommonBaseInfo.m_playerID);
                    }, 2,
                    () => {
                        ArenaPanel.Send_U2GS_RequestKingList();
                    }
                )
            );
        }
    }

    // ------------------------------
    void SetShowPanelStep(bool toShow)
    {
        if(toShow == false)
        {
            // Hiding passes null, which takes the else branch of SetKingPlayerCards and turns
            // every card back into an empty card.
            SetKingPlayerCards(null);
        }

        base.gameObject.SetActive(toShow);
        // The flag is the reverse of this panel's visibility: ArenaPanel's cards are flagged as
        // shown only while this panel is hidden.
        ArenaPanel.setCardShow = !toShow;
    }

    // --------------------------------
    void Send_U2GS_WorshipTarget(UInt64 playerID)
    {
        U2GS_WorshipTarget _msg = new U2GS_WorshipTarget();
        _msg.m_roleID = playerID;
        Network.Networker.Instance.SendMessage(_msg);
    }

    // ------------------------------
    public void SetKingPlayerCards(List<ArenaData.PlayerArenaInfo> challengeInfos)
    {
        if(challengeInfos != null && challengeInfos.Count > 0)
        {
            InitCarComponents();
            if(m_kingWorshipPlayerCards != null && m_kingWorshipPlayerCards.Count > 0)
            {
                // Takes a fresh list of all five ranks; action_ShowChallengeInfo removes each rank
                // it fills, so the ranks left over have no player.
                honourRankList = getHonourRankList;

                challengeInfos.ForEach(action_ShowChallengeInfo);

                if(honourRankList != null && honourRankList.Count > 0)
                {
                    for(int i=0; i<honourRankList.Count; i++)
                    {
                        ArenaPanel.PlayerCardComponent _component = null;
                        if( m_kingWorshipPlayerCards.TryGetValue(honourRankList[i],out _component)
                            && _component != null)
                        {
                            // Worked example: infos with ranks 1 and 3 leave ranks 2, 4 and 5 in
                            // the list, and those three cards get no player and a close-panel
                            // click handler.
                            _component.SetHonourCardInfo(null, null, OnClick_CloseKingWorshipPanel, true);
                        }
                    }
                }
            }
        }
        else
        {
            if(m_kingWorshipPlayerCards != null)
            {
                m_kingWorshipPlayerCards.ForEach(action_SetHonourCardInfo);
            }
        }
    }

    // ---------------------------------------
    public bool SetKingPlayerCard(ArenaData.PlayerArenaInfo challengeInfo, bool toInitModel = true)
    {
        // Expects m_kingWorshipPlayerCards to exist already, since it is read without a null
        // check; SetKingPlayerCards makes sure of this first.
        bool _showPlayerSuccess= false;
        if(challengeInfo != null && challengeInfo.m_playerArenaStatus != null)
        {
            ArenaPanel.PlayerCardComponent _component = null;
            // Ranks outside 1..5 have no dictionary entry, so TryGetValue fails and the method
            // returns false without changing any card.
            HonourRank _rank = (HonourRank)challengeInfo.m_playerArenaStatus.m_arenaRank;
            if( m_kingWorshipPlayerCards.TryGetValue(_rank,out _component)
                && _component != null)
            {
                _component.SetHonourCardInfo(challengeInfo, null, OnClick_KingWorshipBtn, toInitModel);
                _showPlayerSuccess = true;
            }
        }
        return _showPlayerSuccess;
    }

    // 重置按钮.
    public void ResetAllKingWorshipBtns()
    {
        if(m_kingWorshipPlayerCards != null)
        {
            m_kingWorshipPlayerCards.ForEach(action_ResetKingWorshipBtn);
        }
    }

    // ---------------------
    void DrawArenaKingPanelBG()
    {
        if(m_image != null)
        {
            // Loads the background asynchronously; the callback below only acts if the image has
            // gone by the time the load finishes.
            UIHelps.DrawTexture_Async( m_image.gameObject, "Textures/UI/tianti_bak", null, DrawArenaKingPanelBG_SyncReadTexture, false);
        }
    }

    // ------------------------
    void ReleaseArenaKingPanelBG()
    {
        if(m_image != null)
        {
            UIHelps.UnloadTexture(ref m_image);
        }
    }

    // -----------------------
    void DrawArenaKingPanelBG_SyncReadTexture(UnityEngine.Object _texture)
    {
        if(m_image == null)
        {
            // The UITexture is gone, so the loaded texture has no target and is unloaded at once.
            Texture2D _texture2D = _texture as Texture2D;
            TextureLoader.UnloadTexture(ref _texture2D);
            return;
        }
    }

    // ---------------------------------------------
    System.Action<ArenaData.PlayerArenaInfo> action_ShowChallengeInfo
    {
        get{
            // Each of these delegates is built once on first use and then reused, so the per-frame
            // ForEach in Update does not create a new delegate each call.
            if(_action_ShowChallengeInfo == null)
            {
                _action_ShowChallengeInfo = (_arenaInfo)=>
                {
                    bool _toInitModel = true;
                    // For the local player's own card the model is not initialised, so toInitModel
                    // is passed as false.
                    if(ArenaPanel.CheckRoleIDIsPlayer(_arenaInfo.m_playerCommonBaseInfo.m_playerID))
                    {
                        _toInitModel = false;
                    }
                    if(SetKingPlayerCard(_arenaInfo, _toInitModel))
                    {
                        HonourRank _honourRank = (HonourRank)(int)_arenaInfo.m_playerArenaStatus.m_arenaRank;
                        if(honourRankList != null)
                        {
                            // Removes only ranks that were actually placed; a rank that failed to
                            // place stays in the list and gets an empty card later.
                            honourRankList.Remove(_honourRank);
                        }
                    }
                };
            }
            return _action_ShowChallengeInfo;
        }
    }

    // ---------------------------------------------------
    System.Action<HonourRank, ArenaPanel.PlayerCardComponent> action_SetHonourCardInfo
    {
        get{
            if(_action_SetHonourCardInfo == null)
            {
                _action_SetHonourCardInfo = (_honourRank, _cardComponent)=>
                {
                    if(_cardComponent != null)
                    {
                        _cardComponent.SetHonourCardInfo(null, null, OnClick_CloseKingWorshipPanel, true);
                    }
                };
            }
            return _action_SetHonourCardInfo;
        }
    }

    // ---------------------------------------------------
    System.Action<HonourRank, ArenaPanel.PlayerCardComponent> action_ResetKingWorshipBtn
    {
        get{
            if(_action_ResetKingWorshipBtn == null)
            {
                _action_ResetKingWorshipBtn = (_honourRank, _cardComponent)=>
                {
                    if(_cardComponent != null)
                    {
                        _cardComponent.ResetKingWorshipBtn();
                    }
                };
            }
            return _action_ResetKingWorshipBtn;
        }
    }

    // ---------------------------------------------------
    System.Action<HonourRank, ArenaPanel.PlayerCardComponent> action_UpdateUISkin
    {
        get{
            if(_action_UpdateUISkin == null)
            {
                _action_UpdateUISkin = (_honourRank, _cardComp)=>
                {
                    if(_cardComp != null)
                    {
                        _cardComp.UpdateUISkin();
                    }
                };
            }
            return _action_UpdateUISkin;
        }
    }

    // -------------------------------------------
    void Update ()
    {
        if(m_kingWorshipPlayerCards != null)
        {
            // Refreshes the skin of every card every frame while the component is active.
            m_kingWorshipPlayerCards.ForEach(action_UpdateUISkin);
        }
    }

}
