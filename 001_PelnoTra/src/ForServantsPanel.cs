/*
 * Runs the servant lottery hub: two rotating 3D card models that open the gold or diamond reward
 * panel, labels for daily draw counts and prize pools, and buttons that open the preview and
 * situation panels. Awake reads the static counters while formatting the count labels, so they
 * must be set before the panel opens. The Set methods store server messages that the preview and
 * situation buttons later pass to their panels. The 3D camera opened in Awake is force-closed in
 * ClosePanel.
 */
using System;
using Common;
using Locale;
using UnityEngine;
using Network.Messages;
using PelroTo;

public class ForServantsPanel : UIScene {
	/// <summary>
	/// Static, so shared by every instance; Awake reads only the two total counters into the
	/// labels.
	/// </summary>
	static public int DailySubType_Lottery_GoldFreeNumber = 0;
	static public int DailySubType_Lottery_DiamondFreeNumber = 0;
	static public int DailySubType_Lottery_GoldTotalNumber = 0;
	static public int DailySubType_Lottery_DiamondTotalNumber = 0;
	
	Transform m_Offset;
	Transform m_CloseBtn;
	Transform m_btnPreview;
	Transform m_btnSituation;
	UILabel m_txtOrdinaryfreeCharge;
	UILabel m_txtFateFreeCharge;
	UILabel m_txtProgressive_1;
	UILabel m_txtProgressive_0;
	Transform m_model_0;
	Transform m_model_1;
	Transform m_modelParent_0;
	Transform m_modelParent_1;
	string m_path_0 = "Prefab/card/sc_object_75";
	string m_path_1 = "Prefab/card/sc_object_76";
	Vector3 m_modelPos_0 = new Vector3(-80,-166.7f,1000);
	Vector3 m_modelPos_1 = new Vector3(125,-166.7f,1000);
	GS2U_LotteryMoney m_LotteryMoney = null;
	GS2U_LotteryNote m_LotteryNote = null;
	GS2U_DestinyStar m_G2U_destiny = null;
	/// <summary>
	/// Degrees per frame passed to Rotate, so each model turns one degree every frame in the
	/// negative Y direction, regardless of frame time.
	/// </summary>
	float direction = -1;


	public ForServantsPanel()
	{
	}
	
	void Awake()
	{
		m_Offset = this.transform.Find("Offset");
		m_CloseBtn = m_Offset.Find("Btns/CloseBtn");
		m_txtOrdinaryfreeCharge = m_Offset.Find("InnerPanelBg/txtOrdinaryfreeCharge").GetComponent<UILabel>();
		m_txtFateFreeCharge = m_Offset.Find("InnerPanelBg/txtFateFreeCharge").GetComponent<UILabel>();
		m_txtProgressive_0 = m_Offset.Find("Progressive/txtProgressive_0").GetComponent<UILabel>();
		m_txtProgressive_1 = m_Offset.Find("Progressive/txtProgressive_1").GetComponent<UILabel>();
		m_btnPreview = m_Offset.Find("Btns/btnPreview/Bg");
		m_btnSituation = m_Offset.Find("Btns/btnSituation/Bg");
		m_modelParent_0 = m_Offset.FindChild("InnerPanelBg/Preview_0/Model");
		m_modelParent_1 = m_Offset.FindChild("InnerPanelBg/Preview_1/Model");

		UIEventListener.Get(m_Offset.Find("InnerPanelBg/Preview_0/Drag").gameObject).onClick = btnOpenGoldLetteryHandler;
		UIEventListener.Get(m_Offset.Find("InnerPanelBg/Preview_1/Drag").gameObject).onClick = btnOpenDiamondLetteryHandler;
		UIEventListener.Get(m_btnPreview.gameObject).onClick = btnOpenPreviewHandler;
		UIEventListener.Get(m_btnSituation.gameObject).onClick = btnOpenSituationHandler;
		UIEventListener.Get(m_CloseBtn.gameObject).onClick = btnOnCloseHandler;

		Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);

		// The label's prefab text is the format string: {0} takes the day's total count and {1}
		// the first setpara value of the GlobalSetup entry; a missing entry leaves the label
		// unchanged.
		string label = m_txtOrdinaryfreeCharge.text;
		var tmpData = Database.GlobalSetup.Get("divine_goldlimit");
		if(tmpData != null)
		{
			m_txtOrdinaryfreeCharge.text = string.Format(label,DailySubType_Lottery_GoldTotalNumber,tmpData.setpara.Get<int>(0));
		}

		label = m_txtFateFreeCharge.text;
		tmpData = Database.GlobalSetup.Get("divine_diamondlimit");
		if(tmpData != null)
		{
			m_txtFateFreeCharge.text = string.Format(label,DailySubType_Lottery_DiamondTotalNumber,tmpData.setpara.Get<int>(0));
		}

