/*
 * Shows one pet's attribute list together with star-up material and buttons. OnUpdatePet is the
 * entry point: it stores the pet, computes the material cost, draws the star bar and attribute
 * rows, and greys or enables the two buttons. The m_stuff* fields written by DisplayStuffUI are
 * read later by the click handlers, so they describe the pet from the last OnUpdatePet or
 * OnEnable. Star-up either goes straight to the server or, when the next level's table has order
 * 1, first passes through a confirmation that re-checks every material. Attribute rows are clones
 * of "List/0", named by their index.
 */
using UnityEngine;
using Network.Messages;
using Locale;
using Common;
using Database;
using UICommon;

namespace MountAndPet
{
public class MAndPAttributePanel : UIScene
{
	Transform m_list; // 属性列表
	Transform m_node; // 属性节点(用于复制)
	float m_firstNodeY; // 属性节点第一项的y坐标
	
	UILabel m_stuffValue; // 升星材料数量
	UISprite m_stuffIcon; // 升星材料图标
	
	int m_stuffNumberAll = 0; // 升星材料总数
	int m_stuffNumber = 0; // 升星材料需要数量
	int m_stuffID = 0; // 升星材料物品ID
	
	Transform m_buttonChange; // 改变技能栏位按钮
	Transform m_buttonUpdate; // 升星(升品)按钮
	/// <summary>
	/// Star display, drawn through MAndPInfoPanel.SetStartUpInfo.
	/// </summary>
	Transform m_starBar;
	
	UILabel m_buttonUpdateLabel;
	/// <summary>
	/// Button text captured in Awake; DisplayStuffUI restores it whenever the next level needs no
	/// special label.
	/// </summary>
	string m_updateStr = string.Empty;
	
	/// <summary>
	/// Pet last passed to OnUpdatePet; while null, the button handlers and OnEnable do nothing with
	/// it.
	/// </summary>
	MAPNode m_data;
	
	#region MonoBehaviour functions
	/// <summary>
	/// Every looked-up path must exist, or Awake throws; the star bar starts at 0 until a pet is
	/// shown.
	/// </summary>
	void Awake()
	{
		m_list = transform.Find("List");
		m_node = transform.Find("List/0");
		m_firstNodeY = m_node.localPosition.y;
		
		m_stuffValue = transform.Find("Up/Stuff/Value").GetComponent<UILabel>();
		m_stuffIcon = transform.Find("Up/Stuff/Icon").GetComponent<UISprite>();
		
		m_buttonUpdate = transform.Find("Up/ButtonUpdate");
		m_buttonChange = transform.Find("Up/ButtonChange");
		
		m_starBar = transform.Find("Up/Star");
		
		m_buttonUpdateLabel = m_buttonUpdate.Find("Name").GetComponent<UILabel>();
		m_updateStr = m_buttonUpdateLabel.text;
		
		MAndPInfoPanel.SetStartUpInfo(0, m_starBar);
		
		UIEventListener.Get(m_buttonChange.gameObject).onClick += new UIEventListener.VoidDelegate(OnButtonChange);
		UIEventListener.Get(m_buttonUpdate.gameObject).onClick += new UIEventListener.VoidDelegate(OnButtonUpdate);
		UIEventListener.Get(transform.Find("Up/Stuff").gameObject).onClick += new UIEventListener.VoidDelegate(OnButtonStuff);
	}

	/// <summary>
	/// Counts down to index 1, so the "List/0" template survives and only cloned rows are
	/// destroyed.
	/// </summary>
	protected override void OnPreDestroy()
	{
		for (int i = m_list.childCount - 1; i > 0; i--)
		{
			Destroy(m_list.GetChild(i).gameObject);
		}
	}

