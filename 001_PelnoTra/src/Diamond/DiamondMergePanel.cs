/*
 * Panel that combines four gems of one kind into their next-level gem, alongside a grid that
 * mirrors the gem bag. Turning the merge tab on, or changing either bind toggle, regroups the gem
 * bag by item id. It keeps mergeable groups of at least four and rebuilds one row per group, then
 * selects the first row. Merge confirmation sends U2GS_GemEmbedMake; the server's merge result and
 * goods updates, which it listens to only while enabled, rebuild the rows and grid. Selection is
 * shared between handlers through m_curSelectedMerge, m_curSelected and m_isMergeAll.
 */
using Common;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UICommon;
using UnityEngine;

namespace Diamond
{
	public class DiamondMergePanel : MonoBehaviour
	{
		/// <summary>
		/// One mergeable group. Count sums every stack of the item. IsBind comes from the first
		/// stack. IsExistNoBind is set when a later stack's bind state is different from the first
		/// stack's.
		/// </summary>
		public class MergeInfo
		{
			public uint ID;

			public uint Count;

			public uint TargetID;

			public int TargetLevel;
			
			public bool IsBind;

			public bool IsExistNoBind;
		}

		/// <summary>
		/// Rows are named "0", "1" and so on. Row "0" is m_nodeMerge itself, reused as the template
		/// and never destroyed.
		/// </summary>
		private Transform m_listMerge;

		private Transform m_nodeMerge;

		private List<DiamondMergePanel.MergeInfo> m_mergeAry = new List<DiamondMergePanel.MergeInfo>();

		/// <summary>
		/// Cost of a single merge, taken from DiMixcost for the selected target level.
		/// </summary>
		private int m_cost;

		private Transform m_noTip;

		private UIToggle m_diamond;

		private UIToggle m_diamondBind;

		/// <summary>
		/// A second click on this row opens tips instead of selecting it again.
		/// </summary>
		private GameObject m_curSelectedMerge;

		/// <summary>
		/// Set by OnMerge and read later by ConfirmMerge, because the dialog callback takes no
		/// arguments.
		/// </summary>
		private bool m_isMergeAll;

		/// <summary>
		/// Selected node in the bag grid. Clicking it again opens its tips.
		/// </summary>
		private GameObject m_curSelected;

		private Transform m_list;

		private UnityEngine.Object m_item;

		private RollMessage rollMsg;

		/// <summary>
		/// Both merge buttons share OnMerge, which tells them apart by GameObject name.
		/// </summary>
		private void Awake()
		{
			base.transform.parent.Find("Option/merge").GetComponent<UIToggle>().onChange.Add(new EventDelegate(new EventDelegate.Callback(this.OnChangeToggle)));
			UIEventListener.Get(base.transform.Find("Merge/ButtonMergeOne").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnMerge);
			UIEventListener.Get(base.transform.Find("Merge/ButtonMergeAll").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnMerge);
			this.m_listMerge = base.transform.Find("Merge/List");
			this.m_nodeMerge = base.transform.Find("Merge/List/0");
			this.m_noTip = base.transform.Find("Merge/NoMergeTip");
			this.m_diamond = base.transform.Find("Merge/1").GetComponent<UIToggle>();
			this.m_diamondBind = base.transform.Find("Merge/0").GetComponent<UIToggle>();
			this.m_diamondBind.onChange.Add(new EventDelegate(new EventDelegate.Callback(this.OnChoice)));
			this.m_diamond.onChange.Add(new EventDelegate(new EventDelegate.Callback(this.OnChoice)));
			this.m_diamondBind.value = true;
			UIEventListener.Get(base.transform.Find("Backpack/ButtonTwo/Detail").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnDetail);
			UIEventListener.Get(base.transform.Find("Backpack/ButtonTwo/Sort").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSort);
			this.rollMsg = base.transform.FindChild("Backpack/ShowInfo").GetComponent<RollMessage>();
			this.m_list = base.transform.Find("Backpack/List");
			this.m_item = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode", null);
		}

		/// <summary>
		/// Keeps merge row 0 as the template and destroys every bag node.
		/// </summary>
		private void OnDestroy()
		{
			this.m_mergeAry.Clear();
			for (int i = this.m_listMerge.childCount - 1; i > 0; i--)
			{
				UnityEngine.Object.Destroy(this.m_listMerge.GetChild(i).gameObject);
			}
			for (int i = this.m_list.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(this.m_list.GetChild(i).gameObject);
			}
		}

