/*
 * Shows a pet model inside UI: the constructor starts loading the model for a pet id,
 * PostLoadModelInit resets a loaded model and sets its layer, and as an IEntitySkinPlugin the
 * class receives equip callbacks from the base skin. PostUIInfo stores the anchor, size and
 * animation that ResetModelInUI applies. OnEquipVisualChangeJustDone clears the loading flag and
 * applies those settings again, so a model that finishes loading after PostUIInfo is still placed,
 * shown and animated with them.
 */
using System;
using UnityEngine;
using PelnoTra;
using PelroTo;
using Object = UnityEngine.Object;

public class PetSkinUI : PetSkin, PelroTo.IEntitySkinPlugin
{
	public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
	public Action onEquipVisualChangeJustDone;
	
	public bool isAsyncLoading = false;
	
	/// <summary>
	/// Registers itself as the plugin before loading and records whether the load is asynchronous;
	/// while it is, ResetModelInUI keeps the model hidden.
	/// </summary>
	public PetSkinUI(int id) : base(null)
	{
		m_plugin = this;
		RoleLoader.PetInitInfo info = new RoleLoader.PetInitInfo();
		info.m_id = (uint)id;
		var res = Scene.LoadModelAsyncEx(info, null, PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
		this.isAsyncLoading = res.async;
		Initialize(id, res);
		EquipTool.MakeSuit(root, EquipTool.Usage.UI);
	}
	private static void PostLoadModelInit(Transform model)
	{
		if (model != null)
		{
			Common.UnityUtils.Reset(model);
			GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.FakeUI);
		}

	}
	
	public void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
	{
		if (onEquipVisualChanged != null)
			onEquipVisualChanged(e);
	}

	public void OnEquipChanged(EntitySkin.EquipInfoData e)
	{
		
	}

	public void OnEquipVisualChangeJustDone()
	{
        isAsyncLoading = false;
		// The flag is cleared first so the reset below computes the anchored position and
		// activates the model.
		RoleLoader.ResetMonsterMaterials(root);
		EquipTool.MakeSuit(root, EquipTool.Usage.UI);
        
		if (onEquipVisualChangeJustDone != null)
		{
			onEquipVisualChangeJustDone();
		}
		
		// Reapplies the saved UI settings with resetModelAttr true.
		ResetModelInUI(root, m_uiAnchor, m_playAnimetionName, m_playMode, true);
		EntitySkin.ResetModelVFX(this);
    }
	
    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
		return RoleLoader.PetInitInfo.GetResourcePath(e.id);
    }

	private Transform m_uiAnchor = null;
	/// <summary>
	/// UI height used when sizing the model against the anchor; set by PostUIInfo.
	/// </summary>
	private float m_uiSizeHeight = 100f;
	private string m_playAnimetionName = "idle";
	private WrapMode m_playMode = WrapMode.Loop;

	/// <summary>
	/// A null anchor ignores the whole call; an empty animation name keeps the saved name, which the
	/// reset below then uses.
	/// </summary>
	public void PostUIInfo(Transform uiAnchor, float uiSizeHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop, bool resetModelAttr = true)
	{
		if (uiAnchor != null)
		{
			m_uiAnchor = uiAnchor;
			m_uiSizeHeight = uiSizeHeight;
			if (!String.IsNullOrEmpty(playAnimetionName))
				m_playAnimetionName = playAnimetionName;
			m_playMode = playMode;
			ResetModelInUI(root, uiAnchor, m_playAnimetionName, playMode, resetModelAttr);
        }
	}
	
	// 这个函数用于确保模型参数始终与UI设置保持一致，在角色退化,角色形象切换等等与模型参数有关系的地方自动生效.
	private void ResetModelInUI(Transform modelTrans, Transform anchor, string playAnimetionName, WrapMode playMode = WrapMode.Loop, bool resetModelAttr = true)
	{
		if (modelTrans == null || anchor == null || String.IsNullOrEmpty(playAnimetionName))
		{
			return;
		}
		
		// 初始位置放到引导范围之外，保证模型始终显示完整.
		Vector3 pos = HUD.HUDHelper.HUD_Impossible_WorldPosition;
		float modelSizeByEntitySkin = 1.0f;
		EntitySkin es = this;
		bool isAsyncLoadingDone = !this.isAsyncLoading;
		if (es != null && es.body != null)
		{
			// The larger of body diameter and height; radius 0.5 and height 1.8 give 1.8.
			modelSizeByEntitySkin = Mathf.Max(es.body.radius * 2f, es.body.height);
        }
		if (isAsyncLoadingDone)
		{
			Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(anchor.gameObject, modelSizeByEntitySkin, m_uiSizeHeight, Singleton<Common.UIManager>.Instance.camera, Singleton<Common.UIManager>.Instance.Camera3D, ref pos);
		}
		modelTrans.parent = anchor;
        modelTrans.position = pos;
		modelTrans.localScale = Common.CommonHelper.UIHelps.GetUIRootBaseScaleToOne();

        if (resetModelAttr)
        {
			Common.CommonHelper.UIHelps.SetLookAtCamera(modelTrans, Common.CommonHelper.UIHelps.UICameraType.Camera3D);
            NGUITools.SetLayer(modelTrans.gameObject, (int)LayerUtils.UIRole);
			// Hidden until loading is done, then shown.
			modelTrans.gameObject.SetActive(isAsyncLoadingDone);
			Play(playAnimetionName, playMode);
		}

	}

}