    void Start()
    {
        base.Start();

        // 底板背景
        TextureLoader.AsyncLoadTexture("Textures/UI/diamond_BG",
            delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    // this != null uses Unity's destroyed-object check, since the load may finish
                    // after the panel is gone; in that case the texture is unloaded instead of
                    // being stored.
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);

                        UnityEngine.Transform backTransform = this.transform.Find("Up/bak/Texture");
                        if (backTransform != null)
                        {
                            UITexture UInew = backTransform.GetComponent<UITexture>();
                            if (UInew != null)
                            {
                                UInew.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
    }


	void OnEnable()
	{
		// Recomputes the material counts from the bag each time the panel is shown again.
		if (m_data != null)
		{
			DisplayStuffUI(m_data);
		}
	}
	
	#endregion
	
	#region UI event
	void OnButtonStuff(GameObject go)
	{
		Singleton<BaseTips>.Instance.TipsPanelShow(m_stuffID, go, true);
	}
	
	void OnButtonUpdate(GameObject go)
	{
		// Click throttling through OperateCD; a false result drops the click.
		if (!OperateCD.OpCdHandle(12, true, 1.5f))
		{
			return;
		}
		
		// Compares the bag count with the requirement computed in DisplayStuffUI; when it is
		// short, the player is sent to the source panel for that item.
		if (m_stuffNumberAll >= m_stuffNumber)
		{
			if (m_data != null)
			{
				PetFairyPoint table = PetFairyPoint.Get(m_data.Star + 1);
				if (table != null)
				{
					if (table.order == 1)
					{
						ButtonInformation info_enter = new ButtonInformation();
						info_enter.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
						info_enter.buttonFunc = new EventDelegate.Callback(ComfirmStarUp);
						ButtonInformation info_cancel = new ButtonInformation();
						info_cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
						info_cancel.buttonFunc = null;
						string itemstr = string.Empty;
						// Builds the material text by prepending a space per entry, e.g. two
						// entries "A"×2 and "B"×5 give " AX2 BX5"; entries with fewer than two
						// values or an unknown item are left out.
						for (int i = 0; table.enhance_material != null && i < table.enhance_material.GetArrayCount (); i++) {
							DataTable data = table.enhance_material.GetTable(i);
							if(data != null && data.GetArrayCount() >= 2)
							{
								Database.Item iteminfo = Database.Item.Get(data.GetInteger(0));
								if(iteminfo != null )
								{
									itemstr = string.Format("{0} {1}X{2}", itemstr, iteminfo.name, data.GetInteger(1));
								}
							}
						}
						string text = string.Format(TextManager.GetText_S(TextDef.Nature_StarUpMessage), itemstr);
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, info_enter, info_cancel, 0, MsgPriority.Low, true);
					}
					else
					{
						U2GS_UpStartPet msg = new U2GS_UpStartPet();
						msg.m_petID = m_data.ID;
						Network.Networker.Instance.SendMessage(msg);
					}
				}
    		}
		}
		else
		{
			ItemJumpPanel.ItemJump(m_stuffID, new UIPanelName[]{UIPanelName.MAndPPanel});
		}
	}
	
	/// <summary>
	/// Runs when the player confirms. It re-checks every material of the next level against the
	/// bag, jumps to the first one that is short and sends nothing in that case.
	/// </summary>
	void ComfirmStarUp()
	{
		if (m_data != null)
		{
			PetFairyPoint table = PetFairyPoint.Get(m_data.Star + 1);
			for (int i = 0; table.enhance_material != null && i < table.enhance_material.GetArrayCount (); i++) {
			    DataTable data = table.enhance_material.GetTable(i);
				if(data != null && data.GetArrayCount() >= 2)
				{
					int itemid = data.GetInteger(0); 
					int cur = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(itemid);
					if(cur < data.GetInteger(1))
					{
						ItemJumpPanel.ItemJump (itemid, new UIPanelName[]{UIPanelName.MAndPPanel});
						return ;
					}
				}
			}
			U2GS_UpStartPet msg = new U2GS_UpStartPet();
			msg.m_petID = m_data.ID;
			Network.Networker.Instance.SendMessage(msg);
		}
		
	}
	void OnButtonChange(GameObject go)
	{
		if (m_data != null)
		{
			Singleton<MAndPManager>.Instance.SwitchPet(m_data.ID);
		}
	}
	#endregion
	
	#region private functions
	/// <summary>
	/// Drives the whole panel for one pet. Upgrade is disabled when the pet is unlit, at the
	/// maximum star or special. Switching is disabled when the pet is unlit or already the current
	/// battle pet. Disabling greys the sprite and turns off the collider so clicks stop.
	/// </summary>
	public void OnUpdatePet(MAPNode info)
	{
		m_data = info;
		
		DisplayStuffUI(info);
		int star = (info == null) ? 0 : info.Star;

		MAndPInfoPanel.SetStartUpInfo(star, m_starBar);
		
		UpdateAttributeList(info);
		
		bool changeButtonState = (!info.IsLight || info.Star >= Singleton<MAndPManager>.Instance.MaxStarLevel || info.IsSpecial);
		m_buttonUpdate.GetComponent<UISprite>().color = changeButtonState ? Color.gray : Color.white;
		m_buttonUpdate.GetComponent<BoxCollider>().enabled = !changeButtonState;
		
		bool changeButtonState2 = (Singleton<MAndPManager>.Instance.CurBattleInfo != null
			&& Singleton<MAndPManager>.Instance.CurBattleInfo.ID == info.ID)
			|| !info.IsLight;
		m_buttonChange.GetComponent<UISprite>().color = changeButtonState2 ? Color.gray : Color.white;
		m_buttonChange.GetComponent<BoxCollider>().enabled = !changeButtonState2;
	}
	
	/// <summary>
	/// Base properties are computed once into data.AttributeList when it is empty and reused
	/// afterwards. Rows are found by the name p and cloned from the template when missing. The
	/// template's BoxCollider height is the row spacing: with a first y of 100 and a height of 40,
	/// row 2 sits at 20.
	/// </summary>
	public void UpdateAttributeList(MAPNode data)
	{
		// 宠物属性初始化
		if (data.AttributeList.Count == 0)
		{
			Singleton<MAndPManager>.Instance.CalcBaseProps(data.AttributeList, data.ID, data.Quality, data.Star, data.reBorn);
		}

		int p = 0;
		// The template is named "0", so hiding it here still lets Find return it for p = 0 and
		// reactivate it as the first row.
		m_node.gameObject.SetActive(false);
		BoxCollider bc = m_node.GetComponent<BoxCollider>();
		for (int i = 0; i < data.AttributeList.Count; i++)
		{
			PropsDefine pro = data.AttributeList[i];
			
			BattlePropInfo info = BattlePropInfo.Get(pro.key);
			if (info == null)
			{
				continue;
			}
				
			Transform node = m_list.Find(p.ToString());
			if (node == null)
			{
				GameObject go = Instantiate(m_node.gameObject) as GameObject;
				node = go.transform;
				node.name = p.ToString();
				node.parent = m_list;
				node.localScale = Vector3.one;
			}
			
			node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - bc.size.y * p, 0);
			node.gameObject.SetActive(true);
			
			UILabel label = node.Find("Label").GetComponent<UILabel>();
			// Keys 18 and 40 use fixed texts instead of the property description.
			if (pro.key == 18)
			{
				label.text = TextManager.GetText_S(TextDef.MAndP_attribute1);
			}
            else if (pro.key == 40)
            {
                label.text = TextManager.GetText_S(TextDef.Pet_Quality);
            }
			else
			{
				label.text = info.desc;
			}
				
			node.Find("Value").GetComponent<UILabel>().text =  UIData.GetAttributrInfo(info.display, pro.value);
				
			p++;
		}
		
		// Destroys rows past the last one used, but never index 0, so the template always remains;
		// when p is 0 it stays hidden.
		for (int f = m_list.childCount - 1; f >= Mathf.Max( p, 1); f--)
		{
			Destroy(m_list.GetChild(f).gameObject);
		}
		
		UIScrollView sv = m_list.GetComponent<UIScrollView>();
		sv.ResetPosition();
	}
	
