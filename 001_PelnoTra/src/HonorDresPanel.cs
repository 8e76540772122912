/*
 * Shows an honor-rank panel: a spinning 3D model for the honor level, a grid of attribute bonuses
 * and the cost labels for the next upgrade. When no level is passed, InitComponent treats the
 * panel as the local player's. It subscribes to attribute changes and calls RefreshPanel, which
 * reads gold, bound gold, honor and honor level from persistent props, colors the costs and
 * rebuilds the grid through SetModelPropNew. When a level is passed, only the grid and model for
 * that level and career are built. SetModelPropNew lists bonuses summed per property from
 * honorMinlv up to the level via GetBonusByCareerNew.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine;

public class HonorDresPanel : UIScene
{
	/// <summary>
	/// Lowest level that carries bonuses; GetBonusByCareerNew starts summing here, so a level of 1
	/// or below gives an empty list.
	/// </summary>
	public const int honorMinlv = 2;


	/// <summary>
	/// Level whose model and name are shown; they are reloaded only when a different level is
	/// requested. It starts at 0, so the first call with any nonzero level loads the model.
	/// </summary>
	int currentLevel;
	GameObject m_improveButton;
	GameObject m_modelPos;
	GameObject m_modelRotation;
	GameObject m_model;
	UISprite m_icon;
	UILabel m_honor;
	UILabel m_gold;
	UILabel m_level;
	UILabel m_name;
	UIGrid m_grid;
	GameObject m_itemCopy;
	static UIEventListener.VoidDelegate arl;

	/// <summary>
	/// Decides both whether the attribute signal is subscribed in InitComponent and whether
	/// OnPreDestroy unsubscribes it.
	/// </summary>
	bool islocalPlayer = true;
	/// <summary>
	/// Degrees of Y rotation Update applies each frame. It starts at -1, so the model spins before
	/// any drag.
	/// </summary>
	int direction = -1;

	public static HonorDresPanel Open(int? honorLv = null, Career career = Career.Undefine)
	{
		return null;
	}
	
	public static void Close()
	{
		// Does nothing when the panel is not open. Otherwise it re-activates the models of
		// CharacterPanel and RPAttribute, if those are open, before closing this scene.
		HonorDresPanel p = Singleton<Common.UIManager>.Instance.FindUISceneByType<HonorDresPanel>();
		if (p != null)
		{
			p.ShowCharactorRoleModel(true);
			Singleton<Common.UIManager>.Instance.CloseScene(p, true);
		}
	}

	/// <summary>
	/// Merges the career's bonus rows of every level from honorMinlv to honor.level by getPlayID.
	/// The first row for an id is copied with its value and type, and later rows only add their
	/// value, so the type stays the first one's. Example: level 2 gives id 5 value 10 and level 3
	/// gives id 5 value 15, which yields one entry, id 5 value 25. A null honor yields an empty
	/// dictionary.
	/// </summary>
	public static Dictionary<int, Common.DataTable> GetBonusByCareerNew(Database.Honor honor, Career career)
	{
		Dictionary<int, Common.DataTable> dict = new Dictionary<int, Common.DataTable>();
		if (honor != null)
		{
			int _level =honor.level;
			for (var level = honorMinlv; level <= _level; level++)
			{
				Database.Honor h = Database.Honor.Get(level);
				// GetBonusByCareer gives null for careers outside its switch, so only those five
				// careers are expected here.
				Common.DataTable t = GetBonusByCareer(h, career);
				for (int index = 0; index < t.GetArrayCount(); index++)
				{
					Common.DataTable bonus = t.GetTable(index);
					int getPlayID = bonus.Get<int>((int)Common.DataTable.PropertyField.Honor_getPlayID);
					if (!dict.ContainsKey(getPlayID))
					{
						Common.DataTable _t = new Common.DataTable();
						_t.Set<int>((int)Common.DataTable.PropertyField.Honor_getPlayID, bonus.Get<int>((int)Common.DataTable.PropertyField.Honor_getPlayID));
						_t.Set<int>((int)Common.DataTable.PropertyField.Honor_value, bonus.Get<int>((int)Common.DataTable.PropertyField.Honor_value));
						_t.Set<int>((int)Common.DataTable.PropertyField.Honor_type, bonus.Get<int>((int)Common.DataTable.PropertyField.Honor_type));
						dict.Add(getPlayID, _t);
					}
					else
					{
						// Values are summed as ints here, although rows elsewhere read Honor_value
						// as float.
						dict[getPlayID].Set<int>((int)Common.DataTable.PropertyField.Honor_value, bonus.Get<int>((int)Common.DataTable.PropertyField.Honor_value) + dict[getPlayID].Get<int>((int)Common.DataTable.PropertyField.Honor_value));
					}
				}
			}
		}

		return dict;
	}


	/// <summary>
	/// Picks the honor row's bonus table for the career; any other career, including Undefine,
	/// yields null.
	/// </summary>
	static Common.DataTable GetBonusByCareer(Database.Honor honor, Career career)
	{
		Common.DataTable t = null;
		switch (career)
		{
			case Career.Knight:
				t = honor.paladin;
				break;
			case Career.Magician:
				t = honor.wizard;
				break;
			case Career.Bravo:
				t = honor.assassin;
				break;
			case Career.SoulReaper:
				t = honor.soulReaper;
				break;
			case Career.Mechanic:
				t = honor.mechanic;
				break;
		}
		return t;
	}

	public void LoadPanel(int? honorLv, Career career)
	{
		InitComponent(honorLv, career);
	}

	void InitComponent(int? honorLv, Career career)
	{
		// Every part is found by a fixed child path under Anchor/Offset, so renaming nodes in the
		// prefab breaks these lookups.
		Transform root = transform.Find("Anchor/Offset");
		m_grid = root.Find("PropertyInfo/Panel/Grid").GetComponent<UIGrid>();
		m_improveButton = root.Find("ImproveButton").gameObject;
		m_modelPos = root.Find("Model/Anchor").gameObject;
		m_modelRotation = root.Find("Model/Anchor/Rotation").gameObject;
		m_itemCopy = root.Find("PropertyInfo/Panel/ItemCopy").gameObject;
		m_honor = root.Find("Cost/Honor/Num").GetComponent<UILabel>();
		m_gold = root.Find("Cost/Gold/Num").GetComponent<UILabel>();
		m_level = root.Find("Model/Level").GetComponent<UILabel>();
		m_name = root.Find("PropertyInfo/Name").GetComponent<UILabel>();

		GameObject objClose = root.Find("CloseButton").gameObject;
		GameObject objModel = root.Find("Model/Bg").gameObject;
		UIEventListener.Get(objModel).onDrag = OnDragModel;
		UIEventListener.Get(objClose).onClick = delegate(GameObject go)
		{
			Close();
		};

		UIEventListener.Get(m_honor.gameObject).onClick = OnClickCost;
		UIEventListener.Get(m_gold.gameObject).onClick = OnClickCost;

		// The template hides the arrow and after-value columns because the summed view shows one
		// value per bonus; rows cloned by AddBonusItem inherit this.
		m_itemCopy.transform.Find("Arrow").gameObject.SetActive(false);
		m_itemCopy.transform.Find("AfterValue").gameObject.SetActive(false);

		// A null level means the local player: the improve button and costs are shown and live
		// refresh is wired. Otherwise the panel is a read-only view of the given level and career.
		islocalPlayer = honorLv == null;
		m_improveButton.SetActive(islocalPlayer);
		root.Find("Cost").gameObject.SetActive(islocalPlayer);

		if (islocalPlayer)
		{
			Game.Sig.property.slot_AttributeChange_int += OnAttributeChange;			
			UIEventListener.Get(m_improveButton).onClick = OnClickImprove;
			RefreshPanel();
		}
		else
		{
			SetModelPropNew(honorLv.Value, career);
		}
	}

	void Update()
	{
		// Only the field initializer and OnDragModel assign direction, each to 1 or -1, so the
		// model keeps spinning.
		if ( direction != 0 ) 
		{
			///模型加上旋转速度
			m_modelRotation.transform.Rotate(0, direction , 0 );
		}
	}
	
	protected override void OnPreDestroy()
	{
		if (islocalPlayer)
		{
			// Matches the subscription made in InitComponent so the signal stops calling into this
			// panel once it is destroyed.
			Game.Sig.property.slot_AttributeChange_int -= OnAttributeChange;
		}
	}
	
	void OnAttributeChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
	{
		// A full refresh happens only when the local player's gold, bound gold, honor or honor
		// level changes.
		if (character != null && character.IsLocalPlayer())
		{
			switch (type)
			{
				case RolebaseAttribute.Gold:
				case RolebaseAttribute.BindGold:
				case RolebaseAttribute.Honor:
				case RolebaseAttribute.PriProp_Honor:
					RefreshPanel();
					break;
			}
		}
	}

	void ShowCharactorRoleModel(bool isActive)
	{
		CharacterPanel p = Singleton<Common.UIManager>.Instance.FindUISceneByType<CharacterPanel>();
		if (p != null)
		{
			p.SetModelActive(isActive);
		}
		
		RPAttribute rp = Singleton<Common.UIManager>.Instance.FindUISceneByType<RPAttribute>();
		if (rp != null)
		{
			rp.SetModelActive(isActive);
		}
	}

	/// <summary>
	/// Shows, for each bonus, the current level's value before and the next level's value after,
	/// pairing rows by index i. The next level's table must therefore list bonuses in the same
	/// order and have at least as many rows. Without a current row but with a next one, the before
	/// value is 0.
	/// </summary>
	void SetModelProp(int honorLv, Career career)
	{
		RemoveAllChildren(m_grid.gameObject.transform);
		Database.Honor _currentHonor = Database.Honor.Get(honorLv);
		if ( currentLevel != honorLv )
		{
			currentLevel = honorLv;
			if (_currentHonor != null)
			{
				SetModel(_currentHonor.model);
			}
		}
		Database.Honor _nextHonor = Database.Honor.Get(honorLv + 1);
		// "MAX" when no row exists for the next level, otherwise the localized label formatted
		// with currentLevel.
		m_level.text = _nextHonor == null ? "MAX" : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Honor_NextLabel), currentLevel);

		if (_currentHonor != null)
		{
			m_name.text = _currentHonor.name;
			Common.DataTable b = GetBonusByCareer(_currentHonor, career);
			for (int i = 0; i < b.GetArrayCount(); i++)
			{
				GameObject go = NGUITools.AddChild(m_grid.gameObject, m_itemCopy);
				go.SetActive(true);
				Common.DataTable t = b.GetTable(i);
				Database.BattlePropInfo playInfo = Database.BattlePropInfo.Get(t.Get<int>((int)Common.DataTable.PropertyField.Honor_getPlayID));
				go.transform.FindChild("Name").GetComponent<UILabel>().text = playInfo.desc;
				SetLabel(go.transform.FindChild("BeforeValue").GetComponent<UILabel>(), t.Get<float>((int)Common.DataTable.PropertyField.Honor_value), playInfo.display, t.Get<int>((int)Common.DataTable.PropertyField.Honor_type));
				if (_nextHonor != null)
				{
					Common.DataTable t2 = GetBonusByCareer(_nextHonor, career).GetTable(i);
					SetLabel(go.transform.FindChild("AfterValue").GetComponent<UILabel>(), t2.Get<float>((int)Common.DataTable.PropertyField.Honor_value), playInfo.display, t2.Get<int>((int)Common.DataTable.PropertyField.Honor_type));
				} else {
					go.transform.FindChild("AfterValue").GetComponent<UILabel>().text = "MAX";
				}
			}
		}
		else if (_nextHonor != null)
		{
			Common.DataTable b = GetBonusByCareer(_nextHonor, career);
			for (int i = 0; i < b.GetArrayCount(); i++)
			{
				Common.DataTable t = b.GetTable(i);
				GameObject go = NGUITools.AddChild(m_grid.gameObject, m_itemCopy);
				go.SetActive(true);
				Database.BattlePropInfo playInfo = Database.BattlePropInfo.Get(t.Get<int>((int)Common.DataTable.PropertyField.Honor_getPlayID));
				go.transform.FindChild("Name").GetComponent<UILabel>().text = playInfo.desc;
				SetLabel(go.transform.FindChild("BeforeValue").GetComponent<UILabel>(), 0, playInfo.display, t.Get<int>((int)Common.DataTable.PropertyField.Honor_type));
				SetLabel(go.transform.FindChild("AfterValue").GetComponent<UILabel>(), t.Get<float>((int)Common.DataTable.PropertyField.Honor_value), playInfo.display, t.Get<int>((int)Common.DataTable.PropertyField.Honor_type));
			}
		}

		m_grid.Reposition();
	}

	void AddBonusItem(Common.DataTable item)
	{
		GameObject go = NGUITools.AddChild(m_grid.gameObject, m_itemCopy);
		go.SetActive(true);
		Database.BattlePropInfo playInfo = Database.BattlePropInfo.Get(item.Get<int>((int)Common.DataTable.PropertyField.Honor_getPlayID));
		go.transform.FindChild("Name").GetComponent<UILabel>().text = playInfo.desc;
		SetLabel(go.transform.FindChild("BeforeValue").GetComponent<UILabel>(), item.Get<float>((int)Common.DataTable.PropertyField.Honor_value), playInfo.display, item.Get<int>((int)Common.DataTable.PropertyField.Honor_type));
	}

	/// <summary>
	/// Same model and level handling as SetModelProp, but the grid lists the bonuses summed over
	/// all levels up to honorLv, one row per property.
	/// </summary>
	void SetModelPropNew(int honorLv, Career career)
	{
		// Clearing first keeps rows from piling up on each refresh.
		RemoveAllChildren(m_grid.gameObject.transform);
		Database.Honor _currentHonor = Database.Honor.Get(honorLv);
		if ( currentLevel != honorLv )
		{
			currentLevel = honorLv;
			if (_currentHonor != null)
			{
				m_name.text = _currentHonor.name;
				SetModel(_currentHonor.model);
			}
		}
		Database.Honor _nextHonor = Database.Honor.Get(honorLv + 1);
		m_level.text = _nextHonor == null ? "MAX" : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Honor_NextLabel), currentLevel);

		// 从第2级到当前的总属性加成：
		// 1 取出当前imporvelevel， if level is 1. 没有属性加成
		// 2 根据imporvelevel ，循环取出经验表，从2到当前级别，计算总属性加成，显示
		Dictionary<int, Common.DataTable> dict = GetBonusByCareerNew(_currentHonor, career);
		foreach (KeyValuePair<int, Common.DataTable> pair in dict)
		{
			Common.DataTable item = pair.Value;
			AddBonusItem(item);
		}
		
		m_grid.Reposition();
	}

	void RefreshPanel()
	{
		if (PelnoTra.LPersistentData.props == null)
		{
			return;
		}
		// Gold and bound gold are read as Int32 and cast to ulong before they are added together.
		ulong money = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.Gold);
		ulong boundmoney = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.BindGold);
		int honor = PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.Honor);
		int honorLv = PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.PriProp_Honor);
		
		// The row for the current level supplies the costs. Example: money 1000 against 600 gold
		// plus 500 bound gives "1000/1100" in green. With no row, both labels show 0 needed in
		// green.
		Database.Honor nextHonor = Database.Honor.Get(honorLv);
		m_gold.text = string.Format("{0}/{1}", nextHonor == null ? 0 : nextHonor.money, money + boundmoney);
		m_gold.color = nextHonor == null ? Color.green : (ulong)nextHonor.money <= money + boundmoney ? Color.green : Color.red;
		m_honor.text = string.Format("{0}/{1}", nextHonor == null ? 0 : nextHonor.Consumption, honor);
		m_honor.color = nextHonor == null ? Color.green : nextHonor.Consumption <= honor ? Color.green : Color.red;

		SetModelPropNew(honorLv, (Career)PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.Career));
	}
	
	void RemoveAllChildren(Transform trans)
	{
		// Walks backwards over the children. Each is deactivated first because Destroy takes
		// effect only at the end of the frame, and this hides the row at once.
		for (int i = trans.childCount -1 ; i >= 0; i--)
		{	
			trans.GetChild(i).gameObject.SetActive(false);
			GameObject.Destroy(trans.GetChild(i).gameObject);
		}
	}

	void SetLabel(UILabel label, float value, int playId, int type)
	{
		// A nonzero type is passed to the formatter as true.
		label.text = UIData.GetAttributrInfo(playId, value, type != 0);
	}


	void OnClickImprove(GameObject go)
	{
		// Sends an empty upgrade request. The panel does not redraw here; it redraws only when
		// OnAttributeChange sees a tracked attribute change.
		Network.Messages.U2GS_HonorLevel req = new Network.Messages.U2GS_HonorLevel();
		Network.Networker.Instance.SendMessage(req);
	}

	void OnClickCost(GameObject go)
	{
		// The honor label selects one tips id and any other sender the other.
		int messageId = go == m_honor.gameObject ? 61 : 50;
		Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(messageId, go.transform.gameObject, false, null, null, true);
	}

	void SetModel(string name)
	{
		// The previous model is detached and unloaded first, so only one model sits under the
		// rotation anchor.
		if (m_model != null)
		{
			m_model.transform.parent = null;
			Transform trans = m_model.transform;
			PelroTo.GameAssetsLoader.Unload(ref trans);
		}
		string path = "Prefab/role/duang/" + name;
		// For a missing prefab, OnModelLoaded receives null and does nothing, leaving the slot
		// empty.
		if (! ResourcesUtils.ExistAsset(path, ".prefab") )
		{
			OnModelLoaded(null, m_modelPos.transform);
		}
		else
		{	
			// 加同步资源的保证
			PelroTo.ResHolder modelHolder = PelroTo.GameAssetsLoader.LoadModelFromFile(path);
			// The holder's bool conversion serves as the load check; a failed load shows no model.
			if ((bool)modelHolder) 
			{
				m_model = modelHolder.go;
				OnModelLoaded((Transform)modelHolder, m_modelPos.transform);
			}
		}
	}

	void OnModelLoaded(Transform trans, Transform position) 
	{
		string modelName = "Model";
		if (trans != null) 
		{
			var mainCamera = Singleton<Common.UIManager>.Instance.Camera3D;
			// Effects on the model are pointed at the 3D UI camera so they render with it.
			Xft.XffectComponent[] xffectTmparray = trans.GetComponentsInChildren<Xft.XffectComponent>();
			for(int i = 0; i < xffectTmparray.Length; i++)
			{
				if(xffectTmparray[i]!= null)
				{
					xffectTmparray[i].MyCamera = mainCamera;
				}
			}
			Vector3 pos = Vector3.zero;
			// 获得模型显示在UI相机坐标系的位置
			float scale = 15.0f;
			// Converts the UI anchor's position into the 3D camera's space, using scale 15, to
			// place the rotation root.
			Common.CommonHelper.UIHelps.GetGameObjectPositionFromUICameraToTagCamera(position.gameObject,Singleton<Common.UIManager>.Instance.camera, Singleton<Common.UIManager>.Instance.Camera3D, ref pos,scale);

			// 渲染模型
			float renderScale = 360;
			trans.name = modelName;
			// Parented under the rotation node so that Update and dragging spin it, then centered
			// locally and scaled by 360.
			trans.parent = m_modelRotation.transform;
			m_modelRotation.transform.position = pos;
			trans.localPosition = Vector3.zero;
			trans.localScale = new Vector3(renderScale, renderScale, renderScale);
			//修改模型荣耀界面朝向
			trans.localRotation = Quaternion.Euler(-80f, 0f, 0f);
			///修改层级
			ModifyModelLayer(trans, PelroTo.LayerUtils.UIRole);
		}
	}

	/// <summary>
	/// Rotates at once by -delta.x degrees and sets the continuing spin: a delta.x of 4 turns -4
	/// now, then -1 per frame.
	/// </summary>
	void OnDragModel(GameObject go, Vector2 delta)
	{
		m_modelRotation.transform.Rotate(0, -delta.x , 0);

		direction = (delta.x > 0) ? -1 : 1;
	}


	/// <summary>
	/// Sets the layer on the node and, depth first, on every descendant; a null transform returns
	/// at once.
	/// </summary>
	void ModifyModelLayer(Transform trans, int layer)
	{
		if (trans == null)
		{
			return;
		}
		trans.gameObject.layer = layer;
		
		for (int i = 0; i < trans.childCount; i++)
		{
			ModifyModelLayer(trans.GetChild(i), layer);
		}
	}
}
