/*
 * Shows a pop-up of main-menu shortcuts for getting an item. CheckItemAndJump counts the item in
 * the backpack; a negative id means a negated wealth type. If the count is short, ItemJump opens
 * the panel, choosing the Item table for ids below 30000 and the Equipment table otherwise.
 * SetBaseInfo clones one icon per active menu row 130 apart and centers the row. Clicking an icon
 * closes this panel, ImproveForcePanel and the named panels, then runs the menu function.
 */
using Locale;
using UnityEngine;
using Common;
using ImproveFoece;
using Goods;
using Database;

public class ItemJumpPanel : UIScene
{
    private Transform offsetTrs;
    private UILabel itemName;
    private GameObject parent;
    private GameObject clone;
    private UISprite iconSpr;
    private UILabel iconName;
    private UISprite bgSpr;
    private Vector3 rowShift;

    /// <summary>
    /// Reuses an existing instance by reactivating it instead of opening a second one.
    /// </summary>
    public static ItemJumpPanel Open()
    {
        ItemJumpPanel main = Singleton<UIManager>.Instance.FindUISceneByType<ItemJumpPanel>();
        if (main == null)
        {
            main = Singleton<UIManager>.Instance.OpenScene<ItemJumpPanel>("UI/Panel/UIToos/ItemJumpPanel", true, true);
        }
        else
        {
            main.gameObject.SetActive(true);
        }

        return main;
    }

