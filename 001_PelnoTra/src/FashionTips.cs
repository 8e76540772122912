/*
 * Fills a fashion-item tip pop-up for a given career. SetTopInfo sets the icon, name, quality,
 * type and time text. SetPanelInfo stacks the description and source blocks downward and sizes the
 * background, and TipsSet then positions the pop-up beside posObj. A click on the pop-up or its
 * close button closes the scene.
 */
using UnityEngine;
using Common;
using UICommon;
using Fashion;
using Game;

public class FashionTips : UIScene
{
    /// <summary>
    /// Gap in UI units between the divider line and the panel.
    /// </summary>
    [HideInInspector]
    const int space = 10;

    /// <summary>
    /// Local y of the divider line, the origin of the panel layout.
    /// </summary>
    float topY;
    /// <summary>
    /// Icon clone from the last SetInfo, destroyed before a new one is made.
    /// </summary>
    GameObject m_item;

    Transform offsetTrs;
    UISprite m_backGround;
    Transform m_panel;
    BoxCollider m_panelDragBox;

    Transform m_sourceTitle;
    UISprite m_descSpr;
    UILabel m_descLab;
    UISprite m_sourceSpr;
    UILabel m_sourceLab;

    UILabel m_tipsName;
    GameObject m_itemParent;
    UILabel m_quality;
    UILabel m_type;
    UILabel m_timeLimit;

    void Awake()
    {
        offsetTrs = transform.FindChild("Anchor/Offset");
        m_backGround = offsetTrs.FindChild("Background").GetComponent<UISprite>();
        m_panel = offsetTrs.FindChild("Panel");
        m_panelDragBox = offsetTrs.FindChild("DragPanel").GetComponent<BoxCollider>();

        m_sourceTitle = m_panel.FindChild("Title");
        m_descSpr = m_panel.FindChild("Desc").GetComponent<UISprite>();
        m_descLab = m_panel.FindChild("Desc/Text").GetComponent<UILabel>();
        m_sourceSpr = m_panel.FindChild("Source").GetComponent<UISprite>();
        m_sourceLab = m_panel.FindChild("Source/Text").GetComponent<UILabel>();

        Transform topTrs = offsetTrs.FindChild("Top");
        m_tipsName = topTrs.FindChild("Name").GetComponent<UILabel>();
        m_itemParent = topTrs.FindChild("ItemPic").gameObject;
        m_quality = topTrs.FindChild("Quality").GetComponent<UILabel>();
        m_type = topTrs.FindChild("Type").GetComponent<UILabel>();
		m_timeLimit = topTrs.FindChild ("TimeLimit").GetComponent<UILabel>();

        topY = offsetTrs.FindChild("Line").transform.localPosition.y;

        UIEventListener.Get(offsetTrs.FindChild("ButtonClose").gameObject).onClick = (_go)=> Singleton<UIManager>.Instance.CloseScene(this);
        UIEventListener.Get(gameObject).onClick = (_go) => Singleton<UIManager>.Instance.CloseScene(this);
    }

    public void SetInfo(GameObject posObj, int career, FashionData data)
    {
        // Null data leaves the pop-up unchanged; the background is sized before TipsSet positions
        // it.
        if (data != null)
        {
            SetTopInfo(career, data);
            SetPanelInfo(career, data);
            TipsSet.SetPos(posObj, offsetTrs, m_backGround);
        }
    }

	void SetTopInfo(int career, FashionData data)
	{
        if (m_item != null)
        {
            DestroyImmediate(m_item);
        }

        m_item = ItemSet.SetFashion(m_itemParent, data, career);
		// Name and description arrays are indexed by career, so career must be a valid index.
		m_tipsName.text = data.Name[career];
		m_timeLimit.text = data.TimeDes;
		m_quality.text = Goods.GoodsValue.GetQualityName(data.Quality);
		m_type.text = Goods.GoodsValue.GetEquipType(career, (int)data.FashionType - 6);
	}

    void SetPanelInfo(int career, FashionData data)
    {
        // height runs negative as blocks are added. Example: description, title and source sprites
        // of 60, 30 and 80 take it to -60, -90 and -170.
        float height = 0;
        m_panel.transform.localPosition = new Vector3(0, topY - space, 0);
        SetLabelAndSprite(data.Descrip[career], m_descLab, m_descSpr, ref height);
        SetLabelPos(m_sourceTitle, ref height);
        height -= m_sourceTitle.GetComponent<UISprite>().height;
        SetLabelPos(m_sourceSpr.transform, ref height);
        SetLabelAndSprite(data.OriginDes, m_sourceLab, m_sourceSpr, ref height);

        // Example: topY -100 and height -170 give a background of -(-100 - 20 - 170) = 290.
        m_backGround.height = -(int)(topY -space*2 + height);
    }

    void SetLabelAndSprite(string desc, UILabel lab, UISprite spr, ref float y)
    {
        // The sprite is 20 taller than the wrapped text, and y moves down by the sprite height.
        lab.text = desc;
        spr.height = lab.height + 20;
        y -= spr.height;
    }

    void SetLabelPos(Transform trs, ref float y)
    {
        trs.localPosition = new Vector3(0, y , 0);
    }
}
