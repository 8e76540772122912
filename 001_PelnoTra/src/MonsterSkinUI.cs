using System;
using UnityEngine;
using PelnoTra;
using PelroTo;

/// <summary>
/// Monster model shown in a panel (boss cards), placed and sized against a UI anchor the way
/// PetSkinUI places a pet, and placed again whenever its look finishes changing.
/// </summary>
public class MonsterSkinUI : MonsterSkin, PelroTo.IEntitySkinPlugin
{
	public bool isAsyncLoading = false;

	private Transform m_uiAnchor = null;
	private float m_uiSizeHeight = 100f;
	private string m_playAnimetionName = "idle";
	private WrapMode m_playMode = WrapMode.Loop;

	public MonsterSkinUI(int id) : base(null)
	{
		m_plugin = this;
		RoleLoader.MonsterInitInfo info = new RoleLoader.MonsterInitInfo();
		info.m_id = (uint)id;
		var res = Scene.LoadModelAsyncEx(info, null, PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
		// While this is true the model stays hidden and is not sized to the anchor.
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
	}

	public void OnEquipChanged(EntitySkin.EquipInfoData e)
	{
	}

	public void OnEquipVisualChangeJustDone()
	{
		isAsyncLoading = false;
		RoleLoader.ResetMonsterMaterials(root);
		EquipTool.MakeSuit(root, EquipTool.Usage.UI);
		ResetModelInUI(root, m_uiAnchor, m_playAnimetionName, m_playMode, true);
		EntitySkin.ResetModelVFX(this);
	}

	public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
	{
		return RoleLoader.MonsterInitInfo.GetResourcePath(e.id);
	}

	/// <summary>
	/// A null anchor ignores the call; the anchor, size and animation are kept for the placing
	/// done when loading ends.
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

	private void ResetModelInUI(Transform modelTrans, Transform anchor, string playAnimetionName, WrapMode playMode, bool resetModelAttr)
	{
		if (modelTrans == null || anchor == null || String.IsNullOrEmpty(playAnimetionName))
		{
			return;
		}

		// Placed out of sight until loading is done, then at the anchor, sized to the UI height.
		Vector3 pos = HUD.HUDHelper.HUD_Impossible_WorldPosition;
		float modelSize = 1.0f;
		bool isAsyncLoadingDone = !this.isAsyncLoading;
		if (body != null)
		{
			modelSize = Mathf.Max(body.radius * 2f, body.height);
		}
		if (isAsyncLoadingDone)
		{
			Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(anchor.gameObject, modelSize, m_uiSizeHeight, Singleton<Common.UIManager>.Instance.camera, Singleton<Common.UIManager>.Instance.Camera3D, ref pos);
		}
		modelTrans.parent = anchor;
		modelTrans.position = pos;
		modelTrans.localScale = Common.CommonHelper.UIHelps.GetUIRootBaseScaleToOne();

		if (resetModelAttr)
		{
			Common.CommonHelper.UIHelps.SetLookAtCamera(modelTrans, Common.CommonHelper.UIHelps.UICameraType.Camera3D);
			NGUITools.SetLayer(modelTrans.gameObject, (int)LayerUtils.UIRole);
			modelTrans.gameObject.SetActive(isAsyncLoadingDone);
			Play(playAnimetionName, playMode);
		}
	}
}
