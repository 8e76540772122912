/*
 * Shows a scrollable preview of the divine table entries flagged for broadcast, each as an item
 * grid. Open reuses an existing panel or opens the prefab, then stores the destiny-star message.
 * Awake caches the offset, list and grid transforms and binds the close button. Start loads the
 * background texture asynchronously, passes the stored message to SetDestinyStar, clears the grid
 * and builds one GoodGrid per qualifying entry through UpdateItemGroodData.
 */
using System;
using System.Collections.Generic;
using Common;
using Locale;
using UnityEngine;
using Network.Messages;


public class ForServantsItemsPanel : UIScene {
	Transform m_Offset;
	Transform m_itemList;
	Transform m_gridTrans;
	GS2U_DestinyStar m_Gs2u_DestinyStar = null;

	public ForServantsItemsPanel()
	{
	}

	/// <summary>
	/// The message is assigned after OpenScene returns, so it is in place when Start runs later; a
	/// reused panel has already run Start, so its new message is only stored.
	/// </summary>
	static public ForServantsItemsPanel Open(GS2U_DestinyStar msg)
	{
		var panel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsItemsPanel>();
		if ( panel == null )
			panel = Singleton<UIManager>.Instance.OpenScene<ForServantsItemsPanel>("UI/Panel/ForServantsPanel/ForServantsItemsPanel",true,true,true);
		else
			panel.gameObject.SetActive(true);

		panel.m_Gs2u_DestinyStar = msg;
		return panel;
	}
	
	void Awake()
	{
		m_Offset = this.transform.Find("Offset");
		m_itemList = m_Offset.Find("Progressive/itemList");
		m_gridTrans = m_Offset.Find("List/Grid");
		UIEventListener.Get(this.transform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;
	}

	private void btnCloseHandler(GameObject go)
	{
		Singleton<UIManager>.Instance.CloseScene(this);
	}

	void Start ()
	{
		base.Start ();

		
		// The callback looks the panel up again instead of relying on this, since it fires later;
		// if no panel is found, the texture is unloaded rather than kept.
		TextureLoader.AsyncLoadTexture("Textures/UI/diamond_BG",delegate(UnityEngine.Object retObject) {
			ForServantsItemsPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsItemsPanel>();
			Texture2D tex = retObject as Texture2D;
			if(panel != null)
			{
				UITexture uiTex = panel.transform.FindChild("Offset/FrameBg").GetComponent<UITexture>();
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

		SetDestinyStar(m_Gs2u_DestinyStar);

		List<int> keys = Database.divine.GetKeys();
		for(int i = 0;i < m_gridTrans.childCount;i++)
		{
			Destroy(m_gridTrans.GetChild(i).gameObject);
		}
		// A key can map to several rows; only rows with Need_brodcast above zero are added, always
		// visible because isReward is passed as true.
		for(int i = 0;i < keys.Count;i++)
		{
			int key = keys[i];
			foreach(var v in Database.divine.GetById(key))
			{
				if(v.Need_brodcast > 0)
				{	
					UpdateItemGroodData(v,true);
				}
			}
		}

		m_gridTrans.localPosition = new Vector3(-313f,320f,0);
	}

	public void SetDestinyStar(GS2U_DestinyStar msg)
	{
		if(msg == null)
		{
			return;
		}
		
		


		if(msg != null)
		if(msg.m_stars != null)
		{

		}
	}

	private void UpdateItemGroodData(Database.divine lotteryItem,bool isReward = false)
	{
		if(lotteryItem == null)
		{
			return;	
		}
		
		Database.Item curItem = null;
		GoodGrid curGrid = null;
		// Only ids below 30000 are looked up in the item table; any other id, or one missing from
		// the table, yields no grid and the method returns.
		bool bItemType = lotteryItem.ItemId < 30000;

		if (bItemType)
		{
			curItem = Database.Item.Get(lotteryItem.ItemId);
		}
		if(bItemType && curItem != null) 
		{
			curGrid = GoodGrid.Create(curItem ,lotteryItem.Item_number);
		}
		
		if(curGrid == null)
		{
			return;
		}
		curGrid.gameObject.name = lotteryItem.ItemId.ToString();
		curGrid.gameObject.SetActive(true);
		// Depths put the icon (12) above its quality and background frames (11), and the flash
		// effect's textures (13) above both.
		curGrid.transform.Find("Icon").GetComponent<UISprite>().depth = 12;
		curGrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 11;
		curGrid.transform.Find("BG").GetComponent<UISprite>().depth = 11;
		Transform trans = curGrid.transform;
		trans.parent = m_gridTrans;
		trans.localPosition = Vector3.zero;
		
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		curGrid.gameObject.layer = m_gridTrans.gameObject.layer;
		UIGrid frameGrid = m_gridTrans.GetComponent<UIGrid>();
		UIScrollView sv = m_gridTrans.parent.GetComponent<UIScrollView>();
		if(frameGrid)
		{
			// Repositioning the UIGrid and resetting the scroll view after each added child keeps
			// the layout current as items accumulate.
			frameGrid.repositionNow = true;
		}
		if(sv)
		{
			sv.ResetPosition();
		}

		if(lotteryItem != null)
		{
			if(isReward)
			{
				curGrid.gameObject.SetActive(isReward);
			}else{
				var visiable = lotteryItem.Need_brodcast > 0 ? true : false;
				curGrid.gameObject.SetActive(visiable);
			}

			if(lotteryItem.Is_flash > 0)
			{
				UnityEngine.Object skinObj = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Skin/ItemEffect", null);
				if (skinObj != null)
				{
					var skinRes = GameObject.Instantiate(skinObj) as GameObject;
					skinRes.name = "effect";
					skinRes.transform.parent = curGrid.transform;
					skinRes.transform.localPosition = Vector3.zero;
					skinRes.transform.localScale = Vector3.one;
					skinRes.transform.localRotation = Quaternion.identity;
					foreach(var v in skinRes.transform.GetComponentsInChildren<UITexture>(true))
					{
						v.depth = 13;
					}
				}
			}
		}
	}
}
