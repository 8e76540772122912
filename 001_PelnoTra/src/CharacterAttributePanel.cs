/*
 * Fills the character attribute panel from the local player's persisted properties and keeps it
 * current. ComponentStart must run first: it resolves the labels, bars and buttons under
 * "Attribute_Content", hides the mode icons, wires click handlers and the attribute-change signal,
 * then calls InitData. InitData loads role info, builds one extend-attribute row per shown
 * BattlePropInfo entry, and fills totals, wealth and localized captions. Later,
 * ReLoadAttributeData and ReLoadData receive single changed values and redraw only the affected
 * labels, while OnWealthChange reacts to currency signals. Current and max hp are cached in fields
 * so either can change alone before CombineHp redraws the bar.
 */
using System.Text;
using UnityEngine;
using Common;
using PelnoTra;
using Game;
using Database;
using Locale;
using Common.CommonHelper;
using System.Collections.Generic;
using UObject = UnityEngine.Object;

/// <summary>
/// Most fields are only assigned in ComponentStart, so it must run before the public reload methods
/// such as ReSetHp or ReLoadData.
/// </summary>
public class CharacterAttributePanel : MonoBehaviour
{
    #region 引擎变量
    /// <summary>
    /// The hurt and defense buttons are only bound when both are found; see the check before the
    /// UIEventListener calls in ComponentStart.
    /// </summary>
    UIImageButton m_hurtButton;                   // 伤害详情
    UIImageButton m_defenseButton;                // 防御详情
    /// <summary>
    /// Activated by the detail click handlers and deactivated by OnClick_ClickPanel; its
    /// UIPlayTween is retargeted to whichever scroll bar was chosen.
    /// </summary>
    UIPanel m_clickPanel;                         // 点击面板
    UIPlayTween m_playTween;
    /// <summary>
    /// These scroll bars serve here only as tween targets picked by the click handlers.
    /// </summary>
    UIScrollBar m_hurtBar;                        // 伤害滚动条
    UIScrollBar m_defenseBar;                     // 防御滚动条
    UIScrollBar m_recoverBar;                     // 回复滚动条

    // 角色信息
    UISprite m_rolePic;                           // 职业图片
    UILabel m_roleName;                           // 角色名称
    UILabel m_roleLevel;                          // 角色等级
    UILabel m_roleArena;                          // 角色战场
    UILabel m_roleComat;                          // 角色战力
    UILabel m_roleLife;                           // 角色生命值
    UILabel m_magicPower;                         // 魔法值
    UILabel m_killValue;                          // 杀戮值

    // 伤害防御
    UILabel m_totleHurt;                          // 总伤害
    UILabel m_totleDefense;                       // 总防御
    UILabel m_totalForce;                         // 总战力
    Transform m_draggle;                           // 可拖框
    UIArrayTexture arrayTexture;

    // 伤害部分
    Transform m_hurt;                             // 伤害部分
    UILabel m_elementHurt;                        // 元素伤害
    UILabel m_holyHurt;                           // 圣光伤害
    UILabel m_physicsHurt;                        // 物理伤害
    UILabel m_shadowHurt;                         // 暗影伤害

    // 防御部分
    Transform m_defense;                          // 防御部分
    UILabel m_elementDefense;                     // 元素防御
    UILabel m_physicsDefense;                     // 物理防御
    /// <summary>
    /// Plays forward when the total force button is clicked and in reverse when the click panel is
    /// clicked; m_roleForce and m_petForce show the two parts summed into m_totalForce.
    /// </summary>
    TweenPosition m_forceTween;
    UILabel m_roleForce;
    UILabel m_petForce;

    // 回复部分
    Transform m_recover;                          // 回复部分
    UILabel m_lifeRecover;                        // 生命回复
    UILabel m_hitRecover;                         // 命中
    UILabel m_hurtRecover;                        // 伤害值

    // 财富栏
    UILabel m_diamond;                            // 钻石
    UILabel m_bindDiamond;                        // 绑定钻石
    UILabel m_coin;                               // 金币
    UILabel m_bindCoin;                           // 绑定金币
    UILabel m_prestige;                           // 声望
    UILabel m_honor;                              // 荣誉
    UILabel m_exploit;                            // 军功
    #endregion

    /// <summary>
    /// 模式
    /// </summary>
    GameObject m_beastMode;
    GameObject m_peaceMode;
    GameObject m_soloMode;

    // 是否点击过遮罩色
    bool Click_Panel_Mark = false;

    #region 数据
    /// <summary>
    /// Cached current and maximum hp; ReSetHp and ReSetMaxHp each refresh one of them and CombineHp
    /// clamps and draws the pair, reusing whichever half was not refreshed.
    /// </summary>
    private int m_hp, m_maxHp;

    /// <summary>
    /// Layout of generated extend rows: fixed x, first row at y -90, each next row 39 units lower,
    /// so index 0 sits at -90, index 1 at -129 and index 3 at -207.
    /// </summary>
    private const float m_attributeExtendX = 469.63f;
    private const float m_attributeExtendStartY = -90f;
    private const int m_attributeExtendHeigth = 39;
    /// <summary>
    /// Parent of the generated rows; each child is named by its BattlePropInfo id, which ReLoadData
    /// and FindLabelOfPropType parse back to find a row.
    /// </summary>
    Transform m_attributeExtendContent;
    #endregion

