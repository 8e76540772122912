/*
 * Hosts the character screen with three toggle tabs for attributes, the equipment package and VIP
 * level, and owns the 3D camera used while it is open. Awake opens that camera, finds each tab's
 * root and toggle button by path, and wires the click handlers. Each tab's panel component is
 * added and started lazily, through AddPanelCode, the first time that tab is chosen. OnPreDestroy
 * closes the camera, releases the sub-panels that were created, and closes tips and related item
 * panels that may still be open.
 */
using UnityEngine;
using Common;
using UICommon;
using Locale;
using Goods;
using Guide;

public class CharacterPanel : UIScene, GuideUtils.IFindItem
{
    public enum PanelType
    {
        RoleAttribute,
        RolePackage,
        RoleVipLevel,
        Count
    }
	
	private UIButton m_closeButton;
    private UIButton m_questionButton;

    private GameObject m_vipLevel;
    private GameObject m_attribute;						//角色属性面板
	private GameObject m_package;						//角色包裹面板


    public CharacterAttributePanel attributePanel;	//角色属性面板
	public RoleEquipmentPanel roleEquipPanel;			//角色装备面板
    public VipLevelPanel vipLevelPanel;

    /// <summary>
    /// Indexed by PanelType, with Count as the size, so a new tab needs an enum value before Count
    /// and an entry filled in Awake.
    /// </summary>
    private GameObject[] m_buttons = new GameObject[(int)PanelType.Count];

    void Awake()
    {
        Singleton<UIManager>.Instance.OpenCamera(CameraType.ThreeD);

        Transform panelBg = gameObject.transform.FindChild("Anchor/Offset");
        m_closeButton = panelBg.FindChild("Close_Button").GetComponent<UIButton>();
        m_questionButton = panelBg.FindChild("Question_Button").GetComponent<UIButton>();

        m_attribute = panelBg.FindChild("Attribute").gameObject;
        m_buttons[(int)PanelType.RoleAttribute] = panelBg.FindChild("Attribute/Attribute_Button").gameObject;

        m_package = panelBg.FindChild("Package").gameObject;
        m_buttons[(int)PanelType.RolePackage] = panelBg.FindChild("Package/Pack_Button").gameObject;

        m_vipLevel = panelBg.FindChild("VIP").gameObject;
        m_buttons[(int)PanelType.RoleVipLevel] = panelBg.FindChild("VIP/VIP_Button").gameObject;

        AddButtonFunc();
    }

	// 设置面板选中状态
	public void SetPanelTrue(PanelType type)
	{
		// Only startsActive is set, so the chosen tab becomes the initial toggle state; a toggle
		// component is added to any button that lacks one.
		for (PanelType i = 0; i < PanelType.Count; ++i)
		{
			int index = (int)i;

            if (index < m_buttons.Length && m_buttons[index] != null)
            {
                UIToggle toggle = m_buttons[index].RequireComponent<UIToggle>();
                toggle.startsActive = (i == type);
            }
		}

		AddPanelCode(type);
	}


	//在第一次加载界面的时候初始化界面
	private void AddPanelCode(PanelType type)
	{
		// Each branch checks the cached field first, so RequireComponent and ComponentStart run at
		// most once per tab; the VIP tab gets no ComponentStart call and sets itself up in its own
		// Awake.
		switch (type)
		{
            case PanelType.RoleAttribute:
                {
                    if (attributePanel == null)
                    {
                        attributePanel = m_attribute.RequireComponent<CharacterAttributePanel>();
                        attributePanel.ComponentStart();
                    }
                }
                break;
            case PanelType.RolePackage:
                {
                    if (roleEquipPanel == null)
                    {
                        roleEquipPanel = m_package.RequireComponent<RoleEquipmentPanel>();
                        roleEquipPanel.ComponentStart();
                    }
                }
                break;
            case PanelType.RoleVipLevel:
                {
                    if (vipLevelPanel == null)
                    {
                        vipLevelPanel = m_vipLevel.RequireComponent<VipLevelPanel>();
                    }
                }
                break;
		}
	}
	
	//添加按钮事件
	private void AddButtonFunc()
	{
		UIEventListener.Get(m_closeButton.gameObject).onClick += OnClick_Close;

		// The tab buttons assign onClick with =, replacing any handler already on the listener,
		// while the close button adds with +=. The attribute tab also reloads its totals on every
		// click, not only on first initialisation.
		UIEventListener.Get(m_buttons[(int)PanelType.RoleAttribute]).onClick = delegate(GameObject _go)
		{
            AddPanelCode(PanelType.RoleAttribute);

            if (attributePanel != null)
            {
                attributePanel.LoadTotleHurtAndDefense();
            }
		};
		
		UIEventListener.Get(m_buttons[(int)PanelType.RolePackage]).onClick = delegate(GameObject _go)
		{
            AddPanelCode(PanelType.RolePackage);
		};

        UIEventListener.Get(m_buttons[(int)PanelType.RoleVipLevel]).onClick = delegate(GameObject _go)
        {
            AddPanelCode(PanelType.RoleVipLevel);
        };
	}

    // 3D模型折叠、展开
    public void SetModelActive(bool isActive)
    {
        if (roleEquipPanel != null)
        {
            roleEquipPanel.SetModelActive(isActive);
        }
    }

    //关闭
    public void OnClick_Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Only sub-panels that were actually created are asked to drop their broadcasts, since tabs
    /// never opened leave their fields null.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Singleton<UIManager>.Instance.CloseCamera(CameraType.ThreeD);

        if (roleEquipPanel != null)
        {
            roleEquipPanel.DestroyBroadcast();
        }

        if (attributePanel != null)
        {
            attributePanel.DestroyBroadcast();
        }

        Singleton<BaseTips>.Instance.CloseAllTips(ItemType.Count);

        AutoUseItemPanel autoUseItem = Game.GlobalUI.sharedInstance.TryGet<AutoUseItemPanel>(Game.GlobalUI.GroupId.Default, 0);
        if (autoUseItem != null)
        {
            Singleton<UIManager>.Instance.CloseScene(autoUseItem, true);
        }

        RecoverPanel recoverPanel = Game.GlobalUI.sharedInstance.TryGet<RecoverPanel>(Game.GlobalUI.GroupId.Default, 0);
        if (recoverPanel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(recoverPanel, true);
        }
    }

    /// <summary>
    /// The id is cast to uint, so a negative id wraps to a large value; paras is not used.
    /// </summary>
    public GameObject FindItem(int id, params string[] paras)
    {
        return Singleton<BackpackInfoManager>.Instance.GetBagObjById(ContainerType.Item_Location_Equip_Bag, (uint)id);
    }
}
