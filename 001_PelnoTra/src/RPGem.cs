/*
 * Fills a gem inspection panel. ComponentStart always starts the background loads, and only when
 * the panel is active with a gem list does it run InitGemItem. InitGemItem counts gems per level,
 * sums a score from DiamondManager.GorgeousAry and gathers properties through
 * DiamondManager.SetDiamondProperty. It then hands the properties to InitGemProperty and the score
 * to InitGemSkill. Each list is built by filling the labels of a Clone template and copying it,
 * with the template switched on while copies are made and off afterwards.
 */
using UnityEngine;
using Network;
using Network.Messages;
using Diamond;
using Database;
using Common;
using Locale;

public class RPGem : UIScene
{
    private const string msr_npcBGTexturePath = "Textures/UI/diamond_BG";
    public void ComponentStart(bool isActive, System.Collections.Generic.List<LookGemInfo> gemInfos, int career)
    {
        InitBgPic();
        // Background loading runs before this check, so an inactive panel or a null list still
        // gets its backgrounds but no rows.
        if (!isActive || null == gemInfos) return;
        InitGemItem(gemInfos, career);
    }

    void InitBgPic()
    {
        // The callback captures this local and clears it once done, so a repeated invocation of
        // the same callback would take the else branch and unload the texture instead of keeping
        // it.
        var tPanel = this;
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (UnityEngine.Object retObject) =>
        {
            var tex = retObject as Texture2D;
            if (tPanel != null)
            {
                UITexture bg = transform.FindChild("BG").GetComponent<UITexture>();
                if (bg != null && tex != null)
                    bg.mainTexture = tex;

                // The texture is recorded in m_dynaUsedTextures even when bg or tex turned out
                // null.
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            tPanel = null;
        });

        // Second load of the same texture path, for the GemItem background, with its own captured
        // reference.
        var tPanel2 = this;
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (UnityEngine.Object retObject) =>
        {
            var tex = retObject as Texture2D;
            if (tPanel2 != null)
            {
                UITexture bg = transform.FindChild("GemItem/BG").GetComponent<UITexture>();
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

    void InitGemItem(System.Collections.Generic.List<LookGemInfo> gemInfos, int career)
    {
        System.Collections.Generic.List<GemProperty> gemProper = new System.Collections.Generic.List<GemProperty>();
        float diamondLevel = 0;
        Transform listTran = transform.FindChild("GemItem/List");
        GameObject listObj = listTran.gameObject;
        Transform cloneTran = listTran.FindChild("Clone");
        GameObject cloneObj = cloneTran.gameObject;
        UILabel name = cloneTran.FindChild("Label").GetComponent<UILabel>();
        UILabel value = cloneTran.FindChild("Value").GetComponent<UILabel>();
        // The template is activated so that copies made by NGUITools.AddChild start active; it is
        // switched off again at the end of the method.
        cloneObj.SetActive(true);

        int iLength = DiamondManager.Instance.GorgeousAry.Count;
        // Counts are indexed by gem level (useParam3), so slot 0 stays empty and the size is
        // GorgeousAry.Count + 1; a level above that count is neither counted nor scored, though
        // its properties are still gathered.
        int[] iGemNum = new int[iLength + 1];
        for (int i = 0; i < gemInfos.Count; i++)
        {
            Item gemDb = Item.Get(gemInfos[i].m_gemID);
            if (null == gemDb) continue;

            if (gemDb.useParam3 <= iLength)
                diamondLevel += DiamondManager.Instance.GorgeousAry[gemDb.useParam3 - 1];
            
            DiamondManager.SetDiamondProperty(gemProper, gemInfos[i].m_slot, gemDb.useParam3, career, true);
            if (gemDb.useParam3 <= iLength)
                iGemNum[gemDb.useParam3]++;
        }

        int j = 0;
        // Walks from the highest level down to 1, so higher levels are listed first; each level
        // with gems becomes a copy showing the formatted level text and its count, 55 units below
        // the previous row.
        for(int i = iGemNum.Length-1; i > 0; i--)
        {
            if (iGemNum[i] > 0)
            {
                name.text = string.Format(TextManager.GetText_S(TextDef.diamond_inlayDesc), i);
                value.text = iGemNum[i].ToString();
                GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                if (obj != null)
                    obj.transform.localPosition = new Vector3(0, -55 * j);

                j++;
            }
        }

        cloneObj.SetActive(false);
        // Property rows and skill icons are built only after the loop, since they need the full
        // property list and the total score.
        InitGemProperty(gemProper);
        InitGemSkill(diamondLevel);
    }

    /// <summary>
    /// Sorts the properties with DiamondComparer and adds one row per entry that resolves in the
    /// Skill or BattlePropInfo tables, 40 units apart; entries that don't resolve take no row and
    /// no space.
    /// </summary>
    void InitGemProperty(System.Collections.Generic.List<GemProperty> gemProper)
    {
        GameObject listObj = transform.FindChild("Property/List").gameObject;
        GameObject cloneObj = listObj.transform.FindChild("Clone").gameObject;
        UILabel name = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel value = cloneObj.transform.FindChild("Value").GetComponent<UILabel>();
        cloneObj.SetActive(true);

        gemProper.Sort(new DiamondManager.DiamondComparer());
        int j = 0;
        for (int i = 0; i < gemProper.Count; ++i )
        {
            if (gemProper[i].m_isSkill)
            {
                if (gemProper[i].m_property != 0)
                {
                    Skill SkillDb = Skill.Get(gemProper[i].m_property);
                    if (null != SkillDb)
                    {
                        // An m_target of 1 gets no prefix; any other value is prefixed with text
                        // 17072 in parentheses. Skill rows leave the Value label untouched, so
                        // their copy shows whatever that label last held.
                        name.text = (gemProper[i].m_target == 1 ? "" : "(" + TextManager.GetText_S((TextDef)17072) + ")") + SkillPanelLogic.ReplaceString(SkillDb.SkillInfo);
                        GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                        if (obj != null)
                            obj.transform.localPosition = new Vector3(0, -40 * j);

                        j++;
                    }
                }
            }
            else
            {
                BattlePropInfo BattleDb = BattlePropInfo.Get(gemProper[i].m_property);
                if (null != BattleDb)
                {
                    name.text = (gemProper[i].m_target == 1 ? "" : "(" + TextManager.GetText_S((TextDef)17072) + ")") + BattleDb.desc;
                    value.text = UIData.GetAttributrInfo(BattleDb.display, gemProper[i].m_value, !gemProper[i].m_isPlus);

                    GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                    if (obj != null)
                        obj.transform.localPosition = new Vector3(0, -40 * j);

                    j++;
                }
            }
        }

        cloneObj.SetActive(false);
    }

    /// <summary>
    /// Turns the summed score into a tier and shows one icon per DiamondSkill whose openLv equals
    /// that tier, 80 units apart horizontally.
    /// </summary>
    void InitGemSkill(float m_diamondValue)
    {
        GameObject listObj = transform.FindChild("GemItem/Skill").gameObject;
        GameObject cloneObj = listObj.transform.FindChild("Clone").gameObject;
        UISprite icon = cloneObj.GetComponent<UISprite>();
        cloneObj.SetActive(true);

        int j = 0;
        // do calculate lv
        System.Collections.Generic.List<ModelInfo> ModelInfoAry = DiamondManager.Instance.ModelInfoAry;
        int targetLv = 0;
        // Keeps the m_id of the last entry whose m_value the score reaches and stops at the first
        // it doesn't; for values 10, 20, 30 and a score of 25 the tier is the second entry's id,
        // and a score under 10 leaves tier 0.
        for (int i = 0; i < ModelInfoAry.Count; i++)
        {
            if (m_diamondValue >= ModelInfoAry[i].m_value)
            {
                targetLv = ModelInfoAry[i].m_id;
            }
            else
            {
                break;
            }
        }
        System.Collections.Generic.List<DiamondSkill> DiamondAry = DiamondManager.Instance.AllSkills;
        if (null != DiamondAry)
        {
            for (int i = 0; i < DiamondAry.Count; i++)
            {
                if (DiamondAry[i].openLv == targetLv)
                {
                    Skill SkillDb = Skill.Get(DiamondAry[i].skillId);
                    if (null != SkillDb)
                    {
                        UIResourPath.SetAllIcon(ResourceType.Skill, icon, SkillDb.SkillIcon.ToString());

                        GameObject obj = NGUITools.AddChild(listObj, cloneObj);
                        obj.transform.localPosition = new Vector3(80 * j, 0, 0);

                        UIEventListener listenr = UIEventListener.Get(obj);
                        // The skill id travels on the listener's parameter and is read back on
                        // click, so each icon opens the detail panel for its own skill, anchored
                        // to its own copy.
                        listenr.parameter = DiamondAry[i].skillId;
                        listenr.onClick = (_go) =>
                        {
                            UIEventListener clickedListener = _go.GetComponent<UIEventListener>();
                            if (clickedListener != null)
                            {
                                SkillDetailPanel.Open((int)clickedListener.parameter, TextManager.GetText_S(TextDef.common_owned), obj, 0);
                            }
                        };
                        j++;
                    }
                }
            }
        }

        cloneObj.SetActive(false);
    }
}