    #region 初始化
    /// <summary>
    /// 初始化UI数据
    /// </summary>
    public void ComponentStart()
    {
        // 获取根节点
        Transform baseAttributePanel = NGUITools.FindChild(transform, "Attribute_Content");

        Transform baseAttirbute = NGUITools.FindChild(baseAttributePanel, "Base_Attribute");
        // Must be resolved before InitData runs, because LoadExtendAttributes parents the new rows
        // under it.
        m_attributeExtendContent = NGUITools.FindChild(baseAttributePanel, "Extend_Attribute_Panel/Extend_Attribute");

        // 获取伤害和防御详情按钮
        m_hurtButton = NGUITools.FindChildComponent<UIImageButton>(baseAttributePanel, "Totle_Hurt/Button");
        m_defenseButton = NGUITools.FindChildComponent<UIImageButton>(baseAttributePanel, "Totle_Defense/Button");

        // 获取点击面板
        Transform clickPanelTrans = NGUITools.FindChild(transform, "Click_Panel");
        // Both components come from the same Click_Panel object, so retargeting m_playTween and
        // toggling m_clickPanel act on one object.
        m_clickPanel = clickPanelTrans.GetComponent<UIPanel>();
        m_playTween = clickPanelTrans.GetComponent<UIPlayTween>();

        // 获取伤害防御回复
        Transform draggleContent = NGUITools.FindChild(baseAttributePanel, "Draggle Content");
        m_hurtBar = NGUITools.FindChildComponent<UIScrollBar>(draggleContent, "Hurt Scroll Bar");
        m_defenseBar = NGUITools.FindChildComponent<UIScrollBar>(draggleContent, "Defense Scroll Bar");
        m_recoverBar = NGUITools.FindChildComponent<UIScrollBar>(draggleContent, "Recover Scroll Bar");

        // 战力阵容
        arrayTexture = NGUITools.FindChildComponent<UIArrayTexture>(baseAttributePanel, "Comat_Effectiveness/Describe/Label");

        // 角色信息
        Transform roleMessage = NGUITools.FindChild(baseAttributePanel, "RoleMessage");
        m_rolePic = NGUITools.FindChildComponent<UISprite>(roleMessage, "Role_Pic/Sprite");
        m_roleName = NGUITools.FindChildComponent<UILabel>(roleMessage, "Role_Name/Label");
        m_roleLevel = NGUITools.FindChildComponent<UILabel>(roleMessage, "Role_Level/Label");
        m_roleArena = NGUITools.FindChildComponent<UILabel>(roleMessage, "Role_Arena/Label");

        m_roleLife = NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Life/Label");
        m_magicPower = NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Magic_Power/Label");
        m_killValue = NGUITools.FindChildComponent<UILabel>(baseAttirbute, "KillValue/Value/Label");

        // 获取总伤害和防御
        m_totleHurt = NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "Totle_Hurt/Value/Label");
        m_totleDefense = NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "Totle_Defense/Value/Label");
        m_totalForce = NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "Total_Force/Value/Label");

        // 伤害滚动框
        m_draggle = NGUITools.FindChild(baseAttributePanel, "Draggle Content");
        // Transform.Find takes the slash path relative to m_draggle; the sibling lookups below use
        // NGUITools.FindChild instead.
        m_hurt = m_draggle.Find("Hurt Scroll View/Grid/Item_0/Hurt");
        m_elementHurt = NGUITools.FindChildComponent<UILabel>(m_hurt, "Element/Label");
        m_holyHurt = NGUITools.FindChildComponent<UILabel>(m_hurt, "Holy/Label");
        m_physicsHurt = NGUITools.FindChildComponent<UILabel>(m_hurt, "Physics/Label");
        m_shadowHurt = NGUITools.FindChildComponent<UILabel>(m_hurt, "Shadow/Label");

        // 防御滚动框
        m_defense = NGUITools.FindChild(m_draggle, "Defense Scroll View/Grid/Item_0/Defense");
        m_elementDefense = NGUITools.FindChildComponent<UILabel>(m_defense, "Element/Label");
        m_physicsDefense = NGUITools.FindChildComponent<UILabel>(m_defense, "Physics/Label");

        // The force tween and its labels sit in a scroll view without a Grid item, unlike the
        // hurt, defense and recover views.
        m_forceTween = NGUITools.FindChildComponent<TweenPosition>(baseAttributePanel, "Draggle Content/Force Scroll View/Tween");
        m_roleForce = NGUITools.FindChildComponent<UILabel>(m_draggle, "Force Scroll View/Tween/Role/Label");
        m_petForce = NGUITools.FindChildComponent<UILabel>(m_draggle, "Force Scroll View/Tween/Pet/Label");

        // 回复滚动框
        m_recover = NGUITools.FindChild(m_draggle, "Recover Scroll View/Grid/Item_0/Recover");
        m_hitRecover = NGUITools.FindChildComponent<UILabel>(m_recover, "Hit/Label");
        m_hurtRecover = NGUITools.FindChildComponent<UILabel>(m_recover, "Hurt/Label");
        m_lifeRecover = NGUITools.FindChildComponent<UILabel>(m_recover, "Life/Label");

        // 模式
        m_beastMode = UIHelps.GetGameObject(baseAttributePanel, "Role_Mode/BeastMode");
        if (m_beastMode != null) {
            m_beastMode.SetActive(false);
        }
        m_peaceMode = UIHelps.GetGameObject(baseAttributePanel, "Role_Mode/PeaceMode");
        if (m_peaceMode != null) {
            m_peaceMode.SetActive(false);
        }
        m_soloMode = UIHelps.GetGameObject(baseAttributePanel, "Role_Mode/SolotMode");
        if (m_soloMode != null) {
            m_soloMode.SetActive(false);
        }

        // 财富
        Transform wealth = NGUITools.FindChild(baseAttributePanel, "Wealth");
        m_diamond = NGUITools.FindChildComponent<UILabel>(wealth, "Diamond/Label");
        m_bindDiamond = NGUITools.FindChildComponent<UILabel>(wealth, "BindDiamond/Label");
        m_coin = NGUITools.FindChildComponent<UILabel>(wealth, "Coin/Label");
        m_bindCoin = NGUITools.FindChildComponent<UILabel>(wealth, "BindCoin/Label");
        m_honor = NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Honor/Value/Label");
        m_prestige = NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Prestige/Value/Label");
        m_exploit = NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Exploit/Value/Label");

        // 绑定
        if (m_defenseButton != null && m_hurtButton != null)
        {
            UIEventListener.Get(m_hurtButton.gameObject).onClick += OnClick_Hurt;
            UIEventListener.Get(m_defenseButton.gameObject).onClick += OnClick_Defense;
            UIEventListener.Get(m_clickPanel.gameObject).onClick += OnClick_ClickPanel;

            UIEventListener.Get(baseAttributePanel.FindChild("Total_Force/Button").gameObject).onClick += OnClick_Force;
            UIEventListener.Get(baseAttributePanel.FindChild("RoleMessage/Personality").gameObject).onClick += OnClick_PersonalityPanel;
			UIEventListener.Get(baseAttributePanel.FindChild("RoleMessage/NickName").gameObject).onClick += OnClickNickName;
        }

        // Subscribed on each ComponentStart; DestroyBroadcast removes it, so the two must be
        // paired or OnWealthChange keeps being called for this panel.
        Game.Sig.property.slot_AttributeChange_int += OnWealthChange;

        // Runs last because it writes into the labels resolved above.
        InitData();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitData()
	{
        // LPersistentData.props may be null; LoadExtendAttributes and the role block skip their
        // work in that case, but the later loaders still run and do their own checks.
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;

        LoadExtendAttributes(attributeComponent);

		if (attributeComponent != null)
        {
		    int career = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Career);
		    UIResourPath.GetHeadByCareer(m_rolePic, career);

            // The force view's role icon gets the same career head as the main portrait.
            UIResourPath.GetHeadByCareer(NGUITools.FindChildComponent<UISprite>(m_draggle, "Force Scroll View/Tween/Role/Icon"), career);

            m_roleName.text = attributeComponent.GetBaseProp<string>(RolebaseAttribute.Name);

            m_roleLevel.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Level).ToString();

            // The arena value number is turned into text by CrossServerArenaManager.GetArenaDesc.
            m_roleArena.text = CrossServerArenaManager.GetArenaDesc(attributeComponent.GetBaseProp<int>(RolebaseAttribute.PriProp_ArenaValue));
		}
		
        // Each of these three fetches props again itself; FillArtFontLabel also ends by filling
        // total, role and pet force.
        LoadTotleHurtAndDefense();

        InitLoadAttributeData();
        FillArtFontLabel();
    }

	/// <summary>
	/// Builds the extend rows: collects each BattlePropInfo that IsBattleShow accepts for the
	/// player's career, sorts them by ascending sequence, and instantiates one row per entry using
	/// its list position as index, so sequence order becomes top-to-bottom order. Example: entries
	/// with sequences 5, 2, 9 give rows at y -90 for 2, -129 for 5 and -168 for 9.
	/// </summary>
	private void LoadExtendAttributes(PelnoTra.RolePropertyComponent props)
	{
		if(props != null)
		{
			List<BattlePropInfo> propList = new List<BattlePropInfo>();
			int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
			// A null key list leaves propList empty and no rows are created.
			List<int> ids = BattlePropInfo.GetKeys();
			if(ids != null)
			{
				for(int i = 0;i < ids.Count;i++)
				{
					BattlePropInfo value = BattlePropInfo.Get(ids[i]);
					if(IsBattleShow(value,career))
					{
						propList.Add(value);
					}
				}
			}
			// List.Sort is not stable, so entries with equal sequence may appear in either order.
			propList.Sort(SortBattlePropInfo);

			for(int i = 0;i < propList.Count;i++)
			{
				BattlePropInfo item = propList[i];
				LoadExtendAttributeItem(item,props, i);
			}
		}
    }

	/// <summary>
	/// Loads the row prefab synchronously for each entry, parents it under m_attributeExtendContent
	/// and places it by index. The object name is set to the id so ReLoadData can match it later,
	/// and the id is also stored on the Value/Bg object so OnClick_BattleDescrible can look the
	/// entry up. If the prefab fails to load, no row is added while later rows keep their computed
	/// positions, leaving a gap.
	/// </summary>
	private void LoadExtendAttributeItem(BattlePropInfo infoItem,PelnoTra.RolePropertyComponent props, int index)
	{
		if(infoItem != null && props != null)
		{
			GameObject resourceItem = null;
			UObject rawItemOrigin = ResourcesManager.sharedInstance.SyncLoadUIAsset<UObject>("UI/Panel/CharacterAttributePanel/ExtendAttributeItem");
			if(rawItemOrigin != null)
			{
				resourceItem = UObject.Instantiate(rawItemOrigin) as GameObject;
				Transform itemT = resourceItem.transform;
				resourceItem.name = infoItem.id.ToString();
				itemT.parent = m_attributeExtendContent;
				// Assigning Transform.parent keeps the world transform, so local scale and
				// position are set after reparenting.
				itemT.localScale = Vector3.one;
				itemT.localPosition = new Vector3(m_attributeExtendX,m_attributeExtendStartY - index * m_attributeExtendHeigth,0f);  
				GameObject going = NGUITools.FindChild(itemT,"Value/Bg").gameObject;

				UIEventListener.Get(going).onClick += OnClick_BattleDescrible;
				UICustomDataHolder.Get(going).data = infoItem.id;
				UILabel valueLabelItem = NGUITools.FindChildComponent<UILabel>(itemT,"Value/Label");
				// The value text comes from the battle prop with the same numeric id as the entry,
				// passed through CalculationBattleValue.
				valueLabelItem.text = CalculationBattleValue(infoItem,props.GetBattleProp((AllBattleProp)infoItem.id),props);

				UILabel describeLabelItem = NGUITools.FindChildComponent<UILabel>(itemT,"Describel/Label");
				describeLabelItem.text = infoItem.desc;
			}
		}
	}

	/// <summary>
	/// Shown life recovery is flat Hpsec plus Hppersec times Maxhp. Example: Hpsec 10, Hppersec
	/// 0.02 and Maxhp 5000 give 10 + 0.02 × 5000 = 110, formatted with display mode 0. Returns an
	/// empty string when props is null.
	/// </summary>
	private string CalculationLifeRecovery(PelnoTra.RolePropertyComponent props)
	{
		if(props != null)
		{
			return UIData.GetAttributrInfo(0,props.GetBattleProp(AllBattleProp.Hpsec) + props.GetBattleProp(AllBattleProp.Hppersec) * props.GetBattleProp(AllBattleProp.Maxhp) ,false);
		}
        return string.Empty;
	}

    /// <summary>
    /// Public teardown for the signal subscription made in ComponentStart; call it before the panel
    /// goes away.
    /// </summary>
    public void DestroyBroadcast()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnWealthChange;
    }

	/// <summary>
	/// Comparison for List.Sort: ascending by sequence, 0 on ties. Example: sequence 3 against 7
	/// returns -1, so 3 comes first. Using comparisons instead of subtraction avoids int overflow
	/// on extreme values.
	/// </summary>
	private int SortBattlePropInfo(BattlePropInfo a,BattlePropInfo b)
	{
		if(a.sequence < b.sequence)
		{
			return -1;
		}
		else if (a.sequence > b.sequence)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Opens the achievement panel at the nickname tab and hands it the ordered schedule list for
	/// the use-name show type.
	/// </summary>
	void OnClickNickName(GameObject go)
	{
		AchievementPanel panel = Singleton<SinglePanelMgr>.Instance.AchievementPanel;
		panel.SetBeginToggle(AchievementPanel.AchiToggleType.NickName);

		panel.m_achieveList = Singleton<AchievementManager>.Instance.GetOrdedSchedulesByType(
			(int)Protocol.AchieveShowType.AchieveShowType_UseName);
	}

    /// <summary>
    /// Requests the personality panel first, then closes the character panel scene if one exists.
    /// </summary>
    void OnClick_PersonalityPanel(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.GetPersonalityPanel();
        CharacterPanel panel = Singleton<SinglePanelMgr>.Instance.GetCharacter();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel,true);
        }
    }

    /// <summary>
    /// Handler for the attribute-change signal. Only the local player's changes are shown, and only
    /// the four currency types update labels; other types fall through the switch. Values are cast
    /// to uint before printing, so an int holding a large unsigned amount shows as positive, for
    /// example -1 prints as 4294967295.
    /// </summary>
    void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value,bool relativeValue)
    {
        if (character != null && character.IsLocalPlayer())
        {
            switch (type)
            {
                case RolebaseAttribute.Diamond:
                    m_diamond.text = ((uint)value).ToString();
                    break;
                case RolebaseAttribute.BindDiamond:
                    m_bindDiamond.text = ((uint)value).ToString();
                    break;
                case RolebaseAttribute.Gold:
                    m_coin.text = ((uint)value).ToString();
                    break;
                case RolebaseAttribute.BindGold:
                    m_bindCoin.text = ((uint)value).ToString();
                    break;
            }
        }
    }

    /// <summary>
    /// 为艺术字体填充
    /// </summary>
    void FillArtFontLabel()
    {
        // 获取根节点
        Transform baseAttributePanel = NGUITools.FindChild(transform, "Attribute_Content");
        // Re-resolves the root and base attribute nodes instead of using fields, then writes
        // localized captions from TextManager into each static label.
        Transform baseAttirbute = NGUITools.FindChild(baseAttributePanel, "Base_Attribute");

        // 基础属性
        NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "RoleMessage/Role_Name/Describel").text = TextManager.GetText_S(TextDef.BossTipPanel_Label1);
        NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "RoleMessage/Role_Level/Describel").text = TextManager.GetText_S(TextDef.ActiveSweepPanel_CharacterLevel);
        NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "Extend_Bg/Describel").text = TextManager.GetText_S(TextDef.CharacterPanelExtend);
        NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Life/Describel/Describel").text = TextManager.GetText_S(TextDef.CharacterPanel_Life);
        NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Honor/Describel/Label").text = TextManager.GetText_S(TextDef.CharacterPanel_Honor); 
        NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Prestige/Describel/Label").text = TextManager.GetText_S(TextDef.CharacterPanel_Prestige);
        NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Exploit/Describel/Label").text = TextManager.GetText_S(TextDef.ArenaSettlementPanel_Exploit);
		NGUITools.FindChildComponent<UILabel>(baseAttirbute, "KillValue/Describel/Label").text = TextManager.GetText_S(TextDef.ItemPlayer_Ruthlessness);


        // 总伤害
        NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "Totle_Hurt/Describel/Label").text = TextManager.GetText_S(TextDef.CharacterPanel_TotalDamage);
        NGUITools.FindChildComponent<UILabel>(baseAttributePanel, "Totle_Defense/Describel/Label").text = TextManager.GetText_S(TextDef.CharacterPanel_TotalDefense);

        // 魔法值
        string career = string.Empty;
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;
        
        if (attributeComponent != null)
        {
            Career Career = (Career)attributeComponent.GetBaseProp<int>(RolebaseAttribute.Career); 

            if (Career == Career.Knight)
            {
                career = TextManager.GetText_S(TextDef.CharacterPanel_Power);
            }
            else if (Career == Career.Magician)
            {
                career = TextManager.GetText_S(TextDef.CharacterPanel_Mana);
            }
            else if (Career == Career.Bravo)
            {
                career = TextManager.GetText_S(TextDef.CharacterPanel_Rage);
            }
            else if (Career == Career.SoulReaper)
            {
                career = TextManager.GetText_S(TextDef.CharacterPanel_MagicValue);
            }
            else if (Career == Career.Mechanic)
            {
                career = TextManager.GetText_S(TextDef.CharacterPanel_SelfIgniter);
            }
        }
        NGUITools.FindChildComponent<UILabel>(baseAttirbute, "Magic_Power/Describel/Describel").text = career;

        // 伤害滚动框
        Transform hurt = NGUITools.FindChild(baseAttributePanel, "Draggle Content/Hurt Scroll View/Grid/Item_0/Hurt");
		NGUITools.FindChildComponent<UILabel>(hurt, "Physics/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_PhysicalDamage);
		NGUITools.FindChildComponent<UILabel>(hurt, "Holy/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_HolyDamage);
		NGUITools.FindChildComponent<UILabel>(hurt, "Shadow/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_ShadowDamage);
		NGUITools.FindChildComponent<UILabel>(hurt, "Element/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_ElementDamage);

        // 防御滚动框
        Transform defense = NGUITools.FindChild(baseAttributePanel, "Draggle Content/Defense Scroll View/Grid/Item_0/Defense");
		// Holy and shadow defense captions are set here, although ComponentStart caches value
		// labels only for element and physics defense.
		NGUITools.FindChildComponent<UILabel>(defense, "Physics/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_PhysicalDefense);
		NGUITools.FindChildComponent<UILabel>(defense, "Holy/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_HolyDefense);
		NGUITools.FindChildComponent<UILabel>(defense, "Shadow/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_ShadowDefense);
		NGUITools.FindChildComponent<UILabel>(defense, "Element/24_n_1").text = TextManager.GetText_S(TextDef.CharacterPanel_ElementDefense);
		
		// Ends by filling total, role and pet force.
		ResetTotalForce();
    }

    #endregion

    #region 事件响应
    /// <summary>
    /// 点击伤害详情
    /// </summary>
    /// <param name="go"></param>
    void OnClick_Hurt(GameObject go)
    {
        // Each detail click marks the click panel as used, points m_playTween at the chosen scroll
        // bar and activates the click panel; OnClick_ClickPanel reverts the mark and the
        // activation.
        Click_Panel_Mark = true;
        m_playTween.tweenTarget = m_hurtBar.gameObject;
        m_clickPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击防御详情
    /// </summary>
    /// <param name="go"></param>
    void OnClick_Defense(GameObject go)
    {
        Click_Panel_Mark = true;
        m_playTween.tweenTarget = m_defenseBar.gameObject;
        m_clickPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击回复详情
    /// </summary>
    /// <param name="go"></param>
    void OnClick_Recover(GameObject go)
    {
        Click_Panel_Mark = true;
        m_playTween.tweenTarget = m_recoverBar.gameObject;
        m_clickPanel.gameObject.SetActive(true);
    }

    void OnClick_Force(GameObject go)
    {
        Click_Panel_Mark = true;
        //下落
        m_forceTween.PlayForward();
        m_clickPanel.gameObject.SetActive(true);

    }

    void OnClick_ClickPanel(GameObject go)
    {
        // Deactivates the click panel and reverses m_forceTween on every click, whichever detail
        // was opened.
        Click_Panel_Mark = false;
        m_clickPanel.gameObject.SetActive(false);
        //上升
        m_forceTween.PlayReverse();

    }
    #endregion

    #region 数据数据

    #region 数据更新

    /// <summary>
    /// Fills kill, honor, exploit, prestige, wealth, hp, sp and level from props, and binds each
    /// stat's Bg object to its description tip.
    /// </summary>
    void InitLoadAttributeData()
    {
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;

        if (attributeComponent != null)
        {
            m_killValue.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.PripProp_PlayerKillValue).ToString();
            m_honor.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Honor).ToString();
            m_exploit.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.PripProp_PlayerExploit).ToString();
            m_prestige.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Prestige).ToString();

            // Bg is looked up as a sibling of each value label, under the label's parent.
            UIEventListener.Get(m_killValue.transform.parent.Find("Bg").gameObject).onClick += OnClick_KillValue;
            UIEventListener.Get(m_honor.transform.parent.Find("Bg").gameObject).onClick += OnClick_Honor;
            UIEventListener.Get(m_exploit.transform.parent.Find("Bg").gameObject).onClick += OnClick_Exploit;
            UIEventListener.Get(m_prestige.transform.parent.Find("Bg").gameObject).onClick += OnClick_Prestige;

            // Current hp comes from base props and max hp from battle props; both are cached
            // before CombineHp clamps them.
            m_hp = attributeComponent.GetBaseProp<int>(RolebaseAttribute.PerformanceHp);
            m_maxHp = (int)attributeComponent.GetBattleProp(AllBattleProp.Maxhp);

            m_diamond.text = ((uint)attributeComponent.GetBaseProp<int>(RolebaseAttribute.Diamond)).ToString();
            m_bindDiamond.text = ((uint)attributeComponent.GetBaseProp<int>(RolebaseAttribute.BindDiamond)).ToString();
            m_coin.text = ((uint)attributeComponent.GetBaseProp<int>(RolebaseAttribute.Gold)).ToString();
            m_bindCoin.text = ((uint)attributeComponent.GetBaseProp<int>(RolebaseAttribute.BindGold)).ToString();

            CombineHp();
            CombineSp();
            CombineLevel();
        }

    }

    /// <summary>
    /// Each of these opens a description tip with a localized title and body; ShowDescible shows
    /// nothing if either text is empty.
    /// </summary>
    void OnClick_KillValue(GameObject go)
    {
		ShowDescible(TextManager.GetText_S(TextDef.ItemPlayer_Ruthlessness),TextManager.GetText_S(TextDef.Tip_PlayerKillValue));
    }

    void OnClick_Honor(GameObject go)
    {
		ShowDescible(TextManager.GetText_S(TextDef.CharacterPanel_Honor),TextManager.GetText_S(TextDef.Tip_PlayerHonor));
    }

    void OnClick_Exploit(GameObject go)
    {
		ShowDescible(TextManager.GetText_S(TextDef.ArenaSettlementPanel_Exploit),TextManager.GetText_S(TextDef.Tip_PlayerExploit));
    }

    void OnClick_Prestige(GameObject go)
    {
		ShowDescible(TextManager.GetText_S(TextDef.CharacterPanel_Prestige),TextManager.GetText_S(TextDef.Tip_PlayerPrestige));
    }

    /// <summary>
    /// Redraws the label tied to one changed base attribute; unlisted types and null props do
    /// nothing.
    /// </summary>
    public void ReLoadAttributeData(RolebaseAttribute type)
    {
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;

        if (attributeComponent != null)
        {
            switch (type)
            {
                case RolebaseAttribute.PerformanceHp:
                    ReSetHp();
                    break;
				case RolebaseAttribute.PriProp_PlayerForce:
					ResetTotalForce();
					break;
                case RolebaseAttribute.Sp:
                    CombineSp();
                    break;
                case RolebaseAttribute.Level:
                    CombineLevel();
                    break;
                case RolebaseAttribute.PripProp_PlayerKillValue:
                    m_killValue.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.PripProp_PlayerKillValue).ToString();
                    break; 
                case RolebaseAttribute.Honor:
                    m_honor.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Honor).ToString();
                    break;
                case RolebaseAttribute.PripProp_PlayerExploit:
                    m_exploit.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.PripProp_PlayerExploit).ToString();
                    break;
                case RolebaseAttribute.Prestige:
                    m_prestige.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Prestige).ToString();
                    break;
                default:     
                    break;
            }
        }
    }
    /// <summary>
    /// Refreshes level only; role name and arena are set once in InitData.
    /// </summary>
    private void CombineLevel()
    {
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;

        if (attributeComponent != null)
        {
            m_roleLevel.text = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Level).ToString();
        }
    }

	/// <summary>
	/// Total force is the local player's force plus the current pet battle value from MAndPManager,
	/// summed as ulong. Example: role 12000 and pet 3500 show 15500 as total, with 12000 and 3500
	/// in the force view. The (bool) cast uses Unity's object test, so a destroyed or unresolved
	/// label skips the update, as does a missing scene or local player.
	/// </summary>
	private void ResetTotalForce()
	{
		PelnoTra.Scene scene = WorldState.activeScene;
		PelnoTra.LocalPlayer localPlayer = scene == null ? null : scene.GetLocalPlayer();
		if ((bool)m_totalForce && localPlayer != null)
		{
            ulong roleForce = localPlayer.GetForce();
            ulong petForce = (ulong)Singleton<MountAndPet.MAndPManager>.Instance.GetCurBattleValue();
            m_totalForce.text = (roleForce + petForce).ToString();

            m_roleForce.text = roleForce.ToString();
            m_petForce.text = petForce.ToString();
		}
	}

    /// <summary>
    /// Refreshes only current hp; max hp keeps its cached value.
    /// </summary>
    public void ReSetHp()
    {
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;
        if (attributeComponent != null)
        {
            m_hp = attributeComponent.GetBaseProp<int>(RolebaseAttribute.PerformanceHp);
            CombineHp();
        }
    }

    /// <summary>
    /// Refreshes only max hp; current hp keeps its cached value and CombineHp re-clamps it against
    /// the new max.
    /// </summary>
    public void ReSetMaxHp()
    {
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;
        if (attributeComponent != null)
        {
            m_maxHp = (int)attributeComponent.GetBattleProp(AllBattleProp.Maxhp);
            CombineHp();
        }
    }
    /// <summary>
    /// 载入总伤害
    /// </summary>
    public void LoadTotleHurtAndDefense()
    {
        // Writes four damage and two defense breakdowns with display mode 0, then the totals from
        // LPersistentData.GetDamageSurvival, which run even when props is null.
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;
        
        if (attributeComponent != null)
        {
            m_holyHurt.text = UIData.GetAttributrInfo(0,attributeComponent.GetBattleProp(AllBattleProp.Holydamage),false);
            m_physicsHurt.text = UIData.GetAttributrInfo(0,attributeComponent.GetBattleProp(AllBattleProp.Physicaldamage),false);
			m_shadowHurt.text = UIData.GetAttributrInfo(0,attributeComponent.GetBattleProp(AllBattleProp.Shadowdamage),false);
			m_elementHurt.text = UIData.GetAttributrInfo(0,attributeComponent.GetBattleProp(AllBattleProp.Elementdamage),false);
			// The element defense label shows the Magicdefence battle prop.
			m_elementDefense.text = UIData.GetAttributrInfo(0,attributeComponent.GetBattleProp(AllBattleProp.Magicdefence),false);
			m_physicsDefense.text = UIData.GetAttributrInfo(0,attributeComponent.GetBattleProp(AllBattleProp.Physicaldefence),false);
        }

        float dam = 0f;
        float defense = 0f;
        LPersistentData.GetDamageSurvival(out dam, out defense);
        m_totleHurt.text = UIData.GetAttributrInfo(0, dam, false);
        m_totleDefense.text = UIData.GetAttributrInfo(0, defense, false);
    }

	/// <summary>
	/// An entry is shown when RolePanelShow is 0 and Propclass is 0 or equals the career; null
	/// entries are rejected. Example: Propclass 0 shows for every career, while Propclass 3 shows
	/// only when career is 3.
	/// </summary>
	bool IsBattleShow(BattlePropInfo value, int career)
	{
		bool res = false;
		if (value != null && value.RolePanelShow == 0)
		{
			if (value.Propclass == 0 || value.Propclass == career)
			{
				res = true;
			}
		}
		return res;
	}

    /// <summary>
    /// Handles one changed battle prop: if its entry is shown for the player's career, each row
    /// whose name parses to that id gets the new value, then BattleChangeOtherDisplay updates
    /// dependent labels. The dependent update runs even when the entry has no row.
    /// </summary>
    public void ReLoadData(AllBattleProp type,float value)
    {
        PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;
        if(attributeComponent != null)
        {
            int career = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Career);
            BattlePropInfo bp = BattlePropInfo.Get((int)type);
            if (bp != null && IsBattleShow(bp, career))
            {
                for (int i = 0; i < m_attributeExtendContent.childCount; i++)
                {
                    Transform attributeItem = m_attributeExtendContent.GetChild(i);
                    int id0 = 0;
                    // Rows are named by id in LoadExtendAttributeItem; names that are not numbers
                    // are skipped by TryParse.
                    if ( int.TryParse(attributeItem.name, out id0) && id0 == (int)type)
                    {
                        UILabel valueLabel = NGUITools.FindChildComponent<UILabel>(attributeItem, "Value/Label");
                        valueLabel.text = CalculationBattleValue(bp, value, attributeComponent);
                    }
                }
            }
            BattleChangeOtherDisplay(type, attributeComponent);
        }
    }

    /// <summary>
    /// Returns the value label of the first row named by the prop id, or null when no row has that
    /// id.
    /// </summary>
    private UILabel FindLabelOfPropType(AllBattleProp type)
    {
        for (int i = 0; i < m_attributeExtendContent.childCount; i++)
        {
            Transform attributeItem = m_attributeExtendContent.GetChild(i);
            int id0 = 0;
            if (int.TryParse(attributeItem.name, out id0) && id0 == (int)type)
            {
                return NGUITools.FindChildComponent<UILabel>(attributeItem, "Value/Label");
            }
        }
        return null;
    }

    /// <summary>
    /// The entry with id 19 takes its text from CalculationLifeRecovery and ignores the passed
    /// value; all other entries are formatted with their own display mode. A null entry gives an
    /// empty string.
    /// </summary>
    private string CalculationBattleValue(BattlePropInfo info, float value, PelnoTra.RolePropertyComponent props)
    {
        string res = string.Empty;
        if (info != null )
        {
            if (info.id == 19)
            {
                res = CalculationLifeRecovery(props); 
            }
            else
            {
                res = UIData.GetAttributrInfo(info.display, value, false); 
            }
        }
        return res;
    }

    /// <summary>
    /// Maps battle props to labels derived from them: damage and defense kinds refresh the
    /// breakdown and totals, Maxhp or Hppersec recompute the Hpsec row through
    /// CalculationLifeRecovery and then max hp, and the max resource props redraw the sp line.
    /// </summary>
    private void BattleChangeOtherDisplay(AllBattleProp type, PelnoTra.RolePropertyComponent attributeComponent)
    {
        switch (type)
        {
            case AllBattleProp.Physicaldefence:
            case AllBattleProp.Magicdefence:
            case AllBattleProp.Holydamage:
            case AllBattleProp.Physicaldamage:
            case AllBattleProp.Shadowdamage:
            case AllBattleProp.Elementdamage:
                LoadTotleHurtAndDefense();
                break;
            case AllBattleProp.Maxhp:
            case AllBattleProp.Hppersec:
                // No Hpsec row exists when IsBattleShow filtered it out, so a null label just
                // skips the text update.
                UILabel hpSecLabel = FindLabelOfPropType(AllBattleProp.Hpsec);
                if (hpSecLabel != null)
                {
                    hpSecLabel.text = CalculationLifeRecovery(attributeComponent);
                }
                ReSetMaxHp(); 
                break;
            case AllBattleProp.Maxholypower:
            case AllBattleProp.Maxmagicpower:
            case AllBattleProp.Maxragepower:
            case AllBattleProp.Maxshadowpower:
            case AllBattleProp.MaxMechanicPower:
                CombineSp();
                break;
            default :
                break;
        }
    }

    /// <summary>
    /// Reads back the id stored on the Bg object at row creation; the tip is shown only when the
    /// entry has minitips.
    /// </summary>
    private void OnClick_BattleDescrible(GameObject go )
    {
        int id0 = (int)Common.UICustomDataHolder.Get(go).data;
        BattlePropInfo info = BattlePropInfo.Get(id0);

        if (info != null)
        {
            if (!string.IsNullOrEmpty(info.minitips))
            {
                ShowDescible(info.desc, info.minitips);
            }
        }
    }

    /// <summary>
    /// Shows title, a colon and tipValue in the describe tips panel, only when both strings are
    /// non-empty and the panel exists. Example: title Honor with tip text X gives Honor:X.
    /// </summary>
    private void ShowDescible(string title, string tipValue)
    {
        if (!string.IsNullOrEmpty(tipValue))
        {
            if (!string.IsNullOrEmpty(title))
            {
                DescribeTips displayPanel = Singleton<SinglePanelMgr>.Instance.GetDescribeTips();
                if (displayPanel != null)
                {
                    StringBuilder tip = Common.StringUtils.newStringBuilder;
                    tip.Append(title);
                    tip.Append(":");
                    tip.Append(tipValue);
                    displayPanel.SetText(tip.ToString());
                }
            }
        }
    }

	/// <summary>
	/// Clamps cached hp to the range 0 to max before drawing, except that 0 or less is raised to 1
	/// while a local player exists and is not dead. Example: hp 6000 with max 5000 shows 5000/5000,
	/// and hp -20 for a living player shows 1/5000. The Bg sprite under the label's parent is
	/// filled by MathLib.CalculateRatio of the clamped values.
	/// </summary>
	private void CombineHp()
	{
		if (m_hp > m_maxHp)
		{
			m_hp = m_maxHp;
		}
		else if (m_hp <= 0)
		{
			m_hp = 0;
			PelnoTra.Scene scene = WorldState.activeScene;
			if (scene != null)
			{
				PelnoTra.LocalPlayer localPlayer = scene.GetLocalPlayer();
				if (localPlayer != null && !localPlayer.IsDead())
				{
					m_hp = 1;
				}
			}
		}
		
        StringBuilder tip = Common.StringUtils.newStringBuilder;
        tip.Append(m_hp.ToString());
        tip.Append("/");
        tip.Append(m_maxHp.ToString());
        m_roleLife.text = tip.ToString();

		UISprite spBg = NGUITools.FindChildComponent<UISprite>(m_roleLife.gameObject.transform.parent, "Bg");
		if (spBg != null)
		{
			spBg.fillAmount = (float)MathLib.CalculateRatio(m_hp, m_maxHp);
		}
	}

	/// <summary>
	/// Draws current sp over GetMaxSp and fills the Bg sprite by their ratio; nothing changes when
	/// props is null. Unlike hp, sp is not clamped to its maximum.
	/// </summary>
	private void CombineSp()
	{
		int maxSp = 0;
		int sp = 0;
		PelnoTra.RolePropertyComponent attributeComponent = PelnoTra.LPersistentData.props;
		if (attributeComponent != null)
		{
			maxSp = (int)attributeComponent.GetMaxSp();
			sp = attributeComponent.GetBaseProp<int>(RolebaseAttribute.Sp);
            StringBuilder tip = Common.StringUtils.newStringBuilder;
            if (null != tip)
            {
                tip.Append(sp.ToString());
                tip.Append("/");
                tip.Append(maxSp.ToString());
                m_magicPower.text = tip.ToString();

                UISprite spBg = NGUITools.FindChildComponent<UISprite>(m_magicPower.gameObject.transform.parent, "Bg");
                if (spBg != null)
                {
                    spBg.fillAmount = (float)MathLib.CalculateRatio(sp, maxSp);
                }
            }
		}
	}
	
	#endregion
    #endregion
}