		private void OnEnable()
		{
			// These subscriptions are added here and removed in OnDisable, so a hidden panel
			// ignores updates.
			Sig.diamond.slot_MergeResult += new Game.SigDef.MergeResult(this.OnMergeResult);
			Sig.goods.slot_GoodsUpdateAll += new Game.SigDef.GoodsUpdateAll(this.UpdateListAll);
			Sig.goods.slot_GoodsUpdateOne += new Game.SigDef.GoodsUpdateOne(this.UpdateListOne);
		}

		private void OnDisable()
		{
			Sig.diamond.slot_MergeResult -= new Game.SigDef.MergeResult(this.OnMergeResult);
			Sig.goods.slot_GoodsUpdateAll -= new Game.SigDef.GoodsUpdateAll(this.UpdateListAll);
			Sig.goods.slot_GoodsUpdateOne -= new Game.SigDef.GoodsUpdateOne(this.UpdateListOne);
		}

		private void OnChangeToggle()
		{
			// Only reacts when the tab turns on. It clears the selection first, so selecting row 0
			// counts as a new selection and not as a repeat click.
			if (UIToggle.current.value)
			{
				this.CalcMergeInfo();
				this.CreatMergeList();
				this.m_curSelectedMerge = null;
				this.OnSelectedMerge((this.m_mergeAry.Count <= 0) ? null : this.m_listMerge.GetChild(0).gameObject);
				// 7 is the bag type this panel accepts in UpdateListAll, UpdateListOne and OnSort.
				this.UpdateListAll(7);
			}
		}

		private void CalcMergeInfo()
		{
			this.m_mergeAry.Clear();
			Goods.BackpackInfo backpackInfoByType = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Gem_Bag);
			// Scans only opened bag slots and skips empty ones.
			for (byte slotIndex = 0; slotIndex < backpackInfoByType.m_openedCount; slotIndex++)
			{
				Goods.GoodsInfoBase goodsInfoBase = null;
				backpackInfoByType.m_goodsOfIndex.TryGetValue(slotIndex, out goodsInfoBase);
				if (goodsInfoBase != null)
				{
					Goods.ItemInfo itemInfo = goodsInfoBase as Goods.ItemInfo;
					// When m_diamond is on, bound stacks are left out of the groups.
					if (!this.m_diamond.value || !itemInfo.isBind)
					{
						Database.Item item = Database.Item.Get((int)goodsInfoBase.m_id);
						if (item != null)
						{
							// A positive useParam2 marks a gem as mergeable and gives the target
							// item id.
							if (item.useParam2 > 0f)
							{
								int i;
								for (i = 0; i < this.m_mergeAry.Count; i++)
								{
									DiamondMergePanel.MergeInfo mergeInfo = this.m_mergeAry[i];
									if (mergeInfo.ID == itemInfo.m_id)
									{
										if (mergeInfo.IsBind != itemInfo.isBind)
										{
											mergeInfo.IsExistNoBind = true;
										}
										mergeInfo.Count += itemInfo.m_count;
										break;
									}
								}
								if (i >= this.m_mergeAry.Count)
								{
									DiamondMergePanel.MergeInfo newMergeInfo = new DiamondMergePanel.MergeInfo();
									newMergeInfo.ID = itemInfo.m_id;
									newMergeInfo.Count = itemInfo.m_count;
									newMergeInfo.TargetID = (uint)item.useParam2;
									// The target level is the source gem's useParam3 plus 1.
									// UpdateCost uses it to look up DiMixcost.
									newMergeInfo.TargetLevel = item.useParam3 + 1;
									newMergeInfo.IsBind = itemInfo.isBind;
									this.m_mergeAry.Add(newMergeInfo);
								}
							}
						}
					}
				}
			}
			// Drops groups that cannot make even one merge. The loop runs backwards so RemoveAt
			// does not skip entries. For example, 3 gems are removed and 9 gems are kept.
			for (int j = this.m_mergeAry.Count - 1; j >= 0; j--)
			{
				if (this.m_mergeAry[j].Count < 4u)
				{
					this.m_mergeAry.RemoveAt(j);
				}
			}
		}

