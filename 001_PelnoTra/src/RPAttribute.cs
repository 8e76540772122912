/*
 * Displays a remote role's profile from a look-up result. Base info and personality are filled as
 * soon as SetAttribute runs. The gem, awakening, pet and god weapon sections are built the first
 * time their tab button is clicked, using the info captured when the handler was assigned. The
 * m_activePart byte is a bit mask tested against ActivePart to tell each section whether that part
 * is active. Awake opens the 3D camera, and OnPreDestroy closes it and destroys the base info and
 * pet sections.
 */
using UnityEngine;
using Common;
using Network.Messages;
/// <summary>
/// 远程RP查看界面
/// </summary>
public class RPAttribute : UIScene
{
    /// <summary>
    /// Bit values in m_activePart; for example, 5 (1 | 4) marks awakening and pet active and gem
    /// inactive.
    /// </summary>
    enum ActivePart
    {
        // 觉醒
        Transfrom = 1,
        // 宝石
        Gem = 2,
        // 宠物
        Pet = 4,
    }
    private Transform offsetTrs;
    private RPGem m_rpGem;
    // 基础信息
    private RPBaseInfo m_rpBaseInfo;
    // 个性
    private RemotePersonality m_personality;
    // 其他属性
    private RPOtherAttribute m_rpOtherAttribute;
    // 觉醒
    private RPAwake m_rpAwake;
    // 宠物
    private RPPet m_rpPet;
    // 神兵
    private RPGodWeapon m_rpGodWeapon;
    void Awake()
    {
        Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
        offsetTrs = transform.FindChild("Anchor/Offset");
        UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = delegate(GameObject _go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };
    }
    public void SetAttribute(GS2U_LookRPInfo_Result info, string name)
    {
        if (info == null)
        {
            return;
        }
        Transform changeTop = offsetTrs.FindChild("ChangeBtn");
        
        //基础属性
        if (m_rpBaseInfo == null)
        {
            // Started only once, so a later SetAttribute for another role does not refresh the
            // base info.
            m_rpBaseInfo = offsetTrs.FindChild("Attribute").gameObject.RequireComponent<RPBaseInfo>();
            if (m_rpBaseInfo != null)
            {
                m_rpBaseInfo.ComponentStart(info, name);
            }
        }
        // 宝石
        UIEventListener.Get(changeTop.FindChild("Gem_Button").gameObject).onClick = delegate(GameObject _go)
        {
            if (m_rpGem == null)
            {
                m_rpGem = offsetTrs.FindChild("GemContent").gameObject.RequireComponent<RPGem>();
                if (m_rpGem != null)
                {
                    m_rpGem.ComponentStart((info.m_activePart & (byte)ActivePart.Gem) != 0,
                        info.m_gemInfo, info.m_career);
                }
            }
        };
        // 个性
        if (m_personality == null)
        {
            // Created by SetAttribute or InitLoadingPhoto, whichever runs first, and refreshed on
            // every SetAttribute.
            m_personality = offsetTrs.FindChild("Personality").gameObject.RequireComponent<RemotePersonality>();
        }
        if (m_personality != null)
        {
            m_personality.ReceiveInitInfo(info.m_roleID, info.m_personalityInfo);
        }
        // 觉醒
        UIEventListener.Get(changeTop.FindChild("Awake_Button").gameObject).onClick = delegate(GameObject _go)
        {
            if (m_rpAwake == null)
            {
                m_rpAwake = offsetTrs.FindChild("AwakeContent").gameObject.RequireComponent<RPAwake>();
                if (m_rpAwake != null)
                {
                    m_rpAwake.ComponentStart((info.m_activePart & (byte)ActivePart.Transfrom) != 0,
                        info.m_wakeInfo, info.m_career);
                }
            }
        };
        // 宠物
        UIEventListener.Get(changeTop.FindChild("Pet_Button").gameObject).onClick = delegate(GameObject _go)
        {
            if (m_rpPet == null)
            {
                m_rpPet = offsetTrs.FindChild("PetContent").gameObject.RequireComponent<RPPet>();
                if (m_rpPet != null)
                {
                    // The pet section receives the role level rather than the career.
                    m_rpPet.ComponentStart((info.m_activePart & (byte)ActivePart.Pet) != 0,
                        info.m_petInfo, info.m_level);
                }
            }
        };
        // 神兵
        UIEventListener.Get(changeTop.FindChild("GodWeapon_Button").gameObject).onClick = delegate(GameObject _go)
        {
            if (m_rpGodWeapon == null)
            {
                m_rpGodWeapon = offsetTrs.FindChild("GodWeaponContent").gameObject.RequireComponent<RPGodWeapon>();
                if (m_rpGodWeapon != null)
                {
                    // The god weapon section receives no active flag from the bit mask.
                    m_rpGodWeapon.ComponentStart(
                        info.m_weaponInfo, info.m_career);
                }
            }
        };
    }
    // 初始化个性图片
    public void InitLoadingPhoto(UpLoadingPhoto msg)
    {
        if (m_personality == null)
        {
            m_personality = offsetTrs.FindChild("Personality").gameObject.RequireComponent<RemotePersonality>();
        }
        if (m_personality != null)
        {
            m_personality.LoadPicData(msg);
        }
    }
    // 增加Mood
    public void AddImpressionSucc()
    {
        // Impression and praise replies have no effect until the personality section exists.
        if (m_personality != null)
        {
            m_personality.AddImpressionSucc();
        }
    }
    //点赞
    public void PraiseSucc()
    {
        if (m_personality != null)
        {
            m_personality.PraiseSucc();
        }
    }
    //设置模型是否显示
    public void SetModelActive(bool isActive)
    {
        // Has no effect before SetAttribute has created the base info.
        if (m_rpBaseInfo != null)
        {
            m_rpBaseInfo.SetModelActive(isActive);
        }
    }
    protected override void OnPreDestroy()
    {
        Singleton<Common.UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
        if (m_rpBaseInfo != null)
        {
            m_rpBaseInfo.Destroy();
        }
        if (m_rpPet != null)
        {
            m_rpPet.Destroy();
        }
    }
}
