/*
 * Fills a weapon inspection panel from a list of weapon entries. ComponentStart loads the
 * backgrounds and, given a list, InitWeaponInfo sorts it by weapon id and adds a name-and-level
 * row for each entry found in ShenQi. Along the way it collects a SkillInfo for each weapon with a
 * positive skill level and merges each weapon's career attributes into one list through
 * CombineProps. The merged properties then go to InitWeaponProps and the skills to
 * InitWeaponSkill, both built by filling a Clone template's labels and copying it while the
 * template is active.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Diamond;
using Common;
using Database;
using Locale;

public class RPGodWeapon : UIScene
{
    /// <summary>
    /// Pairs a skill id with its level so both can ride on a skill icon's click listener.
    /// </summary>
    class SkillInfo
    {
        public int id;
        public int level;
        public SkillInfo(int id, int level)
        {
            this.id = id;
            this.level = level;
        }
    }
    private const string msr_npcBGTexturePath = "Textures/UI/diamond_BG";
    public void ComponentStart(List<LookGodWeaponInfo> weaponInfo, int career)
    {
        InitBgPic();
        // Backgrounds load regardless; a null list skips all rows, properties and skills.
        if (null != weaponInfo)
            InitWeaponInfo(weaponInfo, career);
    }

    void InitBgPic()
    {
        // The captured local is cleared after the first callback, so a repeated callback would
        // unload the texture rather than keep it.
        var tPanel = this;
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (UnityEngine.Object retObject) =>
        {
            var tex = retObject as Texture2D;
            if (tPanel != null)
            {
                UITexture bg = transform.FindChild("BG").GetComponent<UITexture>();
                if (bg != null && tex != null)
                    bg.mainTexture = tex;

                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            tPanel = null;
        });

        var tPanel2 = this;
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (UnityEngine.Object retObject) =>
        {
            var tex = retObject as Texture2D;
            if (tPanel2 != null)
            {
                UITexture bg = transform.FindChild("WeaponInfo/Bg").GetComponent<UITexture>();
                if (bg != null && tex != null)
                    bg.mainTexture = tex;

                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            tPanel2 = null;
        });
    }

    void InitWeaponInfo(List<LookGodWeaponInfo> weaponInfo, int career)
    {
        List<TProperty> allProps = new List<TProperty>();
        List<SkillInfo> allSkill = new List<SkillInfo>();

        Transform listTran = transform.FindChild("WeaponInfo/List");
        GameObject listObj = listTran.gameObject;
        Transform cloneTran = listTran.FindChild("Clone");
        GameObject cloneObj = cloneTran.gameObject;
        UILabel name = cloneTran.FindChild("Label").GetComponent<UILabel>();
        UILabel level = cloneTran.FindChild("Value").GetComponent<UILabel>();
        cloneObj.SetActive(true);


        int j = 0;
        // Sorts the caller's list in place by ascending m_weaponID, which fixes the row order.
        weaponInfo.Sort((LookGodWeaponInfo a, LookGodWeaponInfo b) => { return a.m_weaponID - b.m_weaponID; });
        for (int i = 0; i < weaponInfo.Count; i++)
        {
            // The lookup needs id and level together; a pair missing from the table gets no row,
            // skill or attributes.
            ShenQi weaponDb = ShenQi.GetByIdAndLevel((int)(weaponInfo[i].m_weaponID), (int)weaponInfo[i].m_weaponLevel);
            if (weaponDb == null)
                continue;
            name.text = weaponDb.Name;
            level.text = "Lv:" + weaponDb.Level;

            GameObject obj = NGUITools.AddChild(listObj, cloneObj);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(0, -40 * j);
                // j advances only when a copy was made, so rows stay 40 units apart without gaps.
                j++;
            }

            // A skill level of zero leaves the weapon's skill out of the icon list.
            if (weaponInfo[i].m_skillLevel > 0)
            {
                SkillInfo skill = new SkillInfo(weaponDb.SkillId, weaponInfo[i].m_skillLevel);
                allSkill.Add(skill);
            }

            CombineProps(allProps, WeaponImproveManager.GetAttributeByCareer(weaponDb, (Career)career));
        }

        cloneObj.SetActive(false);
        InitWeaponProps(allProps);
        InitWeaponSkill(allSkill);
    }

    /// <summary>
    /// Adds each non-null entry of addProps into props, summing value into an entry with equal id
    /// and calcType or appending it; found stays true when nothing matched. Example: with props
    /// holding id 5, calcType 0, value 10, adding 5/0/3 makes it 13, while 5/1/3 is appended. A
    /// null array changes nothing.
    /// </summary>
    void CombineProps(List<TProperty> props, TProperty[] addProps)
    {
        if (addProps == null) return;
        for (int i = 0; i < addProps.Length; i++)
        {
            if (addProps[i] == null) continue;

            bool found = true;
            for (int j = 0; j < props.Count; j++)
            {
                if (addProps[i].id == props[j].id && addProps[i].calcType == props[j].calcType)
                {
                    props[j].value += addProps[i].value;
                    found = false;
                    break;
                }
            }
            if (found) props.Add(addProps[i]);
        }
    }

    void InitWeaponProps(List<TProperty> props)
    {
        GameObject listObj = transform.FindChild("Property/List").gameObject;
        GameObject cloneObj = listObj.transform.FindChild("Clone").gameObject;
        UILabel name = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel value = cloneObj.transform.FindChild("Value").GetComponent<UILabel>();
        cloneObj.SetActive(true);

        // Sorting by id puts entries of equal id but different calcType next to each other;
        // calcType is passed on to format the value, and only ids found in BattlePropInfo get a
        // row.
        props.Sort((TProperty a, TProperty b) => { return a.id - b.id; });
        int j = 0;
        for (int i = 0; i < props.Count; ++i)
        {
            BattlePropInfo battlePropInfo = BattlePropInfo.Get(props[i].id);
            if (null != battlePropInfo)
            {
                name.text = battlePropInfo.desc;
                value.text = UIData.GetAttributrInfo(battlePropInfo.display, props[i].value, props[i].calcType);

                GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                if (obj != null)
                    obj.transform.localPosition = new Vector3(0, -40 * j);

                j++;
            }
        }

        cloneObj.SetActive(false);
    }

    void InitWeaponSkill(List<SkillInfo> skills)
    {
        GameObject listObj = transform.FindChild("Skill/Skill").gameObject;
        GameObject cloneObj = listObj.transform.FindChild("Clone").gameObject;
        UISprite icon = cloneObj.GetComponent<UISprite>();
        cloneObj.SetActive(true);

        int j = 0;
        for (int i = 0; i < skills.Count; i++)
        {
            Skill SkillDb = Skill.Get(skills[i].id);
            if (null != SkillDb)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, icon, SkillDb.SkillIcon.ToString());

                GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                obj.transform.localPosition = new Vector3(80 * j, 0, 0);

                UIEventListener listenr = UIEventListener.Get(obj);
                // The whole SkillInfo is stored, so a click can show "Lv" plus the level as the
                // caption and pass the level as the last argument.
                listenr.parameter = skills[i];
                listenr.onClick = (_go) =>
                {
                    UIEventListener clickedListener = _go.GetComponent<UIEventListener>();
                    if (clickedListener != null)
                    {
                        SkillInfo info = clickedListener.parameter as SkillInfo;
                        if (info != null)
                            SkillDetailPanel.Open(info.id, "Lv" + info.level, obj, info.level);
                    }
                };
                j++;
            }
        }

        cloneObj.SetActive(false);
    }
}