		private void CreatMergeList()
		{
			this.m_noTip.gameObject.SetActive(this.m_mergeAry.Count == 0);
			this.m_nodeMerge.gameObject.SetActive(this.m_mergeAry.Count > 0);
			for (int i = 0; i < this.m_mergeAry.Count; i++)
			{
				DiamondMergePanel.MergeInfo mergeInfo = this.m_mergeAry[i];
				// Reuses rows by name and creates clones only for new positions.
				Transform row = this.m_listMerge.Find(i.ToString());
				if (row == null)
				{
					GameObject rowObject = UnityEngine.Object.Instantiate(this.m_nodeMerge.gameObject) as GameObject;
					row = rowObject.transform;
					row.name = i.ToString();
					row.parent = this.m_listMerge;
					row.localScale = Vector3.one;
				}
				// Rows sit 61 units apart from y = 137, so row 2 is at y = 15.
				row.localPosition = new Vector3(0f, (float)(137 - 61 * i), 0f);
				UICustomDataHolder.Get(row.gameObject).data = mergeInfo;
				UIEventListener.Get(row.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSelectedMerge);
				UISprite icon = row.Find("Icon").GetComponent<UISprite>();
				UILabel nameLabel = row.Find("Name").GetComponent<UILabel>();
				UILabel numberLabel = row.Find("Number").GetComponent<UILabel>();
				row.Find("Selected").gameObject.SetActive(false);
				Database.Item item = Database.Item.Get((int)mergeInfo.TargetID);
				if (item != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
					nameLabel.text = item.name;
				}
				// Shows how many merges are possible, e.g. 9 gems gives 2. Merge all reads this
				// label back in OnMerge.
				numberLabel.text = (mergeInfo.Count / 4u).ToString();
			}
			// Destroys surplus rows but always keeps row 0, which is hidden when the list is
			// empty.
			for (int i = this.m_listMerge.childCount - 1; i >= Math.Max(this.m_mergeAry.Count, 1); i--)
			{
				UnityEngine.Object.Destroy(this.m_listMerge.GetChild(i).gameObject);
			}
			if (this.m_mergeAry.Count < 5)
			{
				UIScrollView scrollView = this.m_listMerge.GetComponent<UIScrollView>();
				scrollView.ResetPosition();
			}
		}

		private void OnMergeResult(ulong uid)
		{
			// If the number of groups is unchanged, the same row position is selected again, even
			// if it now holds a different group. Otherwise row 0 is selected.
			int count = this.m_mergeAry.Count;
			this.CalcMergeInfo();
			this.CreatMergeList();
			GameObject select = null;
			if (count == this.m_mergeAry.Count)
			{
				select = this.m_curSelectedMerge;
			}
			else
			{
				select = ((this.m_mergeAry.Count <= 0) ? null : this.m_listMerge.GetChild(0).gameObject);
			}
			this.m_curSelectedMerge = null;
			this.OnSelectedMerge(select);
			EventSound.play(EventSound.TEvent.DiamondMerge, false);
		}

		/// <summary>
		/// Clicking the selected row shows tips for the target item. Any other click moves the
		/// highlight and recalculates the cost. Passing null clears the selection and sets the cost
		/// to 0.
		/// </summary>
		private void OnSelectedMerge(GameObject go)
		{
			if (this.m_curSelectedMerge != null && go == this.m_curSelectedMerge)
			{
				DiamondMergePanel.MergeInfo mergeInfo = UICustomDataHolder.Get(this.m_curSelectedMerge).data as DiamondMergePanel.MergeInfo;
				Singleton<BaseTips>.Instance.TipsPanelShow((int)mergeInfo.TargetID, go.transform.Find("Icon").gameObject, false, null, null, true);
			}
			else
			{
				if (this.m_curSelectedMerge != null)
				{
					this.m_curSelectedMerge.transform.Find("Selected").gameObject.SetActive(false);
				}
				this.m_curSelectedMerge = go;
				if (this.m_curSelectedMerge != null)
				{
					this.m_curSelectedMerge.transform.Find("Selected").gameObject.SetActive(true);
				}
				this.UpdateCost();
			}
		}

