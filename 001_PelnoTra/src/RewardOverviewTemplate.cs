/*
 * Fills one row of an activity reward overview from an Activitylist record: the name label, a star
 * count for each reward category and, for even ids, a striped background across all nine cells.
 * Awake caches the cells and renders at once, so m_activitylist must already be assigned, through
 * SetData or the serialized field, before Awake runs. Calling SetData later does not redraw the
 * row.
 */
using Database;
using UnityEngine;

public class RewardOverviewTemplate : UIScene
{
    public Activitylist m_activitylist;

    private UILabel m_activityName;
    private GameObject m_activityGoldstar;
    private GameObject m_diamondstar;
    private GameObject m_expstar;
    private GameObject m_honourstar;
    private GameObject m_goddessstar;
    private GameObject m_petstar;
    private GameObject m_strengthenstar;
    private GameObject m_gemstar;

	// Use this for initialization
	protected void Awake () 
    {
        m_activityName = transform.Find("activityName/Label").GetComponent<UILabel>();
        m_activityGoldstar = transform.Find("activityGold/star").gameObject;
        m_diamondstar = transform.Find("diamond/star").gameObject;
        m_expstar = transform.Find("exp/star").gameObject;
        m_honourstar = transform.Find("honour/star").gameObject;
        m_goddessstar = transform.Find("goddess/star").gameObject;
        m_petstar = transform.Find("pet/star").gameObject;
        m_strengthenstar = transform.Find("strengthen/star").gameObject;
        m_gemstar = transform.Find("gem/star").gameObject;

        InitContent();
	}

    private void InitContent()
    {
        m_activityName.text = m_activitylist.name;

        SetStar(m_activitylist.gold, m_activityGoldstar);
        SetStar(m_activitylist.diamond, m_diamondstar);
        SetStar(m_activitylist.exp, m_expstar);
        SetStar(m_activitylist.honour, m_honourstar);
        SetStar(m_activitylist.goddess, m_goddessstar);
        SetStar(m_activitylist.pet, m_petstar);
        SetStar(m_activitylist.strengthen, m_strengthenstar);
        SetStar(m_activitylist.gem, m_gemstar);

        //双数行背景色
        if(m_activitylist.id % 2 == 0)
        {
            SetBackgroundColor(m_activityName.gameObject.transform.parent.gameObject);
            SetBackgroundColor(m_activityGoldstar.transform.parent.gameObject);
            SetBackgroundColor(m_diamondstar.transform.parent.gameObject);
            SetBackgroundColor(m_expstar.transform.parent.gameObject);
            SetBackgroundColor(m_honourstar.transform.parent.gameObject);
            SetBackgroundColor(m_goddessstar.transform.parent.gameObject);
            SetBackgroundColor(m_petstar.transform.parent.gameObject);
            SetBackgroundColor(m_strengthenstar.transform.parent.gameObject);
            SetBackgroundColor(m_gemstar.transform.parent.gameObject);
        }
    }

    private void SetStar(int star, GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // Activates the first star children, up to however many exist. For example, star 3 with
        // five children turns on children 0 to 2. No star is ever hidden here, so the prefab's
        // stars must start inactive.
        for (int i = 0; i < star && i < go.transform.childCount; i++)
        {
            go.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    private void SetBackgroundColor(GameObject go)
    {
        // Each cell must have a child named Background that holds a UISprite.
        UISprite sprite = go.transform.FindChild("Background").gameObject.GetComponent<UISprite>();
        sprite.spriteName = "Pr_Slot2_c1"; //斑马纹背景
    }

    public void  SetData(Activitylist activitylist)
    {
        m_activitylist = activitylist;
    }
}
