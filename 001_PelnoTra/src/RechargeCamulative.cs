/*
 * Builds and refreshes a cumulative-recharge reward list: it shows the player's accumulated
 * charge, creates one row per RechargeAccumulation key with career-filtered reward icons and a
 * knight entry, and wires each row's claim button. Awake subscribes to two setting signals and
 * starts SetupUI, which runs SetupRewards row by row; each row calls SetupGrid per reward and then
 * SetupKnight. Both the first build and later signal-driven refreshes decide each row's state
 * through SetButtonGet, by comparing the claimed prize level (low 16 bits of a server setting)
 * with the row's id. After each yield, the coroutines look up the open RechargeActivityPanel again
 * and stop if it is gone. OnDestroy removes the two signal handlers.
 */
using UnityEngine;

public class RechargeCamulative : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Stays null when the panel/Total child or its UILabel is missing, so every write checks it
	/// first.
	/// </summary>
	private UILabel m_total;

	private bool m_isSetupUI = false;

	// Use this for initialization
	void Awake () {
		// The matching removals in OnDestroy stop these signals from calling into a destroyed
		// component.
		Game.Sig.Setting.slot_RecvSettingInfo += OnPrizeLevelChanged;
		Game.Sig.Setting.slot_RecvSettingInfoEX += OnPrizeLevelChangedEx;

		var t = transform.FindChild ("panel/Total");
		this.m_total = t == null ? null : t.GetComponent<UILabel>();
		uint total = 0;
		// If the lookup fails, total stays 0; SetupUI later rewrites this label with green color
		// markup.
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out total);
		if (this.m_total) {
			this.m_total.text = total.ToString();
		}
		t = transform.FindChild("Recharge");
		if (t) {
			UIEventListener.Get(t.gameObject).onClick = this.OnClickRecharge;
		}
		t = transform.FindChild("RankInfo");
		if (t) {
			UIEventListener.Get(t.gameObject).onClick = (go) => { VipPanel.Open(); };
		}

		// The coroutine runs on RechargeActivityPanel.panel, not on this component, and builds the
		// rows over several frames.
		RechargeActivityPanel.panel.StartCoroutine(this.SetupUI());
	}

	void OnDestroy() {
		Game.Sig.Setting.slot_RecvSettingInfo -= OnPrizeLevelChanged;
		Game.Sig.Setting.slot_RecvSettingInfoEX -= OnPrizeLevelChangedEx;
	}

	System.Collections.IEnumerator SetupUI() {
		var panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
		if (panel == null) {
			yield break;
		}
		
		uint total = 0;
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out total);
		if (this.m_total) {
			this.m_total.text = "[00ff00]" + total + "[-]";
		}
		uint prize1 = 0;
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out prize1);
		// Only the low 16 bits count as the claimed level; for example, prize1 = 0x00030005 gives
		// level 5.
		int level = (int)prize1 & (int)unchecked((ushort)(~(ushort)0));
		
		var gridTrans = transform.FindChild("Rewards/List/Grid");
		var grid = gridTrans == null ? null : gridTrans.GetComponent<UIGrid>();
		// The grid's first child is the template that NGUITools.AddChild clones when there are
		// more keys than existing rows.
		var prefabTrans = gridTrans == null ? null : gridTrans.GetChild(0);
		var prefab = prefabTrans == null ? null : prefabTrans.gameObject;
		if (grid) {
			var uigrid = gridTrans.GetComponent<UIGrid>();
			var scroll = gridTrans.parent.GetComponent<UIScrollView>();
			// Rows are matched to keys by index, so existing children are reused in order and only
			// the shortfall is cloned.
			var ids = Database.RechargeAccumulation.GetKeys();
			for (int i = 0; i < ids.Count; ++i) {
				GameObject go = null;
				if (i < gridTrans.childCount) {
					go = gridTrans.GetChild(i).gameObject;
				} else {
					go = NGUITools.AddChild(gridTrans.gameObject, prefab);
				}

				// Yielding on the nested coroutine finishes one row before the next starts, and
				// the grid is repositioned after each row.
				yield return RechargeActivityPanel.panel.StartCoroutine(SetupRewards(go
				                                                        	, Database.RechargeAccumulation.Get(ids[i])
				                                                        	, Database.KnightedLevel.Get(ids[i])
				                                                        	, level, total));
				
				// The panel can close while a row is waiting, so it is looked up again and the
				// build stops if it is gone.
				panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
				if (panel == null) {
					yield break;
				}
				if (uigrid) {
					uigrid.repositionNow = true;
				}
				if (scroll) {
					scroll.ResetPosition();
				}
			}
			// Waits until this object is active so the final reposition and scroll reset happen
			// while the list is visible.
			while (!gameObject.activeSelf) {
				yield return new UnityEngine.WaitForEndOfFrame();
			}
			panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
			if (panel == null) {
				yield break;
			}
			if (uigrid) {
				uigrid.repositionNow = true;
			}
			if (scroll) {
				scroll.ResetPosition();
			}
		}
	}
	
	System.Collections.IEnumerator SetupRewards(GameObject go, Database.RechargeAccumulation config, Database.KnightedLevel knight, int level, uint total) {
		var panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
		if (panel == null) {
			yield break;
		}
		bool isGeted = false;
		
		if (go != null && config != null) {
			var trans = go.transform.FindChild("Text");
			var lb = trans == null ? null : trans.GetComponent<UILabel>();
			if (lb) {
				var msg = Locale.TextManager.GetText_S(Locale.TextDef.NormalRecharge_Activity_RechargeTips);
				// The row's diamond threshold is inserted in yellow markup into the localized tips
				// template.
				msg = string.Format(msg, "[ffff00]" + config.diamond + "[-]");
				lb.text = msg;
			}
			trans = go.transform.FindChild("Get");
			var ls = trans == null ? null : UIEventListener.Get(trans.gameObject);
			if (ls) {
				// The row id stored here is read back by OnClickGet and SetButtonGet; isGeted
				// becomes true when the claimed level is at least this id.
				ls.parameter = config.id;
				ls.onClick = OnClickGet;
				isGeted = SetButtonGet(trans, level, total, false);
			}
			// Polls every second until a scene exists, then every two seconds until the local
			// player exists, because the career filter below needs the player.
			PelnoTra.Scene sc = WorldState.activeScene;
			while (sc == null) {
				yield return new UnityEngine.WaitForSeconds(1f);
				sc = WorldState.activeScene;
			}
			PelnoTra.LocalPlayer lp = sc.GetLocalPlayer();
			while (lp == null) {
				yield return new UnityEngine.WaitForSeconds(2f);
				lp = sc.GetLocalPlayer();
			}
			int carrer = (int)lp.GetProp_Career();
			trans = go.transform.FindChild("List/Grid");
			var reward = config.reward;
			int idx = 0;
			if (trans) {
				for (int i =0; reward != null && i < reward.Length; ++i) {
					// A reward with carrer 0 is shown to every career; any other value is shown
					// only to that career.
					if (reward[i].carrer != 0 && reward[i].carrer != carrer) {
						continue;
					}
					// idx advances only for placed rewards, so filtered-out rewards leave no gaps;
					// the highlight effect is requested only on rows not yet claimed.
					if (SetupGrid(trans, idx, reward[i].id, reward[i].param, !isGeted ? reward[i].effect : false)) {
						idx++;
					}
					yield return new UnityEngine.WaitForEndOfFrame();
					panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel> ();
					if (panel == null) {
						yield break;
					}
					var uigrid = trans.GetComponent<UIGrid>();
					var scroll = trans.parent.GetComponent<UIScrollView>();

					if (uigrid) {
						uigrid.repositionNow = true;
					}
					if (scroll) {
						scroll.ResetPosition();
					}
				}
				// Hides leftover GoodGrid slots from earlier contents; children without a
				// GoodGrid, such as the knight entry, are left alone.
				for (int j = idx; j < trans.childCount; ++j) {
					var extra = trans.GetChild(j);
					if (extra.GetComponent<GoodGrid>() != null) {
						extra.gameObject.SetActive(false);
					}
				}
				// The knight entry is handled after the rewards, inside the same grid.
				SetupKnight(trans, knight, isGeted);
			}
		}

	}

	/// <summary>
	/// Reuses the "knight" child when present, otherwise creates it with an "icon" child;
	/// AddMissingComponent keeps repeat calls from stacking duplicate components.
	/// </summary>
	void SetupKnight(UnityEngine.Transform trans, Database.KnightedLevel knight, bool isGeted) {
		if (trans != null && knight != null) {
			GameObject knightCtrl = null;
			var knightTrans = trans.FindChild("knight");
			GameObject icon;
			if (knightTrans == null) {
				knightCtrl = NGUITools.AddChild(trans.gameObject);
				knightCtrl.name = "knight";
				icon = NGUITools.AddChild(knightCtrl);
				icon.name = "icon";
			} else {
				knightCtrl = knightTrans.gameObject;
			}
			var bck = NGUITools.AddMissingComponent<UISprite>(knightCtrl);
			UIResourPath.SetAllSprite(ResourceType.Public, bck, "Grid");
			bck.type = UISprite.Type.Sliced;
			bck.depth = 1;
			bck.width = 84;
			bck.height = 84;
			var boxCollider = NGUITools.AddMissingComponent<BoxCollider>(knightCtrl);
			// The collider matches the 84x84 background so the whole cell receives clicks.
			boxCollider.size = new Vector3(bck.width, bck.height);
			var ls = NGUITools.AddMissingComponent<UIEventListener>(knightCtrl);
			ls.parameter = knight.id;
			ls.onClick = OnClickKnight;
			NGUITools.AddMissingComponent<UIButtonColor>(knightCtrl);
			var iconCtrl = knightCtrl.transform.FindChild("icon").gameObject;
			var sprite = NGUITools.AddMissingComponent<UISprite>(iconCtrl);
			// The icon takes the native size of the sprite data when it is found; otherwise it
			// keeps its current size.
			var sd = UIResourPath.SetAllSprite(ResourceType.Item, sprite, "item_" + knight.icon.ToString());
			if (sd != null) {
				sprite.width = sd.width;
				sprite.height = sd.height;
			}
			sprite.depth = 2;
			var effectTrans = knightCtrl.transform.FindChild("effect");
			// The effect is instantiated at most once, and only for unclaimed rows whose knight
			// has is_effect set.
			if (!isGeted && effectTrans == null && knight.is_effect != 0) {
				var effectGO = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Skin/ItemEffect");
				if (effectGO != null) {
					GameObject effect = UnityEngine.Object.Instantiate(effectGO) as GameObject;
					effect.name = "effect";
					effect.transform.parent = knightCtrl.transform;
					effect.transform.localPosition = UnityEngine.Vector3.zero;
					effect.transform.localScale = UnityEngine.Vector3.one;
					effect.transform.localRotation = UnityEngine.Quaternion.identity;
					effectTrans = effect.transform;
					foreach (var uiTex in effect.transform.GetComponentsInChildren<UITexture>(true)) {
						// Depth 5 draws the effect above the icon (2) and the background (1).
						uiTex.depth = 5;
					}
				}
			}
			// An existing effect's visibility follows is_effect; OnPrizeLevelChanged hides it once
			// the row is claimed.
			if (effectTrans) {
				effectTrans.gameObject.SetActive(knight.is_effect != 0);
			}
		}
	}

	/// <summary>
	/// Ids below 30000 are looked up as items and the rest as equipment, so 29999 is an Item and
	/// 30000 is Equipment. Returns false only when parent is null.
	/// </summary>
	bool SetupGrid(UnityEngine.Transform parent, int idx, int id, int param, bool effect) {
		if (parent == null) {
			return false;
		} else {
			Database.Item item = null;
			Database.Equipment equip = null;
			bool isItem = id < 30000;
			if (isItem) {
				item = Database.Item.Get(id);
			} else {
				equip = Database.Equipment.Get(id);
			}
			
			GoodGrid grid = null;
			// A child is reused only when it carries a GoodGrid.
			if (parent.childCount > idx) {
				// A child is reused only when it carries a GoodGrid.
				grid = parent.GetChild (idx).GetComponent<GoodGrid>();
			}
			if (grid != null) {
				grid.gameObject.SetActive(true);
				if (isItem) {
					grid.Set(item, param);
				} else {
					grid.Set(equip, param);
				}
				grid.gameObject.name = id.ToString();
			} else {
				if (isItem) {
					grid = GoodGrid.Create(item, param);
				} else {
					grid = GoodGrid.Create(equip, param);
				}
				grid.gameObject.name = id.ToString();
				var t = grid.transform;
				t.parent = parent.transform;
				t.localPosition = UnityEngine.Vector3.zero;
				t.localRotation = UnityEngine.Quaternion.identity;
				t.localScale = UnityEngine.Vector3.one;
				grid.gameObject.layer = parent.gameObject.layer;
				// Moving the new grid to index idx puts it in the slot that later reuse by index
				// expects.
				t.SetSiblingIndex(idx);
			}
			grid.OnClick = this.OnClickItem;
			// The effect path is passed only when effect is true.
			grid.SetEffect(effect ? "UI/Skin/ItemEffect" : string.Empty);
			return true;
		}
	}
	/// <summary>
	/// Raises the click get event.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnClickGet(GameObject go) {
		var ls = go.GetComponent<UIEventListener>();
		if (ls) {
			// Sends a type-2 claim for this grade, then one U2GS_GetVipReward for each level above
			// the current claimed level up to the id; for example, level 2 and id 5 send levels 3,
			// 4 and 5. When id is not above the level, the loop sends nothing extra.
			int id = (int)ls.parameter;
			Network.Messages.U2GS_RechargeGettingEvent req = new Network.Messages.U2GS_RechargeGettingEvent();
			req.m_type = 2;
			req.m_grade = (uint)id;
			Network.Networker.Instance.SendMessage(req);

			uint knight = 0;
			Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out knight);
			var lv = (int)knight & (int)unchecked((ushort)(~(ushort)0));
			for (int i = lv + 1; i <= id; ++i) {
				var msg = new Network.Messages.U2GS_GetVipReward();
				msg.m_vipLevel = (short)i;
				Network.Networker.Instance.SendMessage(msg);
			}
		}
	}
	/// <summary>
	/// Raises the uneteable get event.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnClickUnGeteable(GameObject go) {
		// Shows a low-priority message with a confirm button that opens RechargePanel and a cancel
		// button with no delegate.
		ButtonInformation btnInfo = new ButtonInformation();
		btnInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
		ButtonInformation btnInfo2 = new ButtonInformation();
		btnInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
		btnInfo2.buttonDelegate = (o) => {
			RechargePanel.Open();
		};
		string str = Locale.TextManager.GetText_S(Locale.TextDef.Recharge_NotEnoughTips);
		Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnInfo2, btnInfo, 0, MsgPriority.Low, true);
	}
	void OnClickRecharge(GameObject go) {
		RechargePanel.Open();
	}
	void OnPrizeLevelChangedEx(GameSettingData.GameSettingType type) {
		// Other setting types are ignored, so only changes to the accumulated charge or the
		// claimed level trigger a refresh.
		if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel ||
		    type == GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge) {
			this.OnPrizeLevelChanged();
			RechargeActivityPanel.RefreshGetAll();
		}
	}

	/// <summary>
	/// Recomputes the total and the claimed level and updates every existing row; rows that count
	/// as claimed lose their GoodGrid effects and their knight effect.
	/// </summary>
	void OnPrizeLevelChanged() {
		uint total = 0;
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out total);
		if (this.m_total) {
			this.m_total.text = "[00ff00]" + total + "[-]";
		}
		uint prize1 = 0;
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out prize1);
		var level = (int)prize1 & (int)unchecked((ushort)(~(ushort)0));
		var gridTrans = transform.FindChild("Rewards/List/Grid");
		if (gridTrans) {
			for (int i = 0; i < gridTrans.childCount; ++i) {
				var grid = gridTrans.GetChild(i);
				var tempTrans = grid.FindChild("Get");
				bool isget = SetButtonGet(tempTrans, level, total, false);
				if (isget) {
					foreach (var effectGrid in grid.GetComponentsInChildren<GoodGrid>()) {
						effectGrid.DisableEffect();
					}
					var knightEffectTrans = grid.FindChild("List/Grid/knight/effect");
					if (knightEffectTrans) {
						knightEffectTrans.gameObject.SetActive(false);
					}
				}
			}
		}
		
	}

	/// <summary>
	/// With isInit true (the default), both Get and Geted are hidden. A row without a listener gets
	/// id 0 and therefore counts as claimed.
	/// </summary>
	bool SetButtonGet(UnityEngine.Transform trans, int level = 0, uint total = 0, bool isInit = true) {
		bool isget = false;
		if (trans) {
			var ls = trans.GetComponent<UIEventListener>();
			int id = ls == null ? 0 : (int)ls.parameter;
			isget = level >= id;
			trans.gameObject.SetActive(!isget && !isInit);
			// Geted is a sibling of Get under the same row and is shown exactly when the row is
			// claimed and not in init mode.
			var getedTrans = trans.parent.FindChild("Geted");
			if (getedTrans) {
				getedTrans.gameObject.SetActive(isget && !isInit);
			}
			if (!isget && !isInit) {
				var cfg = Database.RechargeAccumulation.Get(id);
				// For example, with level 2, id 3 and diamond 500: a total of 600 shows Draw_Text
				// and wires OnClickGet, while a total of 400 shows Recharge_Text and wires
				// OnClickUnGeteable.
				bool isgeteable = cfg != null && id > level && cfg.diamond <= (long)total;
				if (isgeteable) {
					ls.onClick = OnClickGet;
				} else {
					ls.onClick = OnClickUnGeteable;
				}
				var lb = trans.FindChild("Text").GetComponent<UILabel>();
				if (lb) {
					lb.text = Locale.TextManager.GetText_S(isgeteable ? Locale.TextDef.Draw_Text : Locale.TextDef.Recharge_Text);
				}
			}
		}
		return isget;
	}

	void OnClickItem(GameObject go) {
		if (go != null) {
			var g = go.transform.GetComponent<GoodGrid>();
			// An item with useType 14 opens the pet preview and other items open tips; equipment
			// tips also get the grid's param, and goods info is shown by uid.
			switch (g.type) {
			case GoodGrid.TDataType.EDType_Item:
				if (g.item != null){
					if (g.item.useType == 14){
						RechargeShowPetPanel.Open(g.item);
					}else{
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(g.item.id, go, false, null, null, true);}
				}
				break;
			case GoodGrid.TDataType.EDType_Equipment:
				if (g.equip != null){
					Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(g.equip.id, g.param, false, go);}
				break;
			case GoodGrid.TDataType.EDType_GoodBaseInfo:
				var gb = g.good;
				var gbi = gb as Goods.ItemInfo;
				var gbf = gb as Goods.EquipInfo;
				if (gbi != null) {
					Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gbi.m_uid, go, null, null, true);
				} else if (gbf != null) {
					Singleton<UICommon.BaseTips>.Instance.TipsPanelShow (gbf.m_uid, go, null, null, true);
				}
				break;
			}
		}
	}

	void OnClickKnight(GameObject go) {
		var ls = go.GetComponent<UIEventListener>();
		if (ls) {
			// The id is the knight id that SetupKnight stored on the listener.
			int id = (int)ls.parameter;
			KnightRewardPanel.Open(id);
		}
	}
}