		UpdateModel(ref m_model_0,m_modelParent_0,m_path_0,m_modelPos_0);
		UpdateModel(ref m_model_1,m_modelParent_1,m_path_1,m_modelPos_1);

	}

	void Start ()
	{
		base.Start ();

		TextureLoader.AsyncLoadTexture("Textures/UI/diamond_BG",delegate(UnityEngine.Object retObject) {
			ForServantsPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ForServantsPanel>();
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
	}

	void Update()
	{
		if(m_model_0 != null)
		{
			m_model_0.transform.Rotate(0,direction,0);
		}
		if(m_model_1 != null)
		{
			m_model_1.transform.Rotate(0,direction,0);
		}
	}

	/// <summary>
	/// The field is passed by ref so a loaded model is written back to m_model_0 or m_model_1,
	/// which Update rotates and OnPreDestroy unloads.
	/// </summary>
	void UpdateModel(ref Transform mode ,Transform parent,string modelPath,Vector3 pos)
	{
		if(mode != null)
		{
			mode.parent = null;	
			PelroTo.GameAssetsLoader.Unload(ref mode);
		}

		if(ResourcesUtils.ExistAsset(modelPath, ".prefab"))
		{
			var res = GameAssetsLoader.LoadModelFromFile(modelPath);

			if(res)
			{
				mode = (Transform)res;
				OnModelLoaded((Transform)res,parent,pos);
			}
			
		}

	}
	
	void OnModelLoaded(Transform trans,Transform parent,Vector3 pos)
	{
		if(trans!=null)
		{
			// Xffect components inside the model are given the UI 3D camera so their effects
			// render against it.
			var camera = Singleton<UIManager>.Instance.Camera3D;
			var xftItems = trans.GetComponentsInChildren<Xft.XffectComponent>();
			for (int i = 0; i < xftItems.Length; ++i)
			{
				if (xftItems[i] != null)
				{
					xftItems[i].MyCamera = camera;
				}
			}
			trans.parent = parent;
			// The UIRole layer is applied recursively, then the model is scaled to 0.4 and placed
			// at the given local position, e.g. (-80,-166.7,1000) for the first card.
			Common.UnityUtils.SetLayer(trans, PelroTo.LayerUtils.UIRole, true);
			trans.localScale = new Vector3(0.4f,0.4f,0.4f);
			trans.localPosition = pos;
		}
	}

	/// <summary>
	/// The hub closes before the reward panel opens; false goes with the gold handler and true with
	/// the diamond one.
	/// </summary>
	void btnOpenGoldLetteryHandler(GameObject go)
	{
		ClosePanel();
		ForServantRewardPanel.Open(false);
	}

	void btnOpenDiamondLetteryHandler(GameObject go)
	{
		ClosePanel();
		ForServantRewardPanel.Open(true);
	}

	void btnOpenPreviewHandler(GameObject go)
	{
		ForServantsItemsPanel.Open(m_G2U_destiny);
	}

	void btnOpenSituationHandler(GameObject go)
	{
		ForServantsSituationPanel.Open(m_LotteryNote);
	}
	
	public void SetLotteryResult(GS2U_LotteryResult msg)
	{
	}
	public void SetLotteryNote(GS2U_LotteryNote msg)
	{
		// The message is kept only when its note list is present; otherwise the previous note
		// stays in place.
		if(msg != null)
		if(msg.m_notes != null)
		{
			m_LotteryNote = msg;
		}
	}

	public void SetLotteryMoney(GS2U_LotteryMoney msg)
	{
		if(msg == null)
		{
			return;
		}
		m_LotteryMoney = msg;
		// Each pool amount is followed by a space and localized suffix text.
		m_txtProgressive_0.text = m_LotteryMoney.m_pondGold + " " + Locale.TextManager.GetText_S(TextDef.ForServantsPanel_Msg_GoldServantNum);
		m_txtProgressive_1.text = m_LotteryMoney.m_pondDiamond + " " + Locale.TextManager.GetText_S(TextDef.ForServantsPanel_Msg_DiamondServantNum);
	}

	public void SetDestinyStar(GS2U_DestinyStar msg)
	{
		m_G2U_destiny = msg;
	}

	/// <summary>
	/// Each model is detached from the panel before it is handed to GameAssetsLoader.Unload.
	/// </summary>
	protected override void OnPreDestroy ()
	{
		if(m_model_0 != null)
		{
			m_model_0.parent = null;	
			PelroTo.GameAssetsLoader.Unload(ref m_model_0);
		}
		if(m_model_1 != null)
		{
			m_model_1.parent = null;	
			PelroTo.GameAssetsLoader.Unload(ref m_model_1);
		}

	}

	void btnOnCloseHandler(GameObject go)
	{
		ClosePanel();
	}

	void ClosePanel()
	{	
		// Closes the 3D camera opened in Awake, then closes this scene with the second CloseScene
		// argument set to true.
		if(Singleton<UIManager>.Instance != null)
		{
			Singleton<UIManager>.Instance.ForceCloseCamera(Common.CameraType.ThreeD);
		}
		Singleton<UIManager>.Instance.CloseScene(this, true);
	}
}