	/// <summary>
	/// Writes the material item id and count for going from level to level + 1, with 0/0 when
	/// nothing applies. A stuffType of 0 means star-up, and any other value means reborn. A
	/// PetFairyPoint entry flagged order or brkthrough supplies its first material. Otherwise the
	/// idTable row (level + 1) % 11 - 1 is used: level 0 gives row 0, level 10 gives -1 and no
	/// lookup, and level 11 gives row 0 again.
	/// </summary>
	public static void GetStuffIDAndNumber(DataTable idTable, int level, ref int num, ref int id, int stuffType)
	{
		num = 0;
		id = 0;
		if(stuffType == 0)
		{
			// 升星
			if (level < Singleton<MAndPManager>.Instance.MaxStarLevel)
			{
				PetFairyPoint node = PetFairyPoint.Get(level + 1);
				if (node != null && node.order == 1 && node.enhance_material != null && node.enhance_material.GetArrayCount() > 0)
				{
					DataTable data = node.enhance_material.GetTable(0);
					if (data.GetArrayCount() >= 2)
					{
						id = data.GetInteger(0);
						num = data.GetInteger(1);
						return ;
					}
				}
			}
		}
		else
		{
			// 升品
			if (level < Singleton<MAndPManager>.Instance.MaxRebornLevel)
			{
				PetFairyPoint node = PetFairyPoint.Get(level + 1);
				if (node != null && node.brkthrough == 1 &&  node.reborn_material != null && node.reborn_material.GetArrayCount() > 0)
				{
					DataTable data = node.reborn_material.GetTable(0);
					if (data.GetArrayCount() >= 2)
					{
						id = data.GetInteger(0);
						num = data.GetInteger(1);
						return ;
					}
				}
			}
		}

		int i = (level + 1) % 11 - 1;
		if (i >= 0)
		{
			DataTable table = idTable.GetTable(i);
			// The fallback row must have exactly two values, id then count; any other shape leaves
			// 0/0.
			if (table != null && table.GetArrayCount() == 2)
			{
				id = table.GetInteger(0);
				num = table.GetInteger(1);
			}
		}
	}
	