    /// <summary>
    /// 检测物品是否足够，不够跳转
    /// </summary>
    /// <param name="itemId">道具</param>
    /// <param name="panelName">打开的Panel名称</param>
    /// <returns>false：足够，true：不够，尝试跳转</returns>
    public static bool CheckItemAndJump(int itemId, int needNum, params UIPanelName[] panelName)
    {
        // Example: itemId -3 counts wealth type 3, then becomes that wealth's item id for the jump
        // and the prompt.
        uint ItemNum = 0;
        if (itemId > 0)
        {
            ItemNum = (uint)BackpackInfoManager.GetItemNum(0, itemId, false);
        }
        else
        {
            ItemNum = (uint)BackpackInfoManager.GetItemNum(1, -itemId, true);
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }

        // uint and int compare as long, so a needNum of zero or below never counts as short. The
        // method returns true whenever the count is short, whether or not a jump panel opened.
        if (ItemNum < needNum)
        {
            // With no usable jump, a not-enough prompt shows the item's name; the text is empty if
            // the item row is missing.
            if (!ItemJump(itemId, panelName))
            {
                Database.Item ItemConfData = Database.Item.Get(itemId);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, ItemConfData != null ? string.Format(TextManager.GetText_S(TextDef.notEnough), ItemConfData.name) : string.Empty, null, null, 0, MsgPriority.Low);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 道具不够，尝试跳转
    /// </summary>
    /// <param name="itemId">道具</param>
    /// <param name="panelName">打开的Panel名称</param>
    /// <returns>true：成功跳转，false：不存在跳转配置</returns>
    public static bool ItemJump(int itemId, params UIPanelName[] panelNames)
    {
        bool result = false;

        if (itemId < 0)
        {
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }

        if (itemId < 30000)
        {
            var item = Database.Item.Get(itemId);
            if (item != null)
            {
                var jumpInfoViecw = item.ItemJump;
                if (jumpInfoViecw != null)
                {
                    ItemJumpPanel panel = Open();
                    if (panel != null)
                    {
                        result = panel.SetJumpInfo(item, panelNames);
                    }
                }
            }
        }
        else
        {
            var item = Database.Equipment.Get(itemId);
            if (item != null)
            {
                var jumpInfoViecw = item.ItemJump;
                if (jumpInfoViecw != null)
                {
                    ItemJumpPanel panel = Open();
                    if (panel != null)
                    {
                        result = panel.SetEquipInfo(item, panelNames);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Runs on every Set call. onClick is assigned, not added, so only one close handler remains.
    /// </summary>
    private void InitComponent()
    {
        offsetTrs = transform.FindChild("Anchor/Offset");
        itemName = offsetTrs.FindChild("ItemName").GetComponent<UILabel>();
        parent = offsetTrs.FindChild("Tips").gameObject;
        clone = parent.transform.FindChild("Clone").gameObject;
        iconSpr = clone.GetComponent<UISprite>();
        iconName = clone.transform.FindChild("Label").GetComponent<UILabel>();
        bgSpr = offsetTrs.FindChild("Bg").GetComponent<UISprite>();
        UIEventListener.Get(offsetTrs.FindChild("CloseBtn").gameObject).onClick = (go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };
    }

    private bool SetJumpInfo(Database.Item itemDb, params UIPanelName[] panelNames)
    {
        int[,] jumpInfo;
        if ((itemDb == null) || ((jumpInfo = itemDb.ItemJump) == null))
        {
            return false;
        }
        InitComponent();
        itemName.text = itemDb.name;
        itemName.color = GoodsValue.GetColor(itemDb.quality);
        return SetBaseInfo(jumpInfo, panelNames);
    }

    private bool SetEquipInfo(Database.Equipment itemDb, params UIPanelName[] panelNames)
    {
        int[,] jumpInfo;
        if ((itemDb == null) || ((jumpInfo = itemDb.ItemJump) == null))
        {
            return false;
        }
        InitComponent();
        itemName.text = itemDb.Name;
        itemName.color = GoodsValue.GetColor(itemDb.QualityType);
        return SetBaseInfo(jumpInfo, panelNames);
    }

    /// <summary>
    /// Each row of info holds a MainMenu id in column 0 and a parameter in column 1. Old clones are
    /// removed, the earlier centering shift is undone, the active rows are laid out, and a new
    /// shift is computed.
    /// </summary>
    private bool SetBaseInfo(int[,] info, params UIPanelName[] panelNames)
    {
        bool result = false;
        
        for (int c = parent.transform.childCount - 1; c >= 0; c--)
        {
            GameObject child = parent.transform.GetChild(c).gameObject;
            if (child != clone)
            {
                Destroy(child);
            }
        }
        parent.transform.localPosition += rowShift;
        clone.SetActive(true);
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < info.GetLength(0); i++)
        {
            var menuDb = Database.MainMenu.Get(info[i, 0]);
            if (menuDb != null && MainMenuPanel.IsMenuActive(menuDb.type, menuDb.Parameters))
            {
                // The icon and label are set on the template just before cloning, so each clone
                // copies its own row's values.
                UIResourPath.SetAllSprite(ResourceType.MainMenu, iconSpr, "MenuIcon_" + menuDb.icon);
                iconName.text = menuDb.Name;
                GameObject simple = NGUITools.AddChild(parent, clone);
                if (simple != null)
                {
                    UIEventListener listener = UIEventListener.Get(simple);
                    // The handler reads the row back from the listener's parameter when clicked.
                    listener.parameter = i;
                    UIEventListener.Get(simple).onClick = (_go) =>
                    {
                        int index = (int)UIEventListener.Get(_go).parameter;
                        Singleton<UIManager>.Instance.CloseScene(this, true);
                        ImproveForcePanel improvePanel = Singleton<UIManager>.Instance.FindUISceneByType<ImproveForcePanel>();
                        if (improvePanel != null)
                        {
                            Singleton<UIManager>.Instance.CloseScene(improvePanel, true);
                        }

                        for (int j = 0; j < panelNames.Length; j++)
                        {
                            var scene = Singleton<UIManager>.Instance.FindUISceneByTypeName(panelNames[j].ToString());
                            if (scene != null)
                            {
                                Singleton<UIManager>.Instance.CloseScene(scene, true);
                            }
                        }
                        // Column 0 is cast to TMenuType and column 1 is passed as the menu
                        // parameter.
                        MainMenuPanel.MainMenuFunc((TMenuType)info[index,0],info[index,1]);

                    };
                    simple.transform.localPosition = pos;
                    pos.x += 130;
                }
            }
        }
        // pos is still zero only when no row was active. The prompt then appears, the panel
        // closes, and false is returned.
        if (pos == Vector3.zero)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_getPathFail), null, null, 0, MsgPriority.Low);
            Singleton<UIManager>.Instance.CloseScene(this, true);
            result = false;
        }
        else
        {
            result = true;
        }
        clone.SetActive(false);
        // Example: 3 icons leave pos.x at 390, giving width 430. The shift becomes (130, 0, 0), so
        // icons at 0, 130 and 260 sit centered from -130 to 130. One icon gives a width of 300 and
        // no shift.
        int width = (int)pos.x + 40;
        bgSpr.width = width <= 300 ? 300 : width;

        pos.x -= 130;
        rowShift = pos / 2;
        parent.transform.localPosition -= rowShift;
        return result;
    }
}
