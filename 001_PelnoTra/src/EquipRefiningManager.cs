/*
 * Keeps the player's refining level for each equipment part and answers level and bonus questions
 * for the refining panel. Initialize registers the handler for the server's full level list, which
 * replaces the stored list and copies each level into the role's base properties. OnRefiningResult
 * applies a single part's new level, refreshes the open ImprovePanel and prompts when the lowest
 * level across all parts rises. Bonus lookups combine the EquipIntensify row for a level with the
 * EquipNewInten rows for a career and part. Initflag clears the list and cached maximum on
 * entering a game, and Destory or Uninitialize drop the handler.
 */
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;

public class EquipRefiningManager : Singleton<EquipRefiningManager>
{
    private NetMessageReg m_msgReg;
    /// <summary>
    /// Cached count of EquipIntensify keys; 0 means not yet computed.
    /// </summary>
    private int m_maxLevel = 0;
    /// <summary>
    /// Career read at the last level-list message and used by the prompt check in OnRefiningResult;
    /// it stays 0 until a message has arrived with role properties present.
    /// </summary>
    private int career;
    /// <summary>
    /// One entry per part that has a level; a part with no entry counts as level 0.
    /// </summary>
    private List<EquipRefineLevel> m_equipRefines = new List<EquipRefineLevel>();
    private Dictionary<int, List<EquipIntensify>> m_refiningFactor = new Dictionary<int, List<EquipIntensify>>();


    public List<EquipRefineLevel> equipRefines { get { return m_equipRefines; } }