	/// <summary>
	/// Resets the three material fields first, so a pet without an EnhCost config ends with item 0
	/// and a count of 0. The icon is blank when the item is unknown, and the bag count is taken for
	/// whatever id results.
	/// </summary>
	void DisplayStuffUI(MAPNode info)
	{
		m_stuffID = 0;
		m_stuffNumber = 0;
		m_stuffNumberAll = 0;
		
		Pet cfgPet = Pet.Get((int)info.ID);
		if (cfgPet != null && cfgPet.EnhCost != null)
		{
			GetStuffIDAndNumber(cfgPet.EnhCost, info.Star, ref m_stuffNumber, ref m_stuffID, 0);
		}
		
		Database.Item itemCfg = Database.Item.Get(m_stuffID);
		UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, (itemCfg == null) ? string.Empty : itemCfg.iconPath.ToString());
		
		m_stuffNumberAll = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(m_stuffID);
		UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);
		
		bool changeButtonState = (!info.IsLight || info.Star >= Singleton<MAndPManager>.Instance.MaxStarLevel || info.IsSpecial);

		// Non-upgradable pets show "-/-" over whatever UILabelTool wrote.
		if (changeButtonState)
		{
			m_stuffValue.text = string.Format("{0}", "-/-");
		}
	
		string updateStr = m_updateStr;
		// The special button text applies only below the maximum star, when the next level's table
		// has order 1.
		if (info != null && info.Star < Singleton<MAndPManager>.Instance.MaxStarLevel)
		{
			PetFairyPoint table = PetFairyPoint.Get(info.Star + 1);
			if (table != null && table.order == 1)
			{
				updateStr = TextManager.GetText_S(TextDef.MAndP_starLevelup);
			}
		}
		m_buttonUpdateLabel.text = updateStr;
	}
	#endregion
}
}
