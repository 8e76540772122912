 /*
  * Builds a popup list of selectable buttons. SetSelectItemList creates one item prefab per entry
  * and gives it a label, a click handler and attached data, then ResetPos resizes the background
  * and stacks the items from the top down. Awake must run first, because it caches the child nodes
  * and the starting background height and close-button Y that resizing works from.
  */
 using UnityEngine;
using System.Collections.Generic;

using Common;

public class SelectBtnPanel : UIScene
{
    /// <summary>
    /// Padding above and below the item stack, so the background is twice this plus the items'
    /// total height.
    /// </summary>
    const float m_bgHalfSpare = 15f;

    float m_initBgHeight;
    float m_initCloseBtnY;

    float m_selectItemHeight; // 选择项是单个高度

    Transform m_btnPoint;
    UISprite m_bg;
    Transform m_closeBtn;

    private void Awake()
    {
        Transform offset = transform.Find("Anchor/Offset");
        m_btnPoint = offset.Find("BtnPoint");
        m_bg = offset.Find("Bg").GetComponent<UISprite>();
        m_closeBtn = offset.Find("Close");

        // These starting values are the baseline that lets ResetPos move the close button by half
        // the background's growth, keeping it on the top edge.
        m_initBgHeight = m_bg.height;
        m_initCloseBtnY = m_closeBtn.localPosition.y;

        UIEventListener.Get(m_closeBtn.gameObject).onClick += Close;
    }

    void Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    void ClearSelectItem()
    {
        // Iterates backward because detaching a child shifts the later indices, and detaching
        // empties the parent at once even though Destroy finishes later.
        for (int i = m_btnPoint.childCount - 1; i >= 0; i--)
        {
            Transform child = m_btnPoint.GetChild(i);

            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Any list may be null or shorter than num. A missing entry gives an item with the prefab's
    /// label, no handler or no data. A num of zero or less does nothing.
    /// </summary>
    public void SetSelectItemList(int num, List<string> descList, List<UIEventListener.VoidDelegate> callBackList, List<object> holdDataList)
    {
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                string desc = null;
                UIEventListener.VoidDelegate callBack = null;
                object holdData = null;

                if (descList != null && descList.Count > i)
                {
                    desc = descList[i];
                }

                if (callBackList != null && callBackList.Count > i)
                {
                    callBack += callBackList[i];
                }
                if (holdDataList != null && holdDataList.Count > i)
                {
                    holdData = holdDataList[i];
                }

                SetSelectItem(desc, callBack, holdData);
            }

            ResetPos(num);
        }
    }

    void SetSelectItem(string desc, UIEventListener.VoidDelegate callBack, object holdData)
    {
        Object asset = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/SelectBtnPanel/SelectItem", null);

        if (asset != null)
        {
            GameObject item = Object.Instantiate(asset) as GameObject;

            item.transform.parent = m_btnPoint;
            item.transform.localScale = new Vector3(1, 1, 1);

            // Only the first item sets the height. If it has no BoxCollider, the height stays 0
            // and items overlap.
            if (m_selectItemHeight == 0)
            {
                BoxCollider bc = item.GetComponent<BoxCollider>();

                if (bc != null)
                {
                    m_selectItemHeight = bc.size.y;
                }
            }

            if (desc != null)
            {
                item.transform.Find("Label").GetComponent<UILabel>().text = desc;
            }

            if (callBack != null)
            {
                UIEventListener.Get(item).onClick += callBack;
            }

            if (holdData != null)
            {
                UICustomDataHolder.Get(item).data = holdData;
            }
        }
    }

    void ResetPos(int num)
    {
        // Example: 3 items of height 40 give 15*2 + 3*40 = 150.
        m_bg.height = (int)(m_bgHalfSpare * 2 + num * m_selectItemHeight);

        Vector3 closeV3 = m_closeBtn.transform.localPosition;

        m_closeBtn.transform.localPosition = new Vector3(
            closeV3.x, 
            (m_bg.height - m_initBgHeight) / 2f + m_initCloseBtnY,
            closeV3.z);

        // Centre of the top item. For height 150 this is 150/2 (integer) - 15 - 20 = 40, so the
        // items sit at 40, 0 and -40.
        float posY = m_bg.height / 2 - m_bgHalfSpare - m_selectItemHeight / 2f;

        for (int i = 0; i < m_btnPoint.childCount; i++)
        {
            Transform child = m_btnPoint.GetChild(i);
            Vector3 childV3 = child.transform.localPosition;

            child.transform.localPosition = new Vector3(childV3.x, posY - i * m_selectItemHeight, 0);
        }
    }
}
