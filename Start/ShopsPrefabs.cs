// Part of the start program (the engine's part): the shops' prefabs that a placeholder cannot stand
// for alone. Each is the placeholder tree Resources.Load gives, with the children the code counts
// before it looks them up, and the behaviours and references the prefab itself carries.
using UnityEngine;

public static class ShopsPrefabs
{
    public static void Register()
    {
        // The secret shop counts its item slots (itemPanel_0, ...) under ListPanel.
        StartPrefabs.Prefab("UI/Panel/SecretShop/SecretShop", "Anchor/Offset/ListPanel/itemPanel_0", "Anchor/Offset/ListPanel/itemPanel_1");
        // The treasure tower's reward slots are the children of rewardItem.
        StartPrefabs.Prefab("UI/Panel/LotterydrawPanel/LotterydrawPanel", "Offset/rewardItem/0", "Offset/rewardItem/1", "Offset/rewardItem/2");
        // The NPC store's grid clones its targetItem for each of the goods.
        const string npcShop = "UI/Panel/NPCShopPanel/NPCShopPanel";
        StartPrefabs.Prefab(npcShop, "Anchor/Offset/Package/Panel/Sprite/Item");
        ShopPropItem grid = StartPrefabs.Add<ShopPropItem>(npcShop, "Anchor/Offset/Package/Panel/Sprite");
        grid.targetItem = grid.transform.Find("Item").gameObject;
        // The recharge events' tab list clones its first child. An event's page is made from the
        // OptActivity template, which must not carry the page's behaviour before the panel adds it
        // (a placeholder would supply it), so it is a plain tree: its labels and the tier template.
        GameObject recharge = StartPrefabs.Prefab("UI/Panel/RechargeActivity/RechargeActivityPanel", "Anchor/Activities/List/Grid/0", "Anchor/Prefab");
        Tree("UI/Panel/RechargeActivity/OptActivity", recharge.transform.Find("Anchor/Prefab"), "Time:UILabel", "Content:UILabel",
            "Recharge", "Rewards/List/Grid:UIGrid", "Rewards/List/Grid/0/Condition:UILabel", "Rewards/List/Grid/0/Amount:UILabel",
            "Rewards/List/Grid/0/Get", "Rewards/List/Grid/0/List/Grid");
        // The gem window's inlay page.
        const string diamond = "UI/Panel/Diamond/DiamondPanel";
        StartPrefabs.Prefab(diamond);
        StartPrefabs.Add<Diamond.DiamondInlayPanel>(diamond, "Anchor/Offset/Inlay");
        // The trade window's pages: buying for gold, for diamonds (told by its parent's name), and selling.
        const string bussy = "UI/Panel/Bussiness/BussyPanel";
        StartPrefabs.Prefab(bussy);
        StartPrefabs.Add<Bussiness.BussyBuyPanel>(bussy, "Anchor/Offset/ContentGold/Buy");
        StartPrefabs.Add<Bussiness.BussyBuyPanel>(bussy, "Anchor/Offset/ContentDiamond/Buy");
        StartPrefabs.Add<Bussiness.BussySellPanel>(bussy, "Anchor/Offset/ContentSell/Sell");
        // Each buy page's search name is typed into an input.
        StartPrefabs.Add<UIInput>(bussy, "Anchor/Offset/ContentGold/Buy/SearchBar/Name/NameInput");
        StartPrefabs.Add<UIInput>(bussy, "Anchor/Offset/ContentDiamond/Buy/SearchBar/Name/NameInput");
        // The toggles each prefab groups (one on at a time): the mall's tabs, the mall detail's
        // diamonds or bound diamonds, and the trade sale's gold or diamonds.
        Group("UI/Panel/Shop/ShopPanel", 1, "Anchor/Offset/Option/1", "Anchor/Offset/Option/2", "Anchor/Offset/Option/3", "Anchor/Offset/Option/4");
        Group("UI/Panel/Shop/ShopDetailPanel", 2, "Anchor/Offset/Choice/1", "Anchor/Offset/Choice/2");
        Group(bussy, 3, "Anchor/Offset/ContentSell/Sell/panelL/tradeType/1", "Anchor/Offset/ContentSell/Sell/panelL/tradeType/2");
    }

    /// <summary>The toggles at those paths of the prefab, in one group.</summary>
    internal static void Group(string prefab, int group, params string[] toggles)
    {
        StartPrefabs.Prefab(prefab);
        foreach (string toggle in toggles)
        {
            StartPrefabs.Add<UIToggle>(prefab, toggle).group = group;
        }
    }

    /// <summary>A plain tree (only the children and components named, "path:Component"), put under parent.</summary>
    static void Tree(string path, Transform parent, params string[] entries)
    {
        GameObject root = new GameObject(System.IO.Path.GetFileName(path));
        foreach (string entry in entries)
        {
            string[] parts = entry.Split(':');
            Transform node = root.transform;
            foreach (string name in parts[0].Split('/'))
            {
                node = Common.UnityUtils.RequireChildTransform(node, name);
            }
            if (parts.Length > 1)
            {
                node.gameObject.AddComponent(typeof(UIWidget).Assembly.GetType(parts[1]));
            }
        }
        // Registered, the tree is taken out of the scene as an asset is.
        Resources.Register(path, root);
        root.transform.parent = parent;
    }
}
