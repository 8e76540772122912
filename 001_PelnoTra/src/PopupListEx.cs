/*
 * Turns a clickable sprite into a drop-down list. Clicking it loads a popup template, sizes it
 * from the item texts and builds one row per item. Picking a row copies its item into the Text
 * label, calls onSelectedDelegate with the text and index, and destroys the popup. OrgIndex
 * preselects an item once: Start shows it, and the next popup build marks that row and resets the
 * index to -1. No popup is built unless the object has a UISprite and Start found a child named
 * Text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupListEx : MonoBehaviour
{
    /// <summary>
    /// Row height and the gap between rows. count is how many rows fit in the visible area before
    /// the list clips.
    /// </summary>
    public int height = 50;
    public int offset = 5;
    public int count = 5;
    public List<string> items = new List<string>();
    /// <summary>
    /// Recomputed on each popup build from the widest item text.
    /// </summary>
    private int width = 150;
    /// <summary>
    /// Fractions of the row height. The Selected sprite is sized by slotRate and the Slot sprite by
    /// selectedRate.
    /// </summary>
    private float slotRate = 0.75f;
    private float selectedRate = 0.7f;
    private int borderBack = 10;
    private int borderText = 25;

    public enum Expanding
    {
        Up,
        Down,
    }

    public Expanding expanding = Expanding.Up;

    public delegate void SelectedDelegate(string str, int index);
    public SelectedDelegate onSelectedDelegate;

    private GameObject m_curSelected;
    /// <summary>
    /// -1 means no preselection.
    /// </summary>
    private int m_orgIndex = -1;

    private UILabel m_Text;

    public int OrgIndex
    {
        get { return m_orgIndex; }
        set { m_orgIndex = value; }
    }

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnOpen;
    }

	// Use this for initialization
	private void Start()
    {
        Transform text = transform.Find("Text");
        if (text == null)
        {
            return;
        }

        m_Text = text.GetComponent<UILabel>();

        if (m_orgIndex != -1)
        {
            m_Text.text = items[m_orgIndex];
        }
	}

    /// <summary>
    /// On first activation OnEnable runs before Start, so m_Text is still null and nothing happens.
    /// On later activations the label resets to the first item and the callback fires with index 0.
    /// </summary>
    private void OnEnable()
    {
        if (m_Text == null)
        {
            return;
        }

        if (m_Text != null)
        {
            m_Text.text = string.Empty;
            if (items.Count > 0)
            {
                m_Text.text = items[0];
                if (onSelectedDelegate != null)
                {
                    onSelectedDelegate(m_Text.text, 0);
                }
            }
        }
    }

    #region member method

    // 打开弹出面板
    private void OnOpen(GameObject go)
    {
        CreatePopUpList(null);
    }

    // 创建下拉列表
    private void CreatePopUpList(List<string> ary)
    {
        UISprite background = transform.GetComponent<UISprite>();
        if (background == null)
        {
            return;
        }

        if (m_Text == null)
        {
            return;
        }

        // 克隆界面模板
        Object obj = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/UIToos/PopupListPanel", null);
        if (obj == null)
        {
            return;
        }

        GameObject panel = Instantiate(obj) as GameObject;
        panel.name = "Panel";
        panel.transform.parent = transform;
        panel.transform.localScale = Vector3.one;
        panel.layer = gameObject.layer;
        
        int textWidth = 0;
        // Visible height covers all items if there are at most count, otherwise count rows.
        // Example: 8 items, count 5, height 50 and offset 5 give 275.
        int textHeight = items.Count <= count ? items.Count * (height + offset) : 
            ((height + offset) * count);

        Vector3 v3 = transform.transform.localPosition;
        float y = v3.y;
        if (expanding == Expanding.Up)
        {
            // Shifts the popup centre by half the summed heights plus 15, so the popup clears the
            // control. Example: a background of 40 and a list of 275 give 315 / 2 + 15 = 172 in
            // integer math.
            y += (background.height + textHeight) / 2 + 15;
        }
        else
        {
            y -= (background.height + textHeight) / 2 + 15;
        }

        panel.transform.localPosition = new Vector3(0, y, 0);

        var list = panel.transform.Find("List");
        var node = list.Find("Node");

        var nodeText = node.Find("Text").GetComponent<UILabel>();
        nodeText.font = m_Text.font;

        // Width starts at 0 and becomes the widest item text, measured with the control's font.
        width = 0;
        for (int idx = 0; idx < items.Count; idx ++)
        {
            nodeText.UpdateNGUIText();
            var vect2 = NGUIText.CalculatePrintedSize(items[idx]);
            textWidth = (int)vect2.x;
            if (width < textWidth)
            {
                width = textWidth;
            }
        }
        // Adds both background borders, room for the marker and both text borders. Example: text
        // 100 wide with height 50 gives 100 + 20 + 37 + 50 = 207.
        width = width + borderBack * 2 + (int)(height * slotRate) + borderText * 2;

        var back = panel.transform.Find("Back").GetComponent<UISprite>();
        UIEventListener.Get(back.gameObject).onClick = OnClosePanel;
        textWidth = width;
        textHeight = items.Count <= count ? items.Count * (height + offset) : (height + offset) * count;
        // The background is 30 larger than the clip region in each dimension, and clicks on it
        // outside the list close the popup.
        back.width = textWidth + 30;
        back.height = textHeight + 30;

        var lst = panel.transform.Find("List");
        var nodelist = lst.GetComponent<UIPanel>();
        nodelist.baseClipRegion = new Vector4(0, 0, textWidth, textHeight);

        var sborder = node.GetComponent<UISprite>();
        sborder.width = width;
        sborder.height = height;

        var selected = node.Find("Selected");
        textWidth = (int)(height * slotRate);
        var seleSprite = selected.GetComponent<UISprite>();
        seleSprite.width = textWidth;
        seleSprite.height = textWidth;

        // Both markers sit at the row's left edge, one border in plus half the marker size.
        var vn = new Vector3(-width / 2 + borderBack + height * slotRate / 2, 0, 0);
        selected.localPosition = vn;
        selected.gameObject.SetActive(false);

        var slot = node.Find("Slot");
        textWidth = (int)(height * selectedRate);
        var slotSprite = slot.GetComponent<UISprite>();
        slotSprite.width = textWidth;
        slotSprite.height = textWidth;
        slot.localPosition = vn;

        nodeText.transform.localPosition = new Vector3(slot.localPosition.x + textWidth, 0, 0);

        if (items.Count == 0)
        {
            node.gameObject.SetActive(false);
        }

        // Row 0 reuses the template node and the other rows are clones. Each row is named by its
        // index, which OnSelected parses back.
        for (int idx = 0; idx < items.Count; ++idx)
        {
            var tmp = node.gameObject;
            if (idx != 0)
            {
                tmp = Instantiate(node.gameObject) as GameObject;
            }
            
            tmp.name = idx.ToString();
            tmp.transform.parent = lst;
            // Rows start at the top of the clip region. Example: with w 275, height 50 and offset
            // 5, row 0 sits at 110 and row 1 at 55.
            tmp.transform.localPosition = new Vector3(0,
                (nodelist.baseClipRegion.w - height - offset) / 2 - idx * (height + offset), 0);
            tmp.transform.localRotation = Quaternion.identity;
            tmp.transform.localScale = Vector3.one;
            tmp.layer = gameObject.layer;

            // A row is marked when its text equals the current label, so the item shown now
            // appears ticked.
            tmp.transform.Find("Selected").gameObject.SetActive(m_Text.text == items[idx]);
            var text = tmp.transform.Find("Text").GetComponent<UILabel>();
            text.text = items[idx];
            text.UpdateNGUIText();
            text.width = (int)NGUIText.CalculatePrintedSize(text.text).x;
            text.transform.localPosition = nodeText.transform.localPosition;

            UIEventListener.Get(tmp).onClick += OnSelected;

            // The OrgIndex row becomes the current selection, then the index resets to -1, so
            // later builds mark rows only by label match.
            if (m_orgIndex != -1 && idx == m_orgIndex)
            {
                tmp.transform.Find("Selected").gameObject.SetActive(true);
                m_curSelected = tmp;
                m_orgIndex = -1;
            }
        }
    }

    private void OnClosePanel(GameObject go)
    {
        var back = go.GetComponent<UISprite>();

        // Uses the same outside-the-background test as a touch offset scaled to UI units: a touch
        // beyond half the width or height destroys the popup.
        Vector3 v3 = UICamera.currentTouch.pos;
        v3 -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(back.transform.position);
        v3 *= UIRoot.GetPixelSizeAdjustment(gameObject);
        if (System.Math.Abs(v3.x) * 2 > back.width || System.Math.Abs(v3.y) * 2 > back.height)
        {
            Destroy(transform.Find("Panel").gameObject);
        }
    }

    private void OnSelected(GameObject go)
    {
        // Clicking the row that is already selected does nothing, and the popup stays open.
        if (m_curSelected == go)
        {
            return;
        }

        // 取消上一个选中的项
        if (m_curSelected != null)
        {
            m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
        }

        m_curSelected = go;

        if (m_curSelected != null)
        {
            m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            // The row name is its item index, set when the row was built.
            int index = int.Parse(go.name);
            m_Text.text = items[index];
            if (onSelectedDelegate != null)
            {
                onSelectedDelegate(m_Text.text, index);
            }
            // The next click on the control builds a new popup.
            Destroy(transform.Find("Panel").gameObject);
        }
    }

    #endregion
}
