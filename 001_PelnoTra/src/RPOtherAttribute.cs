/*
 * Builds an attribute panel with a horizontally snapping list and helpers that add labelled rows.
 * Awake attaches scroll and spring components to the list and snaps it to whole item widths after
 * each drag. ComponentStart caches the Offset node and the PropertyClone template with its two
 * labels. InitAwake and InitMount read that cache, so they must run after ComponentStart;
 * InitMount adds its rows through SetAttribute, which fills the template's labels and copies it.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;
using PelroTo;

public class RPOtherAttribute : UIScene
{
    /// <summary>
    /// Cached by ComponentStart and read by InitAwake, InitMount and SetAttribute.
    /// </summary>
    Transform offsetTrs;
    GameObject m_property;
    UILabel m_propertyName;
    UILabel m_propertyValue;

    /// <summary>
    /// itemWidth is the page width used by the snap in Awake; propsSpace is the vertical gap
    /// between attribute rows.
    /// </summary>
    const float itemWidth = 295f;
    const float propsSpace = 38f;

    public void ComponentStart(GS2U_LookRPInfo_Result info)
    {
        offsetTrs = transform.FindChild("Property/List/Offset");
        m_property = transform.FindChild("Property/PropertyClone").gameObject;
        m_propertyName = m_property.transform.FindChild("Name").GetComponent<UILabel>();
        m_propertyValue = m_property.transform.FindChild("Value").GetComponent<UILabel>();
        m_property.SetActive(true);

        m_property.SetActive(false);
    }

    void Awake()
    {
        GameObject list = transform.FindChild("Property/List").gameObject;
        UIScrollView scrollView = list.RequireComponent<UIScrollView>();
        SpringPanel springPanel = list.RequireComponent<SpringPanel>();
        UIPanel panel = list.GetComponent<UIPanel>();


        scrollView.onDragFinished = new UIScrollView.OnDragNotification(() =>
        {
            // Rounds the clip x to a multiple of itemWidth by adding 0.5 and truncating: x = 400
            // gives 1.36 + 0.5, truncated to 1, so the spring targets -295; x = 500 gives 2 and
            // -590.
            var x = (int)(panel.finalClipRegion.x / itemWidth + 0.5f) * itemWidth;
            springPanel.target = new Vector3(-x, 0, 0);
            springPanel.enabled = true;
        });
    }

    /// <summary>
    /// Only the level label of the Awake section is written here.
    /// </summary>
    void InitAwake(int level)
    {
        Transform trs = offsetTrs.FindChild("Awake");
        GameObject listObj = trs.FindChild("Attribute").gameObject;

        SetLevel(trs, level);
    }

    void InitMount(int level, int count)
    {
        Transform trs = offsetTrs.FindChild("Mount");
        GameObject listObj = trs.FindChild("Attribute").gameObject;

        int index = 0;
        // The mount count takes index 0, so property rows follow below it.
        SetAttribute(listObj, TextManager.GetText_S(TextDef.common_RPOtherAttribute_MountCount), count.ToString(), ref index);
        // Property rows come from the mount config for this level; a null config leaves only the
        // count row, and properties not in BattlePropInfo use no slot.
        Database.Mount mount = MountDatas.datas.config(level);
        if (mount != null)
        {
            Database.Mount.TProperty[] props = mount.pros;
            for (int i = 0; i < mount.pros.Length; i++)
            {
                BattlePropInfo battleDb = BattlePropInfo.Get(props[i].m_type);
                if (null != battleDb)
                    SetAttribute(listObj, battleDb.desc, UIData.GetAttributrInfo(battleDb.display, props[i].m_val, props[i].m_opt != 0), ref index);
            }
        }

        SetLevel(trs, level);
    }

    void SetLevel(Transform trs, int level)
    {
        trs.FindChild("Level").GetComponent<UILabel>().text = level.ToString();
    }

    /// <summary>
    /// Returns null and leaves index unchanged when name or value is null or empty; otherwise the
    /// copy sits propsSpace times index below the top and index advances, so the third added row
    /// lands at y = -76.
    /// </summary>
    GameObject SetAttribute(GameObject parent, string name, string value, ref int index)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
            return null;

        m_propertyName.text = name;
        m_propertyValue.text = value;
        GameObject obj = NGUITools.AddChild(parent, m_property);
        if (obj != null)
        {
            obj.transform.localPosition = new Vector3(0, -propsSpace * index, 0);
            index++;
        }

        return obj;
    }
}
