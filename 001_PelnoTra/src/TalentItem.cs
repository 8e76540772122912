/*
 * Shows one talent slot: SetData stores the talent rows and server info, then InitData writes the
 * level into the Label child and sets the icon child from the skill row named by the prop's Icon.
 */
using UnityEngine;

public class TalentItem : MonoBehaviour {
    public Database.TalentExp m_Te = null;  //天赋数据
    public Database.TalentProp m_tp = null;
	public Network.Messages.TalentInfo m_talentInfo = null;
    // Use this for initialization
    void Start () {
        
    }

    public void SetData(Database.TalentExp te = null, Database.TalentProp tp = null, Network.Messages.TalentInfo talentInfo = null)
    {
        m_Te = te;
        m_tp = tp;
		m_talentInfo = talentInfo;
        InitData();
    }
    public void InitData()
    {
        // Nothing is drawn when both talent rows are missing.
        if (m_Te == null && m_tp == null) return;
        GameObject go = null;
        go = gameObject.transform.Find("Label").gameObject;
        // With no exp row the level shows 0; with one, the level comes from the server talent
        // info.
        if (m_Te == null)
            go.GetComponent<UILabel>().text = "0" + string.Empty;
        else
            go.GetComponent<UILabel>().text = m_talentInfo.m_level + string.Empty;

        go = gameObject.transform.Find("icon").gameObject;
        UIResourPath.SetAllIcon(ResourceType.Skill, go.GetComponent<UISprite>(), Database.Skill.Get(m_tp.Icon).SkillIcon.ToString());
    }



    void Destroy()
    {
        m_Te = null;
        m_tp = null;
    }
}