    public int maxLevel
    {
        get 
        {
            // An empty EquipIntensify table leaves this at 0, so the count is taken again on every
            // read until it is non-zero.
            if (m_maxLevel <= 0)
            {
                m_maxLevel = EquipIntensify.GetKeys().Count;
            }
            return m_maxLevel;
        }        
    }

    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
        NetMessageReg.Bind<GS2U_EquipRefineLevel>(OnNetMessage)
        );
    }
    protected override void OnReset()
    {
        m_equipRefines.Clear();
    }
    /// <summary>
    /// Entering the game, after Initialize: forgets the levels and the cached maximum level of the
    /// last game (the tables may have been reloaded since).
    /// </summary>
    public void Initflag()
    {
        m_equipRefines.Clear();
        m_maxLevel = 0;
    }

    /// <summary>
    /// Quitting the game: the message handlers of Initialize are dropped.
    /// </summary>
    public void Destory()
    {
        Uninitialize();
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// The whole message is ignored while role properties are absent, so the stored list keeps its
    /// old contents.
    /// </summary>
    private void OnNetMessage(GS2U_EquipRefineLevel iMsg)
    {
        if (PelnoTra.LPersistentData.props != null)
        {
            this.career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
            if (iMsg.m_equipRefines != null)
            {
                // The message's own list becomes the stored list, so later calls to
                // OnRefiningResult change that same list object.
                m_equipRefines = iMsg.m_equipRefines;
                for (int i = 0; i < m_equipRefines.Count; i++)
                {
                    // The part type is an offset from RefiningWeapon, so part type 2 writes to
                    // RefiningWeapon + 2; each part's attribute must follow RefiningWeapon in the
                    // enum in the same order as RefineryType.
                    RolebaseAttribute att = (RolebaseAttribute)((int)RolebaseAttribute.RefiningWeapon + m_equipRefines[i].m_type);
                    PelnoTra.LPersistentData.props.SetBaseProp(att, (int)m_equipRefines[i].m_level);
                }
            }
            else
            {
                m_equipRefines.Clear();
            }
        }
    }

    public void OnRefiningResult(byte type, byte level)
    {
        // The lowest level is taken before the change so the prompt below fires only when this
        // result raises it.
        int curLowestLv = GetLowestLevel();
        bool needAdd = false;
        int i = 0;
        for (i = 0; i < m_equipRefines.Count; ++i)
        {
            if (m_equipRefines[i].m_type == type)
            {
                // Set when the type already has an entry, so the add below is skipped and only
                // that entry's level changes.
                needAdd = true;
                m_equipRefines[i].m_level = level;
                break;
            }
        }

        if (!needAdd)
        {
            EquipRefineLevel data = new EquipRefineLevel();
            data.m_level = level;
            data.m_type = type;
            m_equipRefines.Add(data);
        }

        // The panel is refreshed only if it is currently open.
        ImprovePanel panel = UIManager.Instance.FindUISceneByType<ImprovePanel>();
        if (panel != null)
        {
            panel.equipRefining.UpdatePanel();
        }

        int showLowestLv = GetLowestLevel();
        // Example: parts at levels 3,3,…,2 with the level-2 part refined to 3 raises the lowest
        // from 2 to 3; the prompt shows only if the All bonus table has entries at level 3.
        if (curLowestLv < showLowestLv)
        {
            TProperty[] infoBase = GetBonusInfoByType(showLowestLv, career, (int)RefineryType.All);
            if (infoBase != null && infoBase.Length > 0)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.Refining_AllHasImproved), showLowestLv));
            }
            
        }
    }

    public int GetLowestLevel()
    {
        int level = 0;
        // Returns 0 unless every part from 0 to RefineryType.Max - 1 has an entry, so with parts
        // at 5,4,6 and one part missing the result is 0, not 4.
        if (m_equipRefines != null && m_equipRefines.Count > 0 && m_equipRefines.Count == (int)RefineryType.Max)
        {
            level = m_equipRefines[0].m_level;
            for (int i = 1; i < m_equipRefines.Count; i++)
            {
                level = m_equipRefines[i].m_level < level ? m_equipRefines[i].m_level : level;
            }
        }
        return level;
    }

    public int GetLevelByType(Equipment equip)
    {
        if (equip != null)
        {
            return GetLevelByType(equip.Type);
        }

        return 0;
    }

    public int GetLevelByType(int nType)
    {
        int nRet = 0;

        if (m_equipRefines != null)
        {
            // The loop does not stop at a match, so if a type appears twice the last entry's level
            // is returned; with no match the result is 0.
            m_equipRefines.ForEach((item) =>
                {
                    if (item.m_type == nType)
                    {
                        nRet = item.m_level;
                    }
                }
            );
        }

        return nRet;
    }

    /// <summary>
    /// Returns null when the level has no EquipIntensify row or the type is neither a part nor All;
    /// for All it returns the row's allbonus array itself rather than a copy.
    /// </summary>
    public TProperty[]  GetBonusInfoByType(int level, int career, int type)
    {

        TProperty[] infoBase = null;
        EquipIntensify entity = EquipIntensify.Get(level);
        if(entity != null)
        {
            if (type >= (int)RefineryType.Weapon && type < (int)RefineryType.All)
            {
                EquipNewInten.ImproInfo[] allPair = EquipNewInten.GetEquipImproInfoByCareerType(career,type);
                if (allPair != null && entity.bonus != null)
                {
                    // One slot per ImproInfo of this career and part; a slot whose key matches no
                    // bonus id at this level stays null.
                    infoBase = new TProperty[allPair.Length];
                    for (int i = 0; i < allPair.Length; i++ )
                    {
                        for (int j = 0; j < entity.bonus.Length; j++)
                        {

                            if (allPair[i].key == entity.bonus[j].id)
                            {
                                infoBase[i] = new TProperty();
                                infoBase[i].id = allPair[i].key;
                                infoBase[i].calcType = entity.bonus[j].calcType;
                                // Example: bonus value 10, valueOne 2, valueTwo 3 at level 4 gives
                                // 10*2 + 3*4 = 32.
                                infoBase[i].value = entity.bonus[j].value * allPair[i].valueOne + allPair[i].valueTwo * level; 
                                break;
                            }
                        }

                    }
                }
            }
            else if(type == (int)RefineryType.All)
            {
                infoBase = entity.allbonus;
            }
        }

        return infoBase;
    }

    public class AllBonusInfo
    {
        public int id = 0;
        public int func = 0;
        public float value = 0;
    }

    /// <summary>
    /// Each child row is read as id at column 0, value at column 1 and func at column 2; a null
    /// table gives null and an empty one an empty list.
    /// </summary>
    public List<AllBonusInfo> GetBonusFromTable(Common.DataTable dt)
    {
        List<AllBonusInfo> bonusInfos = null;
        if( dt != null )
        {            
            int count = dt.GetArrayCount();
            bonusInfos =  new List<AllBonusInfo>();
            for( int i = 0; i < count; i++  )
            {
                AllBonusInfo bonusInfo = new AllBonusInfo();
                Common.DataTable child = dt.Get<Common.DataTable>(i);
                bonusInfo.id = child.Get<int>(0);
                bonusInfo.value = child.Get<float>(1);
                bonusInfo.func = child.Get<int>(2);
                bonusInfos.Add(bonusInfo);
            }
        }
        return bonusInfos;
    }
    
    /// <summary>
    /// Types with no case here, such as All or Max, give an empty string.
    /// </summary>
    public string GetNamebyType(int type)
    {
        string str = string.Empty;
        switch (type)
        {
            case (int)RefineryType.Weapon:
                str = TextManager.GetText_S(TextDef.Refining_WeaponRefin);
                break;
            case (int)RefineryType.Ring:
                str = TextManager.GetText_S(TextDef.Refining_HandRefin);
                break;
            case (int)RefineryType.Necklace:
                str = TextManager.GetText_S(TextDef.Refining_PendantRefin);
                break;
            case (int)RefineryType.Earring:
                str = TextManager.GetText_S(TextDef.Refining_EraringRefin);
                break;
            case (int)RefineryType.Chest:
                str = TextManager.GetText_S(TextDef.Refining_AoRefin);
                break;
            case (int)RefineryType.Belt:
                str = TextManager.GetText_S(TextDef.Refining_YaoRefin);
                break;
            case (int)RefineryType.Shoes:
                str = TextManager.GetText_S(TextDef.Refining_XueRefin);
                break;
            case (int)RefineryType.Cape:
                str = TextManager.GetText_S(TextDef.Refining_CloakRefin);
                break;
        }
        return str;
    }

    /// <summary>
    /// Types with no case here, such as All or Max, give an empty string.
    /// </summary>
    public string GetImproveNamebyType(int type)
    {
        switch (type)
        {
            case (int)RefineryType.Weapon:
                return TextManager.GetText_S(TextDef.Refining_WeaponImprove);
            case (int)RefineryType.Ring:
                return TextManager.GetText_S(TextDef.Refining_RingImprove);
            case (int)RefineryType.Necklace:
                return TextManager.GetText_S(TextDef.Refining_NecklaceImprove);
            case (int)RefineryType.Earring:
                return TextManager.GetText_S(TextDef.Refining_EarringImprove);
            case (int)RefineryType.Chest:
                return TextManager.GetText_S(TextDef.Refining_ClothesImprove);
            case (int)RefineryType.Belt:
                return TextManager.GetText_S(TextDef.Refining_BeltImprove);
            case (int)RefineryType.Shoes:
                return TextManager.GetText_S(TextDef.Refining_ShoesImprove);
            case (int)RefineryType.Cape:
                return TextManager.GetText_S(TextDef.Refining_CloakImprove);
        }
        return string.Empty;
    }
}
