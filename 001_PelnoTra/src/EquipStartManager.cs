/*
 * Keeps the star-upgrade state of the 8 equipment slots, filled from server messages. A full list
 * message stores every entry. A result message stores the one entry, plays a level-up effect and
 * sound when the level went up, and forwards the message to the upgrade panel if it is open. The
 * query methods read this array and create empty entries on demand.
 */
using Common;
using Network;
using Network.Messages;
using UnityEngine;
using Game;
using PelroTo;

/// <summary>
/// 装备强化管理
/// </summary>
public class EquipStartManager : Singleton<EquipStartManager>
{
    private NetMessageReg m_msgReg;

    public override void Initialize()
    {
        // Both message types are bound while the singleton is initialized. The handle is kept so
        // Uninitialize can dispose it.
        m_msgReg = new NetMessageReg(
              NetMessageReg.Bind<GS2U_EquipUpStarInfoList>(OnNetMessage)
             , NetMessageReg.Bind<GS2U_EquipUpStarRes>(OnNetMessage)
            );
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UninitializeData();
    }

    public void UninitializeData()
    {
        for (int i = 0; i < equipStrtInfos.Length; i++)
        {
            equipStrtInfos[i] = null;
        }
    }
    /// <summary>
    /// Indexed by slot position 0–7. Entries whose m_pos is 8 or higher are dropped by
    /// SetEquipStartInfo.
    /// </summary>
    public EquipUpStarInfo[] equipStrtInfos = new EquipUpStarInfo[8];

    #region 接收消息
    private void OnNetMessage(GS2U_EquipUpStarInfoList msg)
    {
        if (msg != null && msg.m_equipUpStars != null)
        {
            for (int i = 0; i < msg.m_equipUpStars.Count; i++)
            {
                SetEquipStartInfo(msg.m_equipUpStars[i]);
            }
        }
    }

    private void OnNetMessage(GS2U_EquipUpStarRes msg)
    {
        if (msg != null)
        {
            // isInit false lets a level increase trigger the effect and sound before the entry is
            // replaced.
            SetEquipStartInfo(msg.m_equipUpStarInfo, false);
            ImprovePanel improve = GlobalUI.sharedInstance.TryGet<ImprovePanel>(GlobalUI.GroupId.Default, 0);
            if (improve != null)
            {
                improve.EquipImproStart(msg);
            }
        }
    }

    /// <summary>
    /// Time before which the level-up effect will not play again, giving a 1.5 second cooldown. The
    /// sound is not limited by it.
    /// </summary>
    float vfxTime;

    /// <summary>
    /// The effect needs an existing entry with a lower level than the new one. Going from level 3
    /// to 4 plays it; a first entry or the same level does not.
    /// </summary>
    private void SetEquipStartInfo(EquipUpStarInfo info, bool isInit = true)
    {
        if (info != null && info.m_pos < equipStrtInfos.Length)
        {
            if (!isInit && equipStrtInfos[info.m_pos] != null && equipStrtInfos[info.m_pos].m_level < info.m_level)
            {
                if (vfxTime < Time.time)
                {
                    vfxTime = Time.time + 1.5f;
                    Singleton<VFXManager>.Instance.PlayAt("ui/g_31", new Vector3(0, 0, 0), LayerUtils.UITop);
                }
                EventSound.play(EventSound.TEvent.PhaseFinish, false);
            }

            equipStrtInfos[info.m_pos] = info;
        }
    }
    #endregion

    /// <summary>
    /// 获取对应部位的强化信息
    /// </summary>
    /// <param name="type"></param>
    public EquipUpStarInfo GetInfoByType(byte type)
    {
        // Empty slots get a default record that is stored, so later calls return the same object.
        // Only a type of 8 or more returns null.
        EquipUpStarInfo info = null;
        if (type < equipStrtInfos.Length)
        {
            info = equipStrtInfos[type];
            if (info == null)
            {
                info = new EquipUpStarInfo();
                info.m_pos = type;
                equipStrtInfos[type] = info;
            }
        }

        return info;
    }

    public float GetAddValueByType(byte type)
    {
        Database.Equipstar o = Database.Equipstar.Get(GetStarLvByType(type));
        return o != null ? o.ratio : 0f;
    }

    public int GetStarLvByType(byte type)
    {
        EquipUpStarInfo o = GetInfoByType(type);
        return o == null ? 0 : o.m_level;

    }

    /// <summary>
    /// The smallest stored level, where an empty slot counts as 0. With levels 5, 3, 7 and the rest
    /// 4, the result is 3.
    /// </summary>
    public int GetStarMinLv()
    {
        int minLevel = 0;
        for (int i = 0; i < equipStrtInfos.Length; i++)
        {
            if (i == 0)
            {
                minLevel = equipStrtInfos[i] == null ? 0 : equipStrtInfos[i].m_level;
            }
            if (equipStrtInfos[i] == null || equipStrtInfos[i].m_level < minLevel)
            {
                minLevel = equipStrtInfos[i] == null ? 0 : equipStrtInfos[i].m_level;
            }
        }

        return minLevel;
    }
}
