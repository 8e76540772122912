/*
 * Runs the turn-based pet battle screen. It shows the fighting queue as a row of cards, plus a
 * countdown, a skip button, and either the local player's head (PvE, BattleType 0) or an opposing
 * city's head and HP bar. Static On... handlers pass battle events to the live panel. Each fighter
 * is a CharaComponent in m_charaComponentList, and the list order is the queue order: when a
 * fighter moves or attacks, the list is rotated so that fighter sits at index 0, and then the
 * cards are laid out again. Cards are only built after Start, so a queue that arrives earlier is
 * stored and drawn once Start runs.
 */
using UnityEngine;
using System.Collections;
using static Common.CommonHelper.ContainerUtils;
using Common;
using Locale;
using Common.CommonHelper;
using System.Collections.Generic;
using PelnoTra;
using Database;
using MountAndPet;
using System;

/// <summary>
/// Awake stores this panel in Instance and then builds its delegates and UI references. The static
/// handlers reach the panel only through Instance or through the panel manager's accessor.
/// </summary>
public class PetRoundBattlePanel : UIScene
{
    //卡片状态
    enum CampType
    {
        ENEMY = 0,
        FRIENDLY
    }

    /// <summary>
    /// The role a card plays when the cards are laid out again. HEAD turns on the card's item
    /// effect. BODY and TAIL leave it off, and the card goes to its grid slot at scale 1 times the
    /// adjustment.
    /// </summary>
    enum MoveCardTweenType
    {
        HEAD = 0,
        BODY,
        TAIL,
    }

    /// <summary>
    /// View state for one fighter: its code, its queue slot, its icon id, its side and its HP, plus
    /// cached references into its card. This is a plain class, not a component, so its coroutines
    /// are started on Root.coro.
    /// </summary>
    class CharaComponent
    {        
        public ulong m_charaCode;
        /// <summary>
        /// Index in the queue. It also sets the card's panel depth to 50 plus this value, so a card
        /// further back gets a higher depth.
        /// </summary>
        public int m_charaQueuePos;
        public int m_icon;
        public bool m_isEnemy;

        private GameObject m_charaCard;
        private GameObject m_bg;
        private UISprite m_iconSP;
        private UISprite m_hpSP;
        private UILabel m_dmgLabel;
        private GameObject m_itemEffect;
        private GameObject m_beAttackAnchor;
        private GameObject m_beAttackMark;
        /// <summary>
        /// Counts PlayBeAttackMark(true) calls that have not yet been matched by a false call. The
        /// mark stays visible until the count falls back to zero.
        /// </summary>
        private int m_beAttackCount = 0;
        /// <summary>
        /// These defaults are overwritten from the battle's initial data in InitPetBattleQueue. The
        /// bar fill is m_curHP divided by m_fullHP.
        /// </summary>
        public uint m_fullHP = 100;
        public int m_curHP = 100;

        const string msr_beAttackArrowAnimeName = "BeAttackArrow";

        public GameObject charaCard
        {
            set
            {
                // Assign this only after the prefab has been instantiated, because the children
                // are looked up by fixed paths under the card. Assigning null keeps the references
                // cached from the previous card.
                m_charaCard = value;
                if (m_charaCard != null)
                {
                    m_bg = m_charaCard.transform.GetGameObject("BG");
                    m_iconSP = m_charaCard.GetComponentInChild<UISprite>("BG/Head_BG/Head_Sprite");
                    m_hpSP = m_charaCard.GetComponentInChild<UISprite>("BG/Blood_BG/Blood_Sprite");
                    m_dmgLabel = m_charaCard.GetComponentInChild<UILabel>("BG/DmgSample_Label");
                    m_itemEffect = m_charaCard.transform.GetGameObject("BG/ItemEffect");
                    m_beAttackAnchor = m_charaCard.transform.GetGameObject("BG/BeAttackAnchor");
                    m_beAttackMark = m_charaCard.transform.GetGameObject("BG/BeAttackAnchor/BeAttackMark");
                    
                }
            }
            get 
            {
                return m_charaCard;
            }
        }

        const int msr_cardBaseDepth = 50; // depth = 50 + m_charaQueuePos
        const float msr_scaleTime = 0.3f;
        const float msr_posChangeTime = 0.5f;

        public CharaComponent()
        {
        }

        /// <summary>
        /// Takes a 32-bit code that is widened into the 64-bit field. InitPetBattleQueue does not
        /// use this constructor; it sets the fields on the component it gets.
        /// </summary>
        public CharaComponent( uint charaCode, int charaQueuePos, bool isEnemy )
        {
            m_charaCode = charaCode;
            m_charaQueuePos = charaQueuePos;
            m_isEnemy = isEnemy;
        }

        /// <summary>
        /// Example: the card at queue position 3 gets depth 53.
        /// </summary>
        public void SetDepth()
        {
            SetDepth( msr_cardBaseDepth + m_charaQueuePos );
        }

        public void SetDepth( int settingDepth )
        {
            if ( m_charaCard != null )
            {
                UIPanel uiPanel = m_charaCard.GetComponent<UIPanel>();
                if (uiPanel != null)
                {
                    uiPanel.depth = settingDepth;
                }
                
            }
        }

        // 扣血
        void SetHP( int disHp )
        {
            if ( m_hpSP != null)
            {
                m_curHP += disHp;
                m_curHP = (m_curHP >= 0) ? m_curHP : 0;
                // A full HP of 0 is raised to 1 so that the fill division below cannot divide by
                // zero.
                m_fullHP = ( m_fullHP != 0 ) ? m_fullHP : 1;

                m_hpSP.fillAmount = ((float)m_curHP / (float)m_fullHP);
            }
        }

