/*
 * Lists lottery notes as text rows, filtered by m_isServerNote, which the two tab buttons set to 1
 * or 0. Open stores a note message on a new or reused panel, and Awake binds the tabs and
 * registers OnNetMessage for incoming GS2U_LotteryNote messages. Each update path stores the
 * message and rebuilds the list through UpdateSlaveInfo. The registration is disposed in
 * OnPreDestroy.
 */
using System;
using Common;
using Locale;
using UnityEngine;
using Network.Messages;
using Network;

public class ForServantsSituationPanel : UIScene {
	GameObject m_SalveItemParent;
	GameObject m_AllSlaveBtn;
	GameObject m_MySalveBtn;
	GS2U_LotteryNote m_LotteryNote = null;
	NetMessageReg m_msgReg;
	Transform m_selectSlave;
	/// <summary>
	/// Compared with each note's m_isServerNote; the all-situation tab sets 1 and the other tab 0,
	/// and it starts at 1 to match the tab highlighted in Awake.
	/// </summary>
	int m_isServerNote = 1;
	/// <summary>
	/// Vertical spacing between rows: the nth shown row sits at y = 108 - n*33, so rows 0, 1 and 2
	/// land at 108, 75 and 42.
	/// </summary>
	int m_ItemHight = 33;

	public ForServantsSituationPanel()
	{
	}
	
	static public ForServantsSituationPanel Open(GS2U_LotteryNote msg)
	{
		var panel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsSituationPanel>();
		if ( panel == null )
			panel = Singleton<UIManager>.Instance.OpenScene<ForServantsSituationPanel>("UI/Panel/ForServantsPanel/ForServantsSituationPanel",true,true,true);
		else
			panel.gameObject.SetActive(true);

		panel.m_LotteryNote = msg;
		return panel;
	}
	
	void Awake()
	{
		m_SalveItemParent = this.transform.Find("Offset/SlaveInfolist/SlaveItemparent").gameObject;
		m_AllSlaveBtn = this.transform.Find("Offset/Btns/btnAllSituation/Bg").gameObject;
		m_MySalveBtn = this.transform.Find("Offset/Btns/btnPreview/Bg").gameObject;
		m_MySalveBtn.transform.FindChild("Sel").gameObject.SetActive(false);
		// m_selectSlave tracks the tab whose Sel highlight is on; the handlers switch it off on
		// the old tab before lighting the clicked one.
		m_selectSlave = m_AllSlaveBtn.transform;
		if(m_selectSlave != null)
			m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
		UIEventListener.Get(m_AllSlaveBtn).onClick = btnAllSlaveHandler;
		UIEventListener.Get(m_MySalveBtn).onClick = btnMySalveHandler;
		UIEventListener.Get(transform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;
		m_msgReg = new NetMessageReg(
			NetMessageReg.Bind<GS2U_LotteryNote>(OnNetMessage)
			);
	}

	private void btnCloseHandler(GameObject go)
	{
		Singleton<UIManager>.Instance.CloseScene(this);
	}

	private void btnAllSlaveHandler(GameObject go)
	{
		m_isServerNote = 1;
		if(m_selectSlave != null)
			m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
		m_selectSlave = go.transform;
		m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
		UpdateSlaveInfo();
	}

	private void btnMySalveHandler(GameObject go)
	{
		m_isServerNote = 0;
		if(m_selectSlave != null)
			m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
		m_selectSlave = go.transform;
		m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
		UpdateSlaveInfo();
	}

	void Start ()
	{
		base.Start ();
		TextureLoader.AsyncLoadTexture("Textures/UI/diamond_BG",delegate(UnityEngine.Object retObject) {
			ForServantsSituationPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsSituationPanel>();
			Texture2D tex = retObject as Texture2D;
			if(panel != null)
			{
				UITexture uiTex = panel.transform.FindChild("Offset/SlaveInfolist/FrameBg").GetComponent<UITexture>();
				if(uiTex != null && tex != null)
				{
					uiTex.mainTexture = tex;
				}
				m_dynaUsedTextures.Add(tex);
			}
			else
			{
				TextureLoader.UnloadTexture(ref tex);
			}
		});
		UpdateSlaveInfo();
	}
	void UpdateSlaveInfo()
	{
		int iNum = 0;
		// Old rows are destroyed before rebuilding; iNum counts only matching notes, so
		// filtered-out notes leave no gaps.
		for(int i = 0;i < m_SalveItemParent.transform.childCount;i++)
		{
			Destroy(m_SalveItemParent.transform.GetChild(i).gameObject);
		}
		if(m_LotteryNote != null)
		if(m_LotteryNote.m_notes != null)
		for(int i = 0;i < m_LotteryNote.m_notes.Count;i++)
		{
			if(m_LotteryNote.m_notes[i].m_isServerNote == m_isServerNote)
			{
				GameObject loadObj = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/SlaveDrawPanel/SlaveItem",null);
				GameObject itemObj = NGUITools.AddChild(m_SalveItemParent,loadObj);
				itemObj.SetActive(true);
				itemObj.transform.localPosition = new Vector3(-144,108 - iNum * m_ItemHight,0);
				itemObj.transform.Find("Value/Bg").GetComponent<UISprite>().depth = 8;
				UILabel Itemlabel = itemObj.transform.Find("Value/Label").GetComponent<UILabel>();
				string baseStr = Locale.TextManager.GetText_S(TextDef.SlaveDrawPanel_ItemLog);
				ulong zbTime = m_LotteryNote.m_notes[i].m_zbTime;
				var time = GameTime.GetYouWantTime(m_LotteryNote.m_notes[i].m_zbTime);
				// A note whose item id is not in the item table still gets a row and a position,
				// but its label text is not set.
				Database.Item nowItem = Database.Item.Get((int)(m_LotteryNote.m_notes[i].m_itemID));
				if(nowItem != null)
				{
					Itemlabel.text = string.Format(baseStr,GameTime.GetTimeMDHM(time),m_LotteryNote.m_notes[i].m_roleName,nowItem.name,m_LotteryNote.m_notes[i].m_itemNumber);
				}
				iNum ++;
			}
		}
	}
	public void SetLotteryNote(GS2U_LotteryNote msg)
	{
		if(msg != null)
		if(msg.m_notes != null)
		{
			m_LotteryNote = msg;
			UpdateSlaveInfo();
		}
	}

	/// <summary>
	/// Same handling as SetLotteryNote, for messages delivered through the NetMessageReg registered
	/// in Awake.
	/// </summary>
	private void OnNetMessage(GS2U_LotteryNote msg)
	{
		if(msg != null && msg.m_notes != null)
		{
			m_LotteryNote = msg;
			UpdateSlaveInfo();
		}
	}
	protected override void OnPreDestroy ()
	{
		if (m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
	}
}
