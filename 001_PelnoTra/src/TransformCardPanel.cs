/*
 * Shows one transform card's name, descriptions, icon, progress toward its next level, attribute
 * rows comparing current and next-level values, and how many of the required item the bag holds.
 * SetCardInfo is the entry point: it looks up the next-level record with
 * TransformCard.GetByIdAndLevel, reads the bag count, and refreshes the count, bar and (for a
 * different card) text and attributes. The left and right buttons pick a neighbouring card from
 * TransformManager.wakeInfos and call SetCardInfo again, and the improve button sends a network
 * message for the shown card. Awake resolves every child widget, so it must run before
 * SetCardInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Database;
using Goods;
using Network;
using Network.Messages;

public class TransformCardPanel : UIScene
{
	private const string vfxPath = "ui/g_28";
	private bool m_isPress = false;
	private float m_curTime;
	private float m_chanegTime;
	/// <summary>
	/// Progress already recorded for the shown card when SetCardInfo ran; ShowCardPro adds m_curNum
	/// on top of it for display.
	/// </summary>
	private int m_originalNum;
	/// <summary>
	/// Extra count on top of m_originalNum, reset to 0 by SetCardInfo and capped at m_maxNum.
	/// </summary>
	private int m_curNum;
	/// <summary>
	/// Cap for m_curNum: the smaller of what the next level still needs and what the bag holds.
	/// </summary>
	private int m_maxNum;
	private int m_haveNum;
	/// <summary>
	/// Count the next level requires, or -1 when there is no next level; SetCardNum then shows MAX
	/// with a full bar.
	/// </summary>
	private int m_needmaxNum;
	private int m_needMoney;
	private float vfxTime;
	private Transform m_vfxObj;
	private Transform offsetTrs;
	private UILabel m_cardName;
	private UILabel m_cardFuncDesc;
	private UILabel m_cardDesc;
	private UITexture m_cardInco;
	private UILabel m_haveCardNum;
	private UISprite m_haveCardBar;
	private UILabel m_cardLevel;
	//attribute
	private UILabel m_cloneInfo;
	/// <summary>
	/// Template row under InfoParent that SetInfos fills and clones once per attribute; it stays
	/// inactive between rebuilds.
	/// </summary>
	private GameObject m_cloneObj;
	private UIScrollView m_scrollView;
	private GameObject m_attributeParent;
	/// <summary>
	/// Rows cloned by SetInfos, destroyed at the start of each rebuild.
	/// </summary>
	private List<GameObject> attributeInfos = new List<GameObject>();
	//other
	private UILabel m_cardNumInBag;
	private UISprite m_cardNumIcon;
	private Item m_curItem;
	private GameObject m_improBtn;
	private UILabel m_improBtnName;
	//now card show
	private TransformCard thisCard= null;

	void Awake()
	{
		offsetTrs = transform.FindChild("Anchor/Offset");
		InitComponent();
		InitEvent();
	}

	void Update()
	{
		if (!m_isPress)
		{
			return;
		}
		
		if (Time.time - m_curTime > 0.5f && Time.time - m_curTime <= 1.5f)
		{
			if (Time.time - m_chanegTime > 0.1f)
			{
				m_curNum += 1;
				m_curNum = (m_curNum <= m_maxNum) ? m_curNum : m_maxNum;
				ShowCardPro();
				m_chanegTime = Time.time;
			}
		}
		else if (Time.time - m_curTime > 1.5f)
		{
			if (Time.time - m_chanegTime > 0.01f)
			{
				m_curNum += 1;
				m_curNum = (m_curNum <= m_maxNum) ? m_curNum : m_maxNum;
				ShowCardPro();
				m_chanegTime = Time.time;
			}
		}
	}

	protected override void OnPreDestroy()
	{
		
	}

	private void InitEvent()
	{
		UIEventListener.Get(offsetTrs.FindChild("Close").gameObject).onClick = delegate(GameObject _go)
		{
			Common.UIManager.Instance.CloseScene(this, true);
		};
		
		UIEventListener.Get(m_cardNumIcon.gameObject).onClick = delegate(GameObject _go)
		{
			UICommon.BaseTips.Instance.TipsPanelShow(m_curItem, m_cardNumIcon.gameObject, false, null, null, true);
		};

		UIEventListener.Get(offsetTrs.FindChild("ChangeBtn/Left").gameObject).onClick = delegate(GameObject _go)
		{
			ChangeCard(true);
		};
		
		UIEventListener.Get(offsetTrs.FindChild("ChangeBtn/Right").gameObject).onClick = delegate(GameObject _go)
		{
			ChangeCard(false);
		};
		
		UIEventListener.Get(m_improBtn).onClick = delegate(GameObject _go)
		{
			U2GS_OnKeyUpWakeInfo info = new U2GS_OnKeyUpWakeInfo();
			// The card id is narrowed to a byte for the message, and this handler changes no panel
			// state itself.
			info.m_cardID = (byte)thisCard.CardID;
			Networker.Instance.SendMessage(info);
		};
	}

	/// <summary>
	/// Moves to the nearest owned card by id in the chosen direction, wrapping around. With ids 1,
	/// 3, 5, 7 at level above 0: from 5, left gives 3 and right gives 7; from 1, left wraps to 7;
	/// from 7, right wraps to 1.
	/// </summary>
	private void ChangeCard(bool isLeft)
	{
		if (thisCard == null)
		{
			return;
		}

		List<WakeInfo> tempwakeInfos = TransformManager.Instance.wakeInfos;
		
		//find next card
		WakeInfo curInfo = null;
		for (int i = 0; i < tempwakeInfos.Count; i++)
		{
			// Skips the shown card and cards at level 0 or below; the first remaining entry seeds
			// the search.
			if (tempwakeInfos[i].m_cardID == thisCard.CardID || tempwakeInfos[i].m_level <= 0)
			{
				continue;
			}

			if (curInfo == null)
			{
				curInfo = tempwakeInfos[i];
				continue;
			}

			// Left keeps the nearest lower id; while no lower id has been seen it keeps the
			// highest id, which gives the wrap-around.
			if (isLeft)
			{
				if (tempwakeInfos[i].m_cardID < thisCard.CardID)
				{
					if (curInfo.m_cardID < tempwakeInfos[i].m_cardID || curInfo.m_cardID > thisCard.CardID)
					{
						curInfo = tempwakeInfos[i];
						continue;
					}
				}
				
				if (curInfo.m_cardID > thisCard.CardID && tempwakeInfos[i].m_cardID > curInfo.m_cardID)
				{
					curInfo = tempwakeInfos[i];
				}
			}
			else
			{
				// Mirror of the left case: nearest higher id, or the lowest id when none is
				// higher.
				if (tempwakeInfos[i].m_cardID > thisCard.CardID)
				{
					if (curInfo.m_cardID > tempwakeInfos[i].m_cardID || curInfo.m_cardID < thisCard.CardID)
					{
						curInfo = tempwakeInfos[i];
						continue;
					}
				}
				
				if (curInfo.m_cardID < thisCard.CardID && tempwakeInfos[i].m_cardID < curInfo.m_cardID)
				{
					curInfo = tempwakeInfos[i];
				}
			}
		}
		
		// If no other card is at level above 0, the panel stays on the current card.
		if (curInfo != null)
			SetCardInfo(TransformCard.GetByIdAndLevel(curInfo.m_cardID, curInfo.m_level), curInfo.m_curNum);
	}

	private void InitComponent()
	{
		Transform tempCardTrs = offsetTrs.FindChild("CardInfo/Card");
		m_cardName = tempCardTrs.FindChild("Name").GetComponent<UILabel>();
		m_cardDesc = tempCardTrs.FindChild("Desc").GetComponent<UILabel>();
		m_cardFuncDesc = tempCardTrs.FindChild("Desc2").GetComponent<UILabel>();
		m_cardInco = tempCardTrs.FindChild("Icon").GetComponent<UITexture>();
		m_haveCardNum = offsetTrs.FindChild("CardInfo/Value").GetComponent<UILabel>();
		m_haveCardBar = offsetTrs.FindChild("CardInfo/Value/Bar").GetComponent<UISprite>();
		m_vfxObj = offsetTrs.FindChild("CardInfo/Value/VFX");
		m_cardLevel = offsetTrs.FindChild("AttributeInfo/Level/Value").GetComponent<UILabel>();
		//attribute
		m_scrollView = offsetTrs.FindChild("AttributeInfo/Attribute/List").GetComponent<UIScrollView>();
		m_attributeParent = offsetTrs.FindChild("AttributeInfo/Attribute/List/InfoParent").gameObject;
		m_cloneObj = m_attributeParent.transform.FindChild("Info").gameObject;
		m_cloneInfo = m_cloneObj.GetComponent<UILabel>();
		//other
		Transform tempOtherInfoTrs = offsetTrs.FindChild("AttributeInfo/Other");
		m_cardNumInBag = tempOtherInfoTrs.FindChild("HaveNum/Value").GetComponent<UILabel>();
		m_cardNumIcon = tempOtherInfoTrs.FindChild("HaveNum/Icon").GetComponent<UISprite>();
		m_improBtn = tempOtherInfoTrs.FindChild("ImproBtn").gameObject;
		m_improBtnName = tempOtherInfoTrs.FindChild("ImproBtn/Name").GetComponent<UILabel>();
	}
	
	private void SetCard(TransformCard card)
	{
		m_cardName.text = card.Name;
		m_cardDesc.text = card.CardDesc;
		m_cardFuncDesc.text = card.FuncDesc;

		TextureLoader.AsyncLoadTexture(card.Icon, delegate(UnityEngine.Object retObject)
		                               {
			Texture2D tempTexture = retObject as Texture2D;
			// Unity's overloaded null check is false once the panel is destroyed; then the loaded
			// texture is unloaded instead of kept.
			if (this != null)
			{
				if (m_cardInco != null && tempTexture != null)
				{
					m_cardInco.mainTexture = tempTexture;
					TextureLoader.ResizeUIByObj(m_cardInco, retObject);
				}
				m_dynaUsedTextures.Add(tempTexture);
			}
			else
				TextureLoader.UnloadTexture(ref tempTexture);
		});
	}

	private void SetCardNum(int curNum, bool needVfx)
	{
		if (thisCard == null)
			return;
		
		// With need 10 and count 4 this shows "4/10" and fills the bar to 0.4.
		m_haveCardNum.text = (m_needmaxNum >= 0) ? string.Format("{0}/{1}", curNum, m_needmaxNum) : "MAX";
		SetProgrsaaBar((m_needmaxNum >= 0) ? ((float)curNum / (float)m_needmaxNum) : 1);
		// Bag count minus the amount m_curNum has already set aside.
		m_cardNumInBag.text = (m_haveNum - m_curNum).ToString();
	}
	
	private void SetProgrsaaBar(float value)
	{
		m_haveCardBar.fillAmount = value;
	}

	private void SetAttribute(TransformCard curCard, TransformCard nextCard)
	{
		m_cardLevel.text = curCard.Level.ToString();
		
		SetInfos(curCard, nextCard);
	}

	private void SetInfos(TransformCard curCard, TransformCard nextCard)
	{
		// Rows are destroyed immediately so the old ones are gone before new ones are laid out.
		for (int i = 0; i < attributeInfos.Count; ++i)
		{
			if (attributeInfos[i] != null)
				GameObject.DestroyImmediate(attributeInfos[i]);
		} 
		// The template is active only while cloning so each clone is created active; it is hidden
		// again afterwards.
		m_cloneObj.SetActive(true);
		float height = 0;

		TProperty[] attributes = curCard.AddAttribute;
		if (attributes != null)
		{			
			for (int i = 0; i < attributes.Length; ++i)
			{
				BattlePropInfo battleInfo = BattlePropInfo.Get(attributes[i].id);
				if (battleInfo != null)
				{
					// Text is set on the template before cloning so the clone carries it; the
					// next-level value is wrapped in NGUI colour markup.
					m_cloneInfo.text = string.Format("{0}: {1} -----> [7fb80e]{2}[-]", battleInfo.desc,
					                                 UIData.GetAttributrInfo(battleInfo.display, attributes[i].value, attributes[i].calcType), GetNextValue(battleInfo, nextCard));
					
					GameObject temp = NGUITools.AddChild(m_attributeParent, m_cloneObj);
					attributeInfos.Add(temp);
					temp.transform.localPosition = new Vector3(0,height,0);
					
					// Rows stack downward, each one the template label's height plus 5 units below
					// the previous.
					height -= (m_cloneInfo.height + 5);
				}
			}
		}
		
		m_cloneObj.SetActive(false);
		// Scrolls the list back to its start after the content changed.
		m_scrollView.ResetPosition();
	}

	private void ShowCardPro()
	{
		// Shows recorded progress plus the pending extra count.
		SetCardNum(m_curNum + m_originalNum, true);
	}
	
	private void SetNeedItemIcon(int id)
	{
		// The item is looked up only when the id changes; a failed lookup leaves m_curItem null,
		// so the next call tries again.
		if (m_curItem == null || m_curItem.id != id)
		{
			m_curItem = Item.Get(id);
			if (m_curItem != null)
			{
				UIResourPath.SetAllIcon(ResourceType.Item, m_cardNumIcon,m_curItem.iconPath.ToString());
			}
		}
	}
	
	private void PlayImproveVfx()
	{
		if (Time.time > vfxTime)
		{
			Singleton<PelroTo.VFXManager>.Instance.PlayAt(vfxPath, m_vfxObj.position, PelroTo.LayerUtils.UITop, null, 1.0f, false);
			vfxTime = Time.time + 0.5f;
		}
	}

	private string GetNextValue(BattlePropInfo battleInfo, TransformCard nextCard)
	{
		// Stays MAX when there is no next level or the next level lacks this attribute; if the id
		// appears more than once, the last match wins.
		string result = "MAX";
		if (nextCard != null && nextCard.AddAttribute != null)
		{
			for (int i = 0; i < nextCard.AddAttribute.Length; ++i)
			{
				if (battleInfo.id == nextCard.AddAttribute[i].id)
				{
					result = UIData.GetAttributrInfo(battleInfo.display, nextCard.AddAttribute[i].value, nextCard.AddAttribute[i].calcType);
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Entry point for showing a card; a null card leaves the panel unchanged.
	/// </summary>
	public void SetCardInfo(TransformCard card, int curNum)
	{
		if (card != null)
		{
			TransformCard nextCard = TransformCard.GetByIdAndLevel(card.CardID, card.Level + 1);
			// A null next-level record means the card is at its top level, which drives the -1,
			// zero-money and MAX paths below.
			m_needmaxNum = (nextCard != null) ? nextCard.NeedCardNum : -1;

			m_needMoney = (nextCard != null) ? nextCard.NeedMoney : 0;
			// At top level the icon shows the current card's own NeedCardID.
			int needItemId = (nextCard != null) ? nextCard.NeedCardID : card.NeedCardID;
			m_haveNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(needItemId);
			SetNeedItemIcon (needItemId);

			m_curNum = 0;
			// E.g. need 10, progress 4, bag 3 gives min(6, 3) = 3.
			m_maxNum = m_needmaxNum - curNum;
			m_maxNum = (m_maxNum <= m_haveNum) ? m_maxNum : m_haveNum;
			m_originalNum = curNum;
			
			// Reference comparison: a level change yields a different record and redraws
			// everything, a count-only update does not.
			if (card != thisCard)
			{
				SetCard(card);
				SetAttribute(card, nextCard);
				thisCard = card;
			}
			SetCardNum(curNum, false);
		}
	}
}