		private void UpdateCost()
		{
			// Cost stays 0 when nothing is selected or no DiMixcost row exists.
			this.m_cost = 0;
			if (this.m_curSelectedMerge != null)
			{
				DiamondMergePanel.MergeInfo mergeInfo = UICustomDataHolder.Get(this.m_curSelectedMerge).data as DiamondMergePanel.MergeInfo;
				DiMixcost diMixcost = DiMixcost.Get(mergeInfo.TargetLevel);
				if (diMixcost != null)
				{
					this.m_cost = diMixcost.di_mixcost;
				}
			}
		}

		private void OnMerge(GameObject go)
		{
			if (this.m_curSelectedMerge == null)
			{
				return;
			}
			DiamondMergePanel.MergeInfo mergeInfo = UICustomDataHolder.Get(this.m_curSelectedMerge).data as DiamondMergePanel.MergeInfo;
			if (mergeInfo == null)
			{
				return;
			}
			Database.Item item = Database.Item.Get((int)mergeInfo.ID);
			if (item == null)
			{
				return;
			}
			this.m_isMergeAll = (go.name == "ButtonMergeAll");
			if (this.m_curSelectedMerge == null)
			{
				return;
			}
			ButtonInformation confirmButton = new ButtonInformation();
			confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
			confirmButton.buttonFunc = new EventDelegate.Callback(this.ConfirmMerge);
			ButtonInformation cancelButton = new ButtonInformation();
			cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
			cancelButton.buttonFunc = null;
			// Merge all uses the number from the row's label, e.g. "2". A single merge uses 1.
			int mergeCount = (!this.m_isMergeAll) ? 1 : int.Parse(this.m_curSelectedMerge.transform.Find("Number").GetComponent<UILabel>().text);
			string arg = string.Empty;
			// Chooses the dialog text by bind state: unbound-only mode, all bound, or mixed.
			if (this.m_diamond.value)
			{
				arg = TextManager.GetText_S(TextDef.diamond_mergeTip2);
			}
			else if (mergeInfo.IsBind && !mergeInfo.IsExistNoBind)
			{
				arg = TextManager.GetText_S(TextDef.diamond_mergeTip);
			}
			else
			{
				arg = TextManager.GetText_S(TextDef.diamond_mergeTip1);
			}
			// The arguments are the merge count, the target name, the total cost, the gems used
			// and the source name. For example, 2 merges at a cost of 100 show 200 and 8.
			string strMsg = string.Format(arg, new object[]
			{
				mergeCount,
				this.m_curSelectedMerge.transform.Find("Name").GetComponent<UILabel>().text,
				mergeCount * this.m_cost,
				mergeCount * 4,
				item.name
			});
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strMsg, confirmButton, cancelButton, 0, MsgPriority.Low, true);
		}

		/// <summary>
		/// Reads the selection again when the dialog is confirmed. For merge all it sends Count / 4
		/// from the group, not the label text. The flag is 1 when only unbound gems are used.
		/// </summary>
		private void ConfirmMerge()
		{
			if (this.m_curSelectedMerge == null)
			{
				return;
			}
			DiamondMergePanel.MergeInfo mergeInfo = UICustomDataHolder.Get(this.m_curSelectedMerge).data as DiamondMergePanel.MergeInfo;
			if (mergeInfo == null)
			{
				return;
			}
			U2GS_GemEmbedMake msg = new U2GS_GemEmbedMake();
			msg.m_id = mergeInfo.ID;
			msg.m_count = ((!this.m_isMergeAll) ? 1u : (mergeInfo.Count / 4u));
			msg.m_flag = ((!this.m_diamond.value) ? (byte)0 : (byte)1);
			Networker.Instance.SendMessage(msg);
		}

		/// <summary>
		/// Runs on a change to either bind toggle and rebuilds the list from the start.
		/// </summary>
		private void OnChoice()
		{
			this.CalcMergeInfo();
			this.CreatMergeList();
			this.m_curSelectedMerge = null;
			this.OnSelectedMerge((this.m_mergeAry.Count <= 0) ? null : this.m_listMerge.GetChild(0).gameObject);
		}

		private void UpdateListAll(byte bagType)
		{
			// Ignores updates for other bags.
			if (bagType != 7)
			{
				return;
			}
			Goods.BackpackInfo backpackInfoByType = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Gem_Bag);
			if (backpackInfoByType == null)
			{
				return;
			}
			// Updates every opened slot, including empty ones, so leftover nodes are cleared.
			for (byte slotIndex = 0; slotIndex < backpackInfoByType.m_openedCount; slotIndex++)
			{
				Goods.GoodsInfoBase info = null;
				backpackInfoByType.m_goodsOfIndex.TryGetValue(slotIndex, out info);
				this.UpdateGoodsByIndex(slotIndex, info);
			}
			// Clears and then restores the selection, so the highlight and RollMessage refresh
			// instead of opening tips.
			GameObject selected = this.m_curSelected;
			this.m_curSelected = null;
			this.OnSelected(selected);
		}

		/// <summary>
		/// Same as UpdateListAll, but for a single bag slot.
		/// </summary>
		private void UpdateListOne(byte bagType, byte index)
		{
			if (bagType != 7)
			{
				return;
			}
			Goods.BackpackInfo backpackInfoByType = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Gem_Bag);
			if (backpackInfoByType == null)
			{
				return;
			}
			Goods.GoodsInfoBase info = null;
			backpackInfoByType.m_goodsOfIndex.TryGetValue(index, out info);
			this.UpdateGoodsByIndex(index, info);
			GameObject selected = this.m_curSelected;
			this.m_curSelected = null;
			this.OnSelected(selected);
		}

		/// <summary>
		/// Nodes are created on first use in a grid of 5 columns with 90-unit spacing. For example,
		/// index 7 is column 2, row 1, at (0, 45).
		/// </summary>
		private void UpdateGoodsByIndex(byte index, Goods.GoodsInfoBase info)
		{
			Transform node = this.m_list.Find(index.ToString());
			if (node == null)
			{
				GameObject nodeObject = UnityEngine.Object.Instantiate(this.m_item) as GameObject;
				node = nodeObject.transform;
				node.name = index.ToString();
				node.parent = this.m_list;
				node.localPosition = new Vector3((float)(-180 + 90 * (index % 5)), (float)(135 - 90 * (index / 5)), 0f);
				node.localRotation = Quaternion.identity;
				node.localScale = Vector3.one;
			}
			// The goods data is stored on the node before its GoodsNodeInfo is refreshed.
			UICustomDataHolder.Get(node.gameObject).data = info;
			GoodsNodeInfo goodsNodeInfo = node.GetComponent<GoodsNodeInfo>();
			if (goodsNodeInfo != null)
			{
				goodsNodeInfo.UpdateData(null, null);
			}
			UIEventListener.Get(node.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSelected);
		}

		/// <summary>
		/// Clicking the selected node opens its tips. Any other click moves the highlight and shows
		/// the goods info, or null, in RollMessage.
		/// </summary>
		private void OnSelected(GameObject go)
		{
			if (this.m_curSelected != null && this.m_curSelected == go)
			{
				this.m_curSelected.GetComponent<GoodsNodeInfo>().OnTips(this.m_curSelected);
			}
			else
			{
				Goods.GoodsInfoBase goodsInfoBase = null;
				if (this.m_curSelected != null)
				{
					this.m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
				}
				this.m_curSelected = go;
				if (this.m_curSelected != null)
				{
					this.m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
					goodsInfoBase = (UICustomDataHolder.Get(this.m_curSelected).data as Goods.GoodsInfoBase);
				}
				this.rollMsg.SetShowInfo(goodsInfoBase);
			}
		}

		private void OnDetail(GameObject go)
		{
			if (this.m_curSelected == null)
			{
				return;
			}
			// Acts only when the selected node holds an ItemInfo.
			Goods.ItemInfo itemInfo = UICustomDataHolder.Get(this.m_curSelected).data as Goods.ItemInfo;
			if (itemInfo != null)
			{
				GoodsNodeInfo goodsNodeInfo = this.m_curSelected.GetComponent<GoodsNodeInfo>();
				if (goodsNodeInfo != null)
				{
					goodsNodeInfo.OnTips(this.m_curSelected.gameObject);
				}
			}
		}

		private void OnSort(GameObject go)
		{
			// The sort request is throttled by the OPBackpackSort cooldown for 2 seconds.
			if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OPBackpackSort, true, 2f))
			{
				return;
			}
			U2GS_SortItem msg = new U2GS_SortItem();
			// Type 7 matches the gem bag type that the list updates filter on.
			msg.m_type = 7;
			Networker.Instance.SendMessage(msg);
		}
	}
}