        // 设置宠物头像
        public void DrawPetIcon()
        {
            if ( m_iconSP != null )
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_iconSP, m_icon.ToString());
            }
        }

        // 归位
        public void Reset()
        {
            if ( m_charaCard != null )
            {
                m_charaCard.transform.localScale = Vector2.one;
                if ( m_hpSP != null )
                {
                    m_hpSP.fillAmount = ((float)m_curHP/(float)m_fullHP);
                }
            }
        }

        /// <summary>
        /// Each call restarts the 0.5 s one-shot tween from wherever the card is at that moment. A
        /// new target therefore takes over smoothly from any tween that is still running.
        /// </summary>
        public void TweenToPosition( Vector3 pos )
        {
            if ( m_charaCard != null )
            {
                TweenPosition tw = m_charaCard.RequireComponent<TweenPosition>();
                if ( tw != null )
                {
                    tw.style = UITweener.Style.Once;
                    tw.duration = msr_posChangeTime;
                    tw.from = m_charaCard.transform.localPosition;
                    tw.to = pos;
                    tw.ResetToBeginning();
                    tw.PlayForward();
                }
            }
        }

        /// <summary>
        /// The tween runs for 0.3 s, from the current scale to a uniform scale. For example, 1.5
        /// makes the card one and a half times its normal size.
        /// </summary>
        public void TweenToScale( float scale )
        {
            if ( m_charaCard != null )
            {
                TweenScale tw = m_charaCard.RequireComponent<TweenScale>();
                if ( tw != null )
                {
                    tw.style = UITweener.Style.Once;
                    tw.duration = msr_scaleTime;
                    tw.from = m_charaCard.transform.localScale;
                    tw.to = Vector3.one * scale;
                    tw.ResetToBeginning();
                    tw.PlayForward();
                }
            }
        }

        /// <summary>
        /// The tween always starts from full opacity, not from the current alpha, and runs over the
        /// same 0.5 s as the position tween.
        /// </summary>
        public void TweenToAlpha( float alpha )
        {
            if (m_charaCard != null)
            {
                TweenAlpha aT = m_charaCard.RequireComponent<TweenAlpha>();
                if ( aT != null )
                {
                    aT.style = UITweener.Style.Once;
                    aT.duration = msr_posChangeTime;
                    aT.from = 1f;
                    aT.to = alpha;
                    aT.ResetToBeginning();
                    aT.PlayForward();
                }
            }
        }

        public void SetItemEffect( bool toEffect )
        {
            if ( m_itemEffect != null )
            {
                m_itemEffect.gameObject.SetActive(toEffect);
            }
        }

        /// <summary>
        /// Applies the HP change first. It then spawns a floating copy of the damage label under
        /// the card background, showing the raw disHp value. For any change of zero or less it also
        /// releases one hold on the under-attack mark.
        /// </summary>
        public void SetBeAttacked( int disHp )
        {
            SetHP(disHp);
            //dmg label
            if ( m_dmgLabel != null && m_bg != null )
            {
                // The label in the prefab works as a template. Each hit gets its own clone, so
                // several hits can show at once and the template itself is never changed.
                GameObject labelObj = NGUITools.AddChild(m_bg, m_dmgLabel.gameObject);
                if ( labelObj != null )
                {
                    UILabel label = labelObj.GetComponent<UILabel>();
                    if ( label != null )
                    {
                        label.text = disHp.ToString();
                    }
                    // Started on Root.coro because CharaComponent cannot start coroutines itself.
                    Root.coro.StartCoroutine(PlayDmgLabelAnime(labelObj));                   
                }
            }

            if (disHp <= 0)
            {
                PlayBeAttackMark(false);             
            }
        }

        /// <summary>
        /// Activates the cloned label and raises it 100 units over 0.5 s. If its Animation is idle
        /// it plays "CheckIn". The clone is destroyed after the same 0.5 s.
        /// </summary>
        IEnumerator PlayDmgLabelAnime( GameObject go )
        {
            if ( go == null )
                yield break;
                
            go.SetActive(true);
            TweenPosition posTween = go.RequireComponent<TweenPosition>();
            if ( posTween != null )
            {
                posTween.style = UITweener.Style.Once;
                posTween.duration = msr_posChangeTime;
                posTween.from = go.transform.localPosition;
                posTween.to = posTween.from + Vector3.up * 100;
                posTween.ResetToBeginning();
                posTween.PlayForward();
            }
            Animation animation = go.GetComponent<Animation>();
            if (animation != null && !animation.isPlaying)
            {
                animation.Play("CheckIn");
            }
            yield return new WaitForSeconds(msr_posChangeTime);
            if (go != null)
                GameObject.Destroy(go);
        }

        /// <summary>
        /// Reset runs first so the card fades from normal scale. The card then sinks 100 units
        /// while its alpha goes to 0, and the GameObject is destroyed after 0.5 s. The component
        /// itself is dropped from the list by RemoveFunc.
        /// </summary>
        public void SetCardFadeOut()
        {
            if ( m_charaCard != null )
            {
                Reset();
                TweenToAlpha(0);
                TweenToPosition(m_charaCard.transform.localPosition + Vector3.down * 100);

                Root.coro.StartCoroutine( PlayCardDestroy() );
            }
        }

        IEnumerator PlayCardDestroy()
        {
            yield return new WaitForSeconds(msr_posChangeTime);
            if ( m_charaCard != null )
            {
                GameObject.Destroy(m_charaCard);
            }
        }

        /// <summary>
        /// Reference-counted marker. Each true call shows the mark and adds one. Each false call
        /// takes one away, and the mark is hidden only when the count reaches zero, so two
        /// attackers aiming at the same card need two releases.
        /// </summary>
        public void PlayBeAttackMark( bool toPlay )
        {
            if ( m_beAttackMark != null )
            {
                if ( toPlay )
                {
                    m_beAttackMark.SetActive(toPlay);
                    ++m_beAttackCount;
                    {
                        // The anchor animation and the arrow clip are started only when they are
                        // idle, so repeated marks do not restart a loop that is already playing.
                        Animation animation = m_beAttackAnchor.GetComponent<Animation>();
                        if (animation != null && !animation.isPlaying)
                        {
                            animation.Play();
                        }
                        Animation arrowAnime = m_beAttackMark.GetComponent<Animation>();
                        if (arrowAnime != null && !arrowAnime.isPlaying)
                        {
                            arrowAnime.Play(msr_beAttackArrowAnimeName);
                        }
                    }

                }
                else
                {
                    --m_beAttackCount;
                    if ( m_beAttackCount <= 0 )
                    {
                        m_beAttackCount = 0;
                        m_beAttackMark.SetActive(toPlay);
                    }
                }
            }  
        }

        /// <summary>
        /// Clears the count before the release call, so any outstanding holds are dropped and the
        /// mark is hidden at once.
        /// </summary>
        public void SetForceToStopPlayBeAttackMark()
        {
            m_beAttackCount = 0;
            PlayBeAttackMark( false );
        }
    }

    /// <summary>
    /// Set in Awake. Every static handler below does nothing while it is null.
    /// </summary>
    public static PetRoundBattlePanel Instance = null;


    // panel basic object list
    private Transform tempTran;
    private UILabel m_countDownTimerLabel;
    private UISprite m_localPlayerHeadPicture;
    private UILabel m_localPlayerNameLabel;
    private UISprite m_opponentlayerHeadPicture;
    private UILabel m_opponentlayerNameLabel;
    private GameObject m_skipBattleBtn;
    private UILabel m_skipBattleBtnLabel;

    private GameObject m_battleCardComponentPrefab_enemy;
    private GameObject m_battleCardComponentPrefab_friendly;

    //新版本更改
    private GameObject m_opponentNode;

    private Transform m_cardGrid;
    private Transform m_chapterPoint;
    private UILabel m_turnLabel;
    private UILabel m_titleLabel;

    private Transform m_pvpHeadPoint;
    private Transform m_pveHeadPoint;
    private UISprite m_pvpBloodChange;
    private HeadBloodEff m_pvpBloodEffect;
    /// <summary>
    /// City HP values, used only in the non-PvE branch. The bar shows m_pvpHp divided by
    /// m_pvpMaxHp, clamped to 0..1.
    /// </summary>
    private Single m_pvpMaxHp;
    private Single m_pvpHp;

    private GameObject m_cardAreaPosMark;

    /// <summary>
    /// Positions for the head card while it is moving or attacking. They stay zero until
    /// AutoInitSimpleGrid computes them from the card area mark.
    /// </summary>
    private Vector2 m_movingPos = Vector2.zero;
    private Vector2 m_attackPos = Vector2.zero;

    /// <summary>
    /// GetPetIcon looks up monster fallback icons here by monster category.
    /// </summary>
    private static Dictionary<MonsterType, int> ms_monsterTypeIconNum = new Dictionary<MonsterType, int>
                                                                {
                                                                    {MonsterType.Normal, 432},
                                                                    {MonsterType.Others,433},
                                                                    {MonsterType.Boss,434}
                                                                };

    const float msr_cardMovingScale = 1.2f;
    const float msr_cardAttackScale = 1.5f;
    const int msr_defaultCharaIcon = 201;
    /// <summary>
    /// The card grid cell is 120 by 150 with up to 100 columns, so in practice the queue is laid
    /// out as a single row.
    /// </summary>
    const int msr_card_w = 120;
    const int msr_card_h = 150;
    const int msr_card_maxCol = 100;

    // local data list // data not initial;
    private List<RoundBattleSequence> m_petDataList;
    /// <summary>
    /// Keyed by fighter code. Its order is the queue order: index 0 is the current head, and
    /// SwitchCardPosition rotates entries from the front to the back.
    /// </summary>
    private DictionaryOptimised_NewType<ulong, CharaComponent> m_charaComponentList = new DictionaryOptimised_NewType<ulong, CharaComponent>();

    /// <summary>
    /// Stays null until a head is set. The getter reports an unset head as 0.
    /// </summary>
    private ulong? m_curHeadMobCode = null;
    public ulong curHeadMobCode
    {
        set { m_curHeadMobCode = value; }
        get
        {
            ulong? localCode = m_curHeadMobCode;
            return localCode == null ? 0 : (ulong)localCode;
        }
    }
    /// <summary>
    /// The previous head, which is the card tweened with the TAIL type during the next layout.
    /// </summary>
    private ulong m_curTailMobCode = 0;

    UIHelps.SimpleGrid myGrid = null;

    /// <summary>
    /// Stays true until Start runs. While it is true, ShowBattleCharaCards only keeps the data and
    /// does not create cards.
    /// </summary>
    private bool m_doWaitForStart = true;

    /// <summary>
    /// The delegates are created before anything can iterate the list. Instance is published before
    /// the UI lookups, and the wait flag is set so that any queue data that arrives before Start is
    /// held back.
    /// </summary>
    void Awake()
    {
        tempTran = transform;
        DictForEachFunc();
        m_doWaitForStart = true;
        Instance = this;
        //add panel obj
        InitPanelObjs();
        InitPanelObjFuncs();
        InitFont();
        RegNetMsgCallBack();
    }

    /// <summary>
    /// Clears the wait flag and builds the cards for any queue already received.
    /// </summary>
    void Start()
    {
        m_doWaitForStart = false;
        ShowBattleCharaCards();
    }

    protected override void OnPreDestroy()
    {       
    }

    /// <summary>
    /// Resolves every UI reference from fixed child paths. It then shows either the PvE head with
    /// the chapter title, or the PvP city head with its HP bar, and hides the other.
    /// </summary>
    void InitPanelObjs()
    {
        m_countDownTimerLabel = tempTran.GetComponentInChild<UILabel>("CenterAnchor/CountDownNum_Label");
        m_localPlayerHeadPicture = tempTran.GetComponentInChild<UISprite>("TopLeftAnchor/MyHeadOffset/Head");
        m_localPlayerNameLabel = tempTran.GetComponentInChild<UILabel>("TopLeftAnchor/MyHeadOffset/Head/Name");
        m_skipBattleBtn = tempTran.GetGameObject("TopRightAnchor/SkipButton");
        m_skipBattleBtnLabel = tempTran.GetComponentInChild<UILabel>("TopRightAnchor/SkipButton/SkipButton_Label");

        m_battleCardComponentPrefab_enemy = tempTran.GetGameObject("Prefabs/BattleCardComponent_Enemy");
        m_battleCardComponentPrefab_friendly = tempTran.GetGameObject("Prefabs/BattleCardComponent_Friendly");


        //NewPanelObj
        m_cardGrid = tempTran.FindChild("BottomLeftAnchor/CardGrid");
        m_cardAreaPosMark = tempTran.GetGameObject("BottomLeftAnchor/CardAreaPosMark");

        m_opponentNode = tempTran.GetGameObject("TopRightAnchor/OppenentHeadOffset");

        m_chapterPoint = tempTran.FindChild("TopCenterAnchor/Chapter");
        m_turnLabel = m_chapterPoint.FindChild("Num").GetComponent<UILabel>();
        m_turnLabel.text = string.Empty;
        m_titleLabel = m_chapterPoint.FindChild("TitleDesc").GetComponent<UILabel>();
        m_titleLabel.text = string.Empty;


        m_pveHeadPoint = tempTran.Find("TopLeftAnchor/MyHeadOffset/Head");
        m_pvpHeadPoint = tempTran.Find("TopCenterAnchor/Head");
        m_pvpBloodChange = m_pvpHeadPoint.GetComponentInChild<UISprite>("BloodChange/Change");
        m_pvpBloodEffect = m_pvpHeadPoint.GetGameObject("BloodChange/Effect").RequireComponent<HeadBloodEff>();

        m_opponentlayerHeadPicture = m_pvpHeadPoint.GetComponentInChild<UISprite>("HeadPic");
        m_opponentlayerNameLabel = m_pvpHeadPoint.GetComponentInChild<UILabel>("Name");

        // Adds a mask collider to the centre background of the panel.
        tempTran.GetGameObject("CenterAnchor/BG").CreateMaskCollider();
        // BattleType 0 is treated as PvE. Any other value takes the PvP path.
        if (PetActivityManager.Instance.BattleType == 0)//PvE
        {
            LocalPlayer player = EntityHelps.GetLP();
            if(player!= null)
            {
                SetLPHeadShow(player.GetProp_Career() , player.GetProp_Name());
            }
            m_pvpHeadPoint.gameObject.SetActive(false);
            SetTitle();
        }
        else//PVP
        {
            CityInfo city = PetActivityManager.Instance.GetCityCurBattle();
            if (city != null)
            {
                SetPlayerHeadShow(city.RoleCareer, city.RoleName);
            }
            m_pveHeadPoint.gameObject.SetActive(false);
            m_chapterPoint.gameObject.SetActive(false);
            // The city HP bar is set only when a city is available.
            if (city != null)
            {
                m_pvpMaxHp = city.CityMax;
                m_pvpHp = city.CityHp;
                SetPlayerHp();
            }
        }
    }

    /// <summary>
    /// Wires the skip button to OnClick_SkipBattle and makes it visible.
    /// </summary>
    void InitPanelObjFuncs()
    {
        m_skipBattleBtn.SetUIEventVoidDelegate(OnClick_SkipBattle);
        if (m_skipBattleBtn != null)
        {
            m_skipBattleBtn.SetActive(true);
        }
    }

    void InitFont()
    {
        WriteLabel(m_skipBattleBtnLabel, TextManager.GetText_S(TextDef.UI_SkipButtonInfo), Color.white);
    }

    void RegNetMsgCallBack()
    {
    }

    /// <summary>
    /// Stores the queue and fills one CharaComponent per valid entry, keyed by code. The first
    /// entry's code becomes the head, and queue positions follow list order. Camp 0 marks an enemy
    /// card. Entries with no initData are skipped, so if entry 0 has none, the head is not set from
    /// it.
    /// </summary>
    public void InitPetBattleQueue(List<RoundBattleSequence> petDataList)
    {
        m_petDataList = petDataList;
        if ( petDataList != null && petDataList.Count > 0)
        {
            if ( m_charaComponentList == null )
            {
                m_charaComponentList = new DictionaryOptimised_NewType<ulong, CharaComponent>();
            }
            Int32 count = petDataList.Count;
            for (int i = 0; i < count; ++i)
            {
                RoundBattleSequence itemData = petDataList[i];
                if (itemData != null && itemData.initData != null)
                {
                    if (i == 0)
                    {
                        curHeadMobCode = itemData.code;
                    }
                    int posIndex = i;

                    // add card data
                    CharaComponent component = null;
                    if (m_charaComponentList != null)
                    {
                        // The component for this code comes from LazyCheckValue and is filled in
                        // only if it is non-null.
                        m_charaComponentList.LazyCheckValue(itemData.code, out component);
                        if (component != null)
                        {
                            component.m_charaCode = itemData.code;
                            component.m_charaQueuePos = posIndex;
                            component.m_fullHP = itemData.initData.m_hp;
                            // Current HP starts equal to full HP, so each card begins with a full
                            // bar.
                            component.m_curHP = (int)component.m_fullHP;
                            component.m_icon = GetPetIcon((int)itemData.initData.m_id);
                            if (itemData.initData.m_camp == 0)
                            {
                                component.m_isEnemy = true;
                            }
                            else
                            {
                                component.m_isEnemy = false;
                            }
                        }
                    }
                }
            }
            ShowBattleCharaCards();
        }
    }

    /// <summary>
    /// Before Start this does nothing. Start calls it again once the flag has been cleared.
    /// </summary>
    void ShowBattleCharaCards()
    {
        if (!m_doWaitForStart)
        {
            ImplementCardComponent();
        }
    }

    /// <summary>
    /// Battle Skip for vip
    /// </summary>
    /// <param name="go"></param>
    void OnClick_SkipBattle(GameObject go)
    {
        bool flag = UIHelps.isPlatform_PC;
        if (PetActivityManager.Instance.BattleType == 1)
        {
            flag = true;
        }
        else
        {
            CatalogInfo catalogInfo = PetActivityManager.Instance.GetCatalogCurBattle();
            if (catalogInfo != null)
            {
                flag |= catalogInfo.Star >= 3;
            }
            if (Singleton<VipManager>.Instance.VipLevel >= 1)//Vip 1 skip
            {
                flag = true;
            }
        }
        if (flag)
        {
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null && scene.turnbasedMultiController != null)
            {
                scene.turnbasedMultiController.SkipBattle();
            }
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_TurnBasedBattleNoPetOpenToggle));
        }
    }

    /// <summary>
    /// Shows the seconds value and replays the label's position and scale tweens, so each tick
    /// animates again. When the value is 1, the label is hidden 1.1 s later, just after that last
    /// tick has finished.
    /// </summary>
    public void SetCountDownUILabelSecond(byte sec)
    {
        if (m_countDownTimerLabel != null)
        {
            m_countDownTimerLabel.gameObject.SetActive(true);
            m_countDownTimerLabel.text = sec.ToString();
            TweenPosition tw = m_countDownTimerLabel.GetComponent<TweenPosition>();
            if (tw != null)
            {
                tw.ResetToBeginning();
                tw.PlayForward();
            }
            TweenScale ts = m_countDownTimerLabel.GetComponent<TweenScale>();
            if (ts != null)
            {
                ts.ResetToBeginning();
                ts.PlayForward();
            }
            if (sec == 1)
            {
                StartCoroutine(WaitToHideCountDowmLabel());
            }
        }
    }

    IEnumerator WaitToHideCountDowmLabel()
    {
        yield return new WaitForSeconds(1.1f);
        if (m_countDownTimerLabel != null)
        {
            m_countDownTimerLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the grid once, on first use, from the card area mark's position, with the offsets
    /// truncated to whole numbers. The moving position is the mark plus (-10, 15) and the attack
    /// position is the mark plus (-35, 35).
    /// </summary>
    void AutoInitSimpleGrid()
    {
        if (myGrid == null && m_cardAreaPosMark != null)
        {
            int offsetX, offsetY;
            Vector3 tempOffset = m_cardAreaPosMark.transform.localPosition;
            offsetX = (int)tempOffset.x;
            offsetY = (int)m_cardAreaPosMark.transform.localPosition.y;
            myGrid = new UIHelps.SimpleGrid(msr_card_w, msr_card_h, msr_card_maxCol, offsetX, offsetY);
            m_movingPos = m_cardAreaPosMark.transform.localPosition + new Vector3(-10f, 15f);
            m_attackPos = m_cardAreaPosMark.transform.localPosition + new Vector3(-35f, 35f);
        }
    }

    /// <summary>
    /// Instantiates the enemy or friendly card prefab under the card grid. It returns null if the
    /// grid or the matching prefab was not found.
    /// </summary>
    GameObject InitCardObject( bool isEnemy = false )
    {
        if ( m_cardGrid != null )
        {
            if ( isEnemy && m_battleCardComponentPrefab_enemy != null )
            {
                GameObject go = NGUITools.AddChild(m_cardGrid.gameObject, m_battleCardComponentPrefab_enemy);
                return go;
            }
            else if ( !isEnemy && m_battleCardComponentPrefab_friendly != null )
            {
                GameObject go = NGUITools.AddChild(m_cardGrid.gameObject, m_battleCardComponentPrefab_friendly);
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Places a card at its grid slot straight away, without a tween. This is used only for newly
    /// created cards.
    /// </summary>
    void SetPosByIndex( int index, GameObject go )
    {
        if ( go != null )
        {
            AutoInitSimpleGrid();
            if ( myGrid != null )
            {
                Vector2 pos = Vector2.zero;
                if ( myGrid.GetMyGridPosByIndex(index, ref pos) )
                {
                    go.transform.localPosition = pos;
                }      
            }
        }
    }

    void TweenPositionByIndex( int index, GameObject go )
    {
        if ( go != null )
        {
            AutoInitSimpleGrid();
            if ( myGrid != null )
            {
            }
        }
    }

    /// <summary>
    /// Passes each entry's current index to the delegate, and that index becomes both the grid slot
    /// and the queue position.
    /// </summary>
    void ImplementCardComponent()
    {
        if ( m_charaComponentList != null )
        {
            m_charaComponentList.ForEachIterator(m_charaComponentListForEach_implementCardComponent);
        }
    }

    /// <summary>
    /// Moves the first settingHeadPos entries to the end one at a time, so the chosen entry ends up
    /// at index 0. Example: A,B,C,D with 2 becomes C,D,A,B. An index of 0 moves nothing but still
    /// refreshes the layout.
    /// </summary>
    void SwitchCardPosition( int settingHeadPos )
    {
        if ( m_charaComponentList != null && m_charaComponentList.Count > settingHeadPos )
        {
            // make sure the index is 0 ~ end
            m_charaComponentList.Trim();
            for ( int i = 0; i < settingHeadPos; ++i )
            {
                CharaComponent charaComponent = null;
                if (m_charaComponentList.TryGetElement(0, ref charaComponent))
                {
                    //change to tail
                    m_charaComponentList.RemoveAt(0);
                    if (charaComponent != null)
                    {
                        m_charaComponentList.Add(charaComponent.m_charaCode, charaComponent);
                    }
                }

            }
            ShowBattleCharaCards();
        }
    }

    /// <summary>
    /// Removes every component whose HP is at or below zero, which starts its fade-out. The
    /// remaining cards are laid out again only if something was removed.
    /// </summary>
    void CheckCharaDead()
    {
        if (m_charaComponentList != null && m_charaComponentList.Remove(func_RemoveFunc) )
        {
            ShowBattleCharaCards();
        }     
    }

    /// <summary>
    /// The old head is recorded as the tail and the mover as the new head before the rotation. That
    /// way the layout pass skips the mover, and the mover alone goes to the moving position at
    /// scale 1.2 with its effect on.
    /// </summary>
    public void DoMobMove( ulong ownerCode )
    {
        m_curTailMobCode = curHeadMobCode;
        curHeadMobCode = ownerCode;

        SetTargetMobToHeadPos(ownerCode);

        CharaComponent charaComponent = null;
        if (m_charaComponentList != null && m_charaComponentList.TryGetValue(ownerCode, out charaComponent) && charaComponent != null)
        {
            SetTargetCardSwitchWithType(charaComponent, 0, MoveCardTweenType.HEAD, msr_cardMovingScale, m_movingPos);
        }
    }

    /// <summary>
    /// Same order as DoMobMove, but the head card goes to the attack position at scale 1.5.
    /// </summary>
    public void DoMobAttack( ulong ownerCode )
    {
        m_curTailMobCode = curHeadMobCode;
        curHeadMobCode = ownerCode;
        SetTargetMobToHeadPos(ownerCode);

        CharaComponent charaComponent = null;
        if (m_charaComponentList != null && m_charaComponentList.TryGetValue(ownerCode, out charaComponent) && charaComponent != null)
        {
            SetTargetCardSwitchWithType(charaComponent, 0, MoveCardTweenType.HEAD, msr_cardAttackScale, m_attackPos);
        }
    }

    // battle result
    public void SetTargetHp( List<RoundBattleResultHp> petResultList )
    {
        if ( petResultList != null)
        {
            PelnoTra.Scene scene = WorldState.activeScene;
            TurnBasedMultiplayerController c = null;
            if(scene!= null)
            {
                c = scene.turnbasedMultiController;
            }
            Int32 count = petResultList.Count;
            for (int i = 0; i < count; ++i)
            {
                RoundBattleResultHp itemData = petResultList[i];
                if ( itemData != null )
                {
                    CharaComponent charaComponent = null;
                    if (m_charaComponentList != null && m_charaComponentList.TryGetValue(itemData.code, out charaComponent) && charaComponent != null)
                    {
                        charaComponent.SetBeAttacked(itemData.disHp);
                    }
                    FindEnemyHpChange(c , itemData);
                }
            }

            CheckCharaDead();
        }
    }

    /// <summary>
    /// Looks the fighter up in the battle controller. If its Camp property is 0, the same HP change
    /// is also applied to the opposing city bar.
    /// </summary>
    void FindEnemyHpChange(TurnBasedMultiplayerController c, RoundBattleResultHp data)
    {
        if (c != null && data != null)
        {
            Character pet = c.GetActor(data.code);
            if (pet != null)
            {
                int camp = pet.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                if (camp == 0)//敌方
                {
                    PlayerHpChange(data.disHp);
                }
            }
        }
    }


    /// <summary>
    /// Clears every card's mark first and then marks each listed code. A code that appears twice
    /// takes two holds on its mark.
    /// </summary>
    public void SetBeAttankMark( List<ulong> beAttackCodeList )
    {
        if ( beAttackCodeList != null && beAttackCodeList.Count > 0 && m_charaComponentList != null )
        {
            m_charaComponentList.ForEach(m_charaComponentListForEach_setForceToStopPlayBeAttackMark);

            int count = beAttackCodeList.Count;
            for( int i = 0; i < count; ++i )
            {
                CharaComponent charaComponent = null;
                if (m_charaComponentList.TryGetValue(beAttackCodeList[i], out charaComponent) && charaComponent != null)
                {
                    charaComponent.PlayBeAttackMark(true);
                }
            }
        }
    }

    /// <summary>
    /// GetPetIonByID
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    int GetPetIcon( int ID )
    {
        // get pet mode from ID
        Database.Pet petMode = Database.Pet.Get(ID);
        if ( petMode != null)
        {
            return petMode.PetHeadIco;
        }
        else // if monster, give default
        {
            int defaultIcon = 0;
            Database.Monster monsterMode = Database.Monster.Get(ID);
            if ( monsterMode != null )
            {
                if ( monsterMode.MonsterType == 1 ) // BOSS
                {
                    if (ms_monsterTypeIconNum != null && ms_monsterTypeIconNum.TryGetValue(MonsterType.Boss , out defaultIcon) )
                    {
                        return defaultIcon;
                    }
                }
                else if ( monsterMode.MonsterType == 0 )  // Normal
                {
                    if (ms_monsterTypeIconNum != null && ms_monsterTypeIconNum.TryGetValue(MonsterType.Normal, out defaultIcon))
                    {
                        return defaultIcon;
                    }
                }
                else    // others
                {
                    if (ms_monsterTypeIconNum != null && ms_monsterTypeIconNum.TryGetValue(MonsterType.Others, out defaultIcon))
                    {
                        return defaultIcon;
                    }
                }
            }
        }
        return msr_defaultCharaIcon;    // default 
    }

    /// <summary>
    /// Writes the text wrapped in a colour string. Nothing happens if the label is null.
    /// </summary>
    static void WriteLabel(UILabel label, string msg, Color color)
    {
        if (label != null)
        {
            label.text = UIHelps.GetUILabelColorStr(msg, color);
        }
    }

    /// <summary>
    /// Panels that HideUI leaves visible: this panel and the text-follow HUD panel.
    /// </summary>
    static string[] ms_dontHidePanelList = new string[] { typeof(PetRoundBattlePanel).Name, typeof(HUD.TextFollowPanel).Name };
    private void HideUI()
    {
        Singleton<UIManager>.Instance.HideAllExclude(ms_dontHidePanelList);
    }

    private void ShowUI()
    {
        Singleton<UIManager>.Instance.ShowAll();
    }

    /// <summary>
    /// The match delegate finds the position of the owner's code. A negative result leaves the
    /// queue as it is, and a match rotates that entry to the head.
    /// </summary>
    void SetTargetMobToHeadPos( ulong ownerCode )
    {
        if ( m_charaComponentList != null && m_charaComponentList.Count > 0 )
        {
            int getIndex = m_charaComponentList.GetKeyIndex(m_charaComponentListForEach_getKeyIndex, ownerCode);
            if ( getIndex >= 0 )
            {
                SwitchCardPosition(getIndex);
            }
        }      
    }

    /// <summary>
    /// An explicit position wins. Without one, the card moves to the grid slot for cardIndex, and
    /// if neither is available only the scale changes. The scale is 1 times adjustedScale, so HEAD
    /// from DoMobAttack ends at 1.5 with the item effect on.
    /// </summary>
    void SetTargetCardSwitchWithType( CharaComponent targetCard, int cardIndex, MoveCardTweenType moveCardTweenType, float adjustedScale = 1, Nullable<Vector3> newPos = null )
    {
        if ( targetCard != null && targetCard.charaCard != null)
        {
            Vector2 newPosV = Vector2.zero;
            float toScale = 1;
            bool doEffect = false;

            if ( moveCardTweenType == MoveCardTweenType.HEAD )
            {
                doEffect = true;       
            }
            else if ( moveCardTweenType == MoveCardTweenType.BODY )
            {
                doEffect = false;
                toScale = 1;
            }
            else if ( moveCardTweenType == MoveCardTweenType.TAIL )
            {
                doEffect = false;
                toScale = 1;
            }
            
            toScale = toScale * adjustedScale;
            if ( newPos != null )
            {
                targetCard.TweenToPosition((Vector3)newPos);
            }
            else if ( myGrid != null && myGrid.GetMyGridPosByIndex(cardIndex, ref newPosV) )// if not attack
            {
                targetCard.TweenToPosition(newPosV);
            }

            targetCard.TweenToScale(toScale);
            targetCard.SetItemEffect(doEffect);
        }
    }

    
    #region NewFunctions
    /// <summary>
    /// The removal predicate. It starts the fade-out as a side effect and returns true so the
    /// dictionary drops the entry.
    /// </summary>
    static bool RemoveFunc( ulong code, CharaComponent comp )
    {
        if ( comp != null && comp.m_curHP <= 0 )
        {
            comp.SetCardFadeOut();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static func for recive pet data add from rpc, use for first value protected
    /// </summary>
    /// <param name="petDataList"></param>
    public static void OnPetBattleSequence(List<RoundBattleSequence> petDataList)
    {
        //petDataList is BattleQueueList
        if (petDataList != null && petDataList.Count > 0)
        {
            PetRoundBattlePanel panel = SinglePanelMgr.Instance.getPetRoundBattlePanel;
            if (panel != null)
            {
                panel.InitPetBattleQueue(petDataList);
            }
        }
    }
    
    /// <summary>
    /// Static Func for pet Move, designed as move to the head of queue, Singleton::call PetRoundBattlePanel:DoMobMove
    /// </summary>
    /// <param name="ownerCode"></param>
    public static void OnPetMove( ulong ownerCode )
    {
        if (Instance != null)
        {
            Instance.DoMobMove(ownerCode);
        }
            
    }

    /// <summary>
    /// Treats any skill use as an attack by the owner.
    /// </summary>
    public static void OnPetUseSkill( ulong ownerCode, int skillId )
    {
        if ( Instance != null )
        {
            Instance.DoMobAttack(ownerCode);
        }
    }

    /// <summary>
    /// Passes the damage results on to SetTargetHp.
    /// </summary>
    public static void OnPetBeAttack( List<RoundBattleResultHp> petResultList )
    {
        if ( petResultList != null && Instance != null )
        {
            Instance.SetTargetHp(petResultList);
        }
    }

    /// <summary>
    /// Closes the open battle panel.
    /// </summary>
    public static void OnPetBattleOver()
    {
        UIHelps.CloseOpenedUIPanel<PetRoundBattlePanel>();
    }
    
    /// <summary>
    /// Passes the list of attacked codes on to SetBeAttankMark.
    /// </summary>
    public static void OnBeAttackPets( List<ulong> beAttackCodeList )
    {
        if ( beAttackCodeList != null && beAttackCodeList.Count > 0 && Instance != null)
        {
            Instance.SetBeAttankMark( beAttackCodeList );
        }
    }

    #endregion


    #region Bottom Right Head
    /// <summary>
    /// Writes the opponent's name in white.
    /// </summary>
    public void SetPlayerHeadShow(Career career, String name)
    {
        if (career == default(Career))
        {
            career = Career.Knight;
        }
        WriteLabel(m_opponentlayerNameLabel, name, Color.white);
    }

    /// <summary>
    /// Example: with max 1000 and HP 800, both the bar and the effect value are set to 0.8.
    /// </summary>
    public void SetPlayerHp()
    {
        Single hp = Mathf.Clamp(m_pvpHp / m_pvpMaxHp, 0f, 1f);
        m_pvpBloodChange.fillAmount = hp;
        UISprite BloodAnim = m_pvpBloodEffect.transform.GetComponent<UISprite>();

        m_pvpBloodEffect.SetCurValue = hp;
    }

    /// <summary>
    /// The change is added, so damage arrives as a negative number. Example: 800 plus -200 gives
    /// 600, which is 0.6 of a 1000 maximum. The ratio is clamped, but the stored HP is not.
    /// </summary>
    void PlayerHpChange(int cutHp)
    {
        m_pvpHp += cutHp;
        Single hp = Mathf.Clamp(m_pvpHp / m_pvpMaxHp, 0f, 1f);
        m_pvpBloodChange.fillAmount = hp;
        m_pvpBloodEffect.SetCurValue = hp;
    }

    #endregion
    
    /// <summary>
    /// Writes the name and sets the head picture for the given career.
    /// </summary>
    public void SetLPHeadShow(Career career, String name)
    {
        WriteLabel(m_localPlayerNameLabel, name, Color.white);
        UIResourPath.GetHeadByCareer(m_localPlayerHeadPicture, (Int32)career);
    }

    /// <summary>
    /// 设置界面标题
    /// </summary>
    public void SetTitle()
    {
        CatalogInfo c = PetActivityManager.Instance.GetCatalogCurBattle();
        if (c != null)
        {
            m_titleLabel.text = string.Format(TextManager.GetText_S(TextDef.PetBattle_Title), c.Chapter, c.Node);
        }
    }

    /// <summary>
    /// PvE only. The label shows turns used against the total. Example: roundOff 20 with 15 turns
    /// left formats as 5 and 20.
    /// </summary>
    public static void OnPetBattleRoundTurn(int leftTurn)
    {
        if (Instance != null && PetActivityManager.Instance != null && PetActivityManager.Instance.BattleType == 0)//PvE
        {
            CatalogInfo c = PetActivityManager.Instance.GetCatalogCurBattle();
            if (c != null)
            {
                Instance.m_turnLabel.text = string.Format(TextManager.GetText_S(TextDef.UI_TurnBasedInBattleScore), c.roundOff - leftTurn ,c.roundOff );
                Instance.SetTitle();
            }
        }
    }

#region DictForEachFunc
    //already define for func remove
    System.Func<ulong, CharaComponent, bool> func_RemoveFunc = null;

    //for stop force
    static System.Action<ulong, CharaComponent> m_charaComponentListForEach_setForceToStopPlayBeAttackMark = null;

    /// <summary>
    /// Shared across panels. It clears one card's under-attack mark, whatever its count.
    /// </summary>
    static System.Action<ulong, CharaComponent> ms_stopBeAttackMarkAction;

    /// <summary>
    /// Equality test used to find the queue index of a code.
    /// </summary>
    static System.Func<ulong, ulong, bool> ms_matchCodeFunc;

    /// <summary>
    /// An instance delegate, because it uses this panel's prefabs, grid, head code and tail code.
    /// </summary>
    System.Action<ulong, CharaComponent, Int32> m_charaComponentListForEach_implementCardComponent = null;

    System.Func<ulong, ulong, bool> m_charaComponentListForEach_getKeyIndex = null;


    /// <summary>
    /// Creates each cached delegate once, so the list iterations do not allocate a new delegate on
    /// every call. The static stop and match delegates are made by the first panel and reused by
    /// every later one.
    /// </summary>
    void DictForEachFunc()
    {
        // removeIfFunc
        if ( func_RemoveFunc == null )
        {
            func_RemoveFunc = RemoveFunc;
        }

        if (m_charaComponentListForEach_setForceToStopPlayBeAttackMark == null)
        {
            if (ms_stopBeAttackMarkAction == null)
            {
                
                ms_stopBeAttackMarkAction = delegate(ulong _id, CharaComponent _comp)
                {
                    if (_comp != null)
                    {
                        _comp.SetForceToStopPlayBeAttackMark();
                    }
                };
            }

            m_charaComponentListForEach_setForceToStopPlayBeAttackMark = ms_stopBeAttackMarkAction;
        }

        if (m_charaComponentListForEach_implementCardComponent == null)
        {
            // A component with no card gets one built: named after its code, given its icon,
            // snapped to its slot and reset. A component with a card has its queue position
            // updated and is tweened to its slot.
            m_charaComponentListForEach_implementCardComponent = delegate(ulong _code, CharaComponent _component, Int32 _index)
            {
                if (_component != null)
                {
                    // if not inited
                    if (_component.charaCard == null)
                    {
                        _component.charaCard = InitCardObject(_component.m_isEnemy);
                        if (_component.charaCard != null)
                        {
                            _component.charaCard.name = _code.ToString();
                            _component.DrawPetIcon();
                            SetPosByIndex(_index, _component.charaCard);
                            _component.Reset();
                        }
                    }
                    else if (_component.charaCard != null)  // if already
                    {
                        //change index position
                        _component.m_charaQueuePos = _index;
                        // The head is skipped here because DoMobMove or DoMobAttack gives it its
                        // own HEAD tween. The previous head is tweened as TAIL.
                        if (_component.m_charaCode != curHeadMobCode)
                        {
                            if (_component.m_charaCode == m_curTailMobCode)
                            {
                                SetTargetCardSwitchWithType(_component, _index, MoveCardTweenType.TAIL);
                            }
                            else
                            {
                                SetTargetCardSwitchWithType(_component, _index, MoveCardTweenType.BODY);
                            }
                        }
                    }



                    // Depth is refreshed for every card after the re-indexing, so the draw order
                    // follows the new queue order.
                    _component.SetDepth();
                }
            };
        }

        if (m_charaComponentListForEach_getKeyIndex == null )
        {
            if (ms_matchCodeFunc == null)
            {
                ms_matchCodeFunc = delegate(ulong _curCode, ulong _ownerCode)
                {                
                    if (_curCode == _ownerCode)
                    {
                        return true;
                    }
                    return false;
                };
            }
            m_charaComponentListForEach_getKeyIndex = ms_matchCodeFunc;
        }
    }
#endregion
}
