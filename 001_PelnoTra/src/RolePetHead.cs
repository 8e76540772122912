/*
 * Shows the local player's battle pet in a head widget: portrait, name, health bar with an effect,
 * revive countdown, and a summon/recall button. Awake finds the child widgets, then InitPanel sets
 * the first state from the current battle pet, and InitDelegate subscribes to pet, property and
 * scene signals. UnInitDelegate removes those handlers on destroy. The handlers act only for a
 * local system pet. They grey the portrait and empty the bar when it dies or sleeps, and refill
 * the bar from HP changes. The widget is hidden by moving it to a far-off position, not by
 * deactivating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MountAndPet;
using Network;
using Network.Messages;
using PelnoTra;
using Game;

public class RolePetHead : UIScene 
{
	public GameObject m_blood;
	/// <summary>
	/// Set in Awake from the widget's placed local position; reused whenever the widget is shown
	/// again.
	/// </summary>
	private Vector3 m_showPos = Vector3.zero;
	private Vector3 m_hidePos = new Vector3(-1000,-1000,0);
	public UILabel m_name;
	public UILabel m_reviveCD;
	private UILabel m_summButtonLabel;

	/// <summary>
	/// Button captions are static, so all instances share them. Each is loaded on the first
	/// InitPanel that finds it empty.
	/// </summary>
	private static string m_inCombat_str = string.Empty;
	private static string m_outCombat_str = string.Empty;
	private const string ms_inCombat_res = "Map_Monster";
	private const string ms_outCombat_res = "zzz";
	/// <summary>
	/// Grey level on a 0 to 255 scale; 90/255 is about 0.35 per colour channel.
	/// </summary>
	private const float GrayColor = 90.0f;
	/// <summary>
	/// Length in seconds of the countdown shown after the pet goes to sleep.
	/// </summary>
	private const float ReviveCDTime = 10.0f;

	public UISprite m_headSp;
	public UISprite m_bloodChange;
	public HeadBloodEff m_bloodEffect;

	void Awake () 
	{
		Transform localTransform = transform;
		m_showPos = transform.localPosition;

		m_name = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(localTransform, "Name");
		
		GameObject recallBtn = Common.CommonHelper.UIHelps.GetGameObject(localTransform, "RecallBtn");
		if(recallBtn != null)
		{
			// Clearing onClick first makes OnButtonRecall the only recall handler, even if the
			// listener already had one.
			UIEventListener.Get(recallBtn).onClick = null;
			UIEventListener.Get(recallBtn).onClick += this.OnButtonRecall;
		}

		//--------左上角的血条----------
		m_blood = Common.CommonHelper.UIHelps.GetGameObject(localTransform, "BloodChange");
		if (m_blood != null) {
			Transform bloodTransform = m_blood.transform;
			m_bloodChange = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite> (bloodTransform, "Change");
			m_bloodEffect = Common.CommonHelper.UIHelps.RequireComponentInChild<HeadBloodEff>(bloodTransform, "Effect");
		}
		//--------左上角头像----------
		GameObject head = Common.CommonHelper.UIHelps.GetGameObject(localTransform, "Head");
		m_reviveCD = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(localTransform, "Head/ReviveCD");
		if(m_reviveCD != null)
		{
			m_reviveCD.text = string.Empty;
		}

		m_headSp = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(localTransform, "Head");
		// Clicking the portrait opens the mount-and-pet panel, except on maps for which
		// MapIsInCross returns true.
		UIEventListener.Get(head).onClick += delegate (GameObject go)
		{
			PelnoTra.Scene scene = WorldState.activeScene;
			Database.Mapsetting currentMapInfo = scene != null ? Database.Mapsetting.Get(scene.mapId) : null;
			if (Database.MapUtil.MapIsInCross(currentMapInfo))
			{
				return;
			}
			MAndPPanel.Open();
		};

		m_summButtonLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(localTransform, "RecallBtn");
		// Runs after all widget lookups, since InitPanel and the handlers use those fields.
		InitPanel();
		InitDelegate();
	}

    protected override void OnPreDestroy() {
        this.UnInitDelegate();
    }

    public void Destroy()
    {
        this.UnInitDelegate();
    }

	//初始化面板
	private void InitPanel()
	{
		if(string.IsNullOrEmpty(m_inCombat_str))
		{
			m_inCombat_str = Locale.TextManager.GetText_S(Locale.TextDef.common_pet_recall);
		}
		if(string.IsNullOrEmpty(m_outCombat_str))
		{
			m_outCombat_str = Locale.TextManager.GetText_S(Locale.TextDef.common_Pet_summ);
		}
		bool isHaveBattlePet = false;
		// Starts greyed with an empty bar. It is highlighted only when the battle pet is in battle
		// or out of battle.
		SetHighLighting(false);
		MAPNode petInfo = MAndPManager.Instance.CurBattleInfo;
		if (petInfo != null)
		{
			//是否有出战宠物
			if(petInfo.Status == TState.BattleIn || petInfo.Status == TState.BattleOut)
			{
				isHaveBattlePet = true;
				SetHighLighting(true);
			}
			
			if (m_name != null) {
				m_name.text = petInfo.Name;
			}

			//召唤按钮
			UpdateRecallUI(petInfo);
		}

		if (isHaveBattlePet) 
		{
			transform.localPosition = m_showPos;
		} 
		else
		{
			transform.localPosition = m_hidePos;
		}
	}

	///初始化代理事件
	private void InitDelegate()
	{
		// Each subscription here has a matching removal in UnInitDelegate; add or remove them in
		// pairs.
		Sig.MountAndPet.slot_ChangePet += OnChangePet;

		Sig.property.slot_AttributeChange_int += OnBloodChange;
		Sig.property.slot_BattleProp += OnMaxHp;
		Sig.MountAndPet.slot_OnUpdateOne += UpdateRecallUI;
		Sig.pet.slot_EnterSleepState += OnPetDormancy;
		Sig.scene.slot_RoleDead += OnRoleDead;
	}
	
    private void UnInitDelegate()
    {
        Sig.pet.slot_EnterSleepState -= OnPetDormancy;
        Sig.MountAndPet.slot_OnUpdateOne -= UpdateRecallUI;
        Sig.property.slot_BattleProp -= OnMaxHp;
        Sig.property.slot_AttributeChange_int -= OnBloodChange;
        Sig.MountAndPet.slot_ChangePet -= OnChangePet;
        Sig.scene.slot_RoleDead -= OnRoleDead;
    }

    /// <summary>
    /// Counts down from 10 by adding up frame times and shows whole seconds, truncated: after 2.5 s
    /// it shows 7. The loop runs while elapsed time is at most 10, so the last value shown is 0,
    /// and then the label is cleared. It runs on Common.Root.coro rather than on this component,
    /// and the label is checked for null on every frame.
    /// </summary>
    IEnumerator BeginReviveDisplay()
    {
        if (m_reviveCD == null)
        {
            yield break;
        }

        float cdTime = 0f;
        yield return new WaitForEndOfFrame();
        while (cdTime <= ReviveCDTime)
        {
            if (m_reviveCD != null)
            {
                m_reviveCD.text = ((int)(ReviveCDTime - cdTime)).ToString();
            }
            
            cdTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (m_reviveCD != null)
        {
            m_reviveCD.text = string.Empty;
        }
    }

	///更新按钮显示
	private void UpdateRecallUI(MAPNode info)
	{
		// Ignores updates for any pet other than the current battle pet. The caption shows the
		// recall text while the pet is in battle and the summon text otherwise, and the portrait
		// is greyed when the pet is not in battle.
		if(info != null && info == MAndPManager.Instance.CurBattleInfo)
		{
			if (info.Status == MountAndPet.TState.BattleIn)
			{
				if (m_summButtonLabel != null)
				{
					m_summButtonLabel.text = m_inCombat_str;
				}
				SetHighLighting(true);
			}
			else
			{
				if (m_summButtonLabel != null)
				{
					m_summButtonLabel.text = m_outCombat_str;
				}
				SetHighLighting(false);
			}
			//名字
			if (m_name != null) 
			{
				m_name.text = info.Name;
			}
		}
	}

	///更换宠物
	public void OnChangePet(MAPNode to)
	{
		// A pet change always shows and highlights the widget first; UpdateRecallUI then applies
		// the pet's status, which can grey it again.
		if (transform.localPosition != m_showPos)
		{
			transform.localPosition = m_showPos;
		}
		SetHighLighting(true);
		if (m_name != null) 
		{
			m_name.text = to.Name;
		}
		//召唤按钮 
		UpdateRecallUI(to);
	}

    private void OnRoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg)
    {
        Pet pet = character as Pet;
        if (pet != null && pet.IsLocal() && pet.petType == Pet.PetType.SystemPet)
        {
            SetHighLighting(false);
        }
    }
	
	/// 护盾值、血量变化 消息响应函数
	private void OnMaxHp(Character character, AllBattleProp type, float value)
	{
		
		// Sets the fill to current performance HP over the new maximum, clamped to 0..1: 300 of
		// 1200 gives 0.25. The update is skipped while the pet is dead.
		Pet pet = character as Pet;
		if (pet != null && pet.IsLocal () && 
			 pet.petType == Pet.PetType.SystemPet &&
			 type == AllBattleProp.Maxhp )
		{
            if (pet.IsDead())
            {
                return;
            }
			//--------血量--------
			float maxHp = value;
			float curHp = pet.props.GetBaseProp <int>(RolebaseAttribute.PerformanceHp);
			float blood = Mathf.Clamp(curHp / maxHp, 0f, 1f);
			ChangeBlood(blood, false);
		}
	}
	
	private void OnBloodChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
	{
		// Reads the stored percentage property instead of the passed value and divides by 100: 45
		// gives 0.45.
		if (type == RolebaseAttribute.PerformanceHpPer) 
		{
			
			Pet pet = character as Pet;
			if (pet != null && 
			    pet.IsLocal () && 
			   pet.petType == Pet.PetType.SystemPet && 
			   pet.props != null)
			{
                if (pet.IsDead())
                {
                    return;
                }
                //--------血量--------
				float blood = Mathf.Clamp(pet.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer) / 100f, 0f, 1f);
				ChangeBlood(blood, false);
			}
		}
	}
	
    public void OnPetDormancy(Pet pet)
    {
        if (pet != null && pet.IsLocal() && pet.petType == Pet.PetType.SystemPet)
        {
            SetHighLighting(false);

            Common.Root.coro.StartCoroutine(BeginReviveDisplay());
        }
    }
	
    public void SyncInfoPetInfo(Pet pet)
	{
        // Resyncs the bar from the pet's current properties. A zero maximum is treated as 1 so the
        // division stays finite, and the plain Hp property is used when performance HP is not
        // positive.
        if (pet != null && pet.IsLocal() && pet.petType == Pet.PetType.SystemPet && !pet.IsDead())
        {
            SetHighLighting(true);
            if (pet.props != null)
            {
                float maxHp = pet.props.GetBattleProp(AllBattleProp.Maxhp);
                if (maxHp == 0f)
                {
                    maxHp = 1f;
                }
                float curHp = pet.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHp);
                if (curHp <= 0 && curHp <= 0)
                {
                    curHp = pet.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                }
                float blood = Mathf.Clamp(curHp / maxHp, 0f, 1f);
                if(blood <= 0)
                {
                    blood = pet.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
                }
                ChangeBlood(blood, false);
            }
        }
    }

	/// <summary>
	/// Highlighting sets the portrait back to white. Greying sets each channel to 90/255 and also
	/// empties the bar and its effect, so every grey state also means an empty bar.
	/// </summary>
	private void SetHighLighting(bool isHighlight)
	{
		if (isHighlight) {
			if(m_headSp != null) 
			{
				m_headSp.color = new Color (1f, 1f, 1f);
			}

		} else {
			if (m_headSp != null) {
				float c = (GrayColor / 255);
				m_headSp.color =new Color (c, c, c);
			}
			m_bloodChange.fillAmount = 0;
			m_bloodEffect.SetCurValueEffect(0,false);
		}
	}

	//改变血量
	private void ChangeBlood (float hpPer, bool relativeValue, bool playEffect = true)
	{
		// With relativeValue the amount is added to the fill; otherwise it replaces the fill.
		// Every call in this class passes false. The effect is then given the resulting fill.
		if (m_bloodChange==null)
		{
			return;
		}
		
		if (relativeValue)
		{
			m_bloodChange.fillAmount += hpPer;
		}
		else
		{
			m_bloodChange.fillAmount = hpPer;
		}
		m_bloodEffect.SetCurValue = m_bloodChange.fillAmount;
	}

    /// <summary>
    /// A sleeping battle pet blocks the button and shows a prompt instead. Otherwise a pet in
    /// battle sends a hide request and a pet out of battle sends a show request; any other status
    /// sends nothing.
    /// </summary>
    void OnButtonRecall(GameObject go)
    {
        Pet pet = null;
        if (MAndPManager.Instance.IsBattlePetSleep(out pet))
        {
            string msg = Locale.TextManager.GetText_S(Locale.TextDef.pet_noRecallTip);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null, 0);
            return;
        }

        MAPNode mapNode = MAndPManager.Instance.CurBattleInfo;
        if (mapNode != null)
		{
            if (mapNode.Status == TState.BattleIn)
			{
				U2GS_HideMountPet recallMsg = new U2GS_HideMountPet();
				Networker.Instance.SendMessage(recallMsg);
			}
            else if (mapNode.Status == TState.BattleOut)
            {
                U2GS_ShowMountPet showMsg = new U2GS_ShowMountPet();
                Networker.Instance.SendMessage(showMsg);
            }
		}
    }
}
