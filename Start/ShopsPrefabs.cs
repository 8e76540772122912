// Part of the start program (the engine's part): the shops' prefabs that a placeholder cannot stand
// for alone. Each is the placeholder tree Resources.Load gives, with the children the code counts
// before it looks them up, and the behaviours and references the prefab itself carries.
using UnityEngine;

public static class ShopsPrefabs
{
    public static void Register()
    {
        // The secret shop counts its item slots (itemPanel_0, ...) under ListPanel.
        Prefab("UI/Panel/SecretShop/SecretShop", "Anchor/Offset/ListPanel/itemPanel_0", "Anchor/Offset/ListPanel/itemPanel_1");
        // The treasure tower's reward slots are the children of rewardItem.
        Prefab("UI/Panel/LotterydrawPanel/LotterydrawPanel", "Offset/rewardItem/0", "Offset/rewardItem/1", "Offset/rewardItem/2");
        // The NPC store's grid clones its targetItem for each of the goods.
        GameObject npcShop = Prefab("UI/Panel/NPCShopPanel/NPCShopPanel", "Anchor/Offset/Package/Panel/Sprite/Item");
        Transform grid = npcShop.transform.Find("Anchor/Offset/Package/Panel/Sprite");
        grid.gameObject.AddComponent<ShopPropItem>().targetItem = grid.Find("Item").gameObject;
        // The recharge events' tab list clones its first child. An event's page is made from the
        // OptActivity template, which must not carry the page's behaviour before the panel adds it
        // (a placeholder would supply it), so it is a plain tree: its labels and the tier template.
        GameObject recharge = Prefab("UI/Panel/RechargeActivity/RechargeActivityPanel", "Anchor/Activities/List/Grid/0", "Anchor/Prefab");
        Tree("UI/Panel/RechargeActivity/OptActivity", recharge.transform.Find("Anchor/Prefab"), "Time:UILabel", "Content:UILabel",
            "Recharge", "Rewards/List/Grid:UIGrid", "Rewards/List/Grid/0/Condition:UILabel", "Rewards/List/Grid/0/Amount:UILabel",
            "Rewards/List/Grid/0/Get", "Rewards/List/Grid/0/List/Grid");
        // The gem window's inlay page.
        Prefab("UI/Panel/Diamond/DiamondPanel", "Anchor/Offset/Inlay").transform.Find("Anchor/Offset/Inlay").gameObject.AddComponent<Diamond.DiamondInlayPanel>();
        // The trade window's pages: buying for gold, for diamonds (told by its parent's name), and selling.
        GameObject bussy = Prefab("UI/Panel/Bussiness/BussyPanel", "Anchor/Offset/ContentGold/Buy", "Anchor/Offset/ContentDiamond/Buy",
            "Anchor/Offset/ContentSell/Sell");
        bussy.transform.Find("Anchor/Offset/ContentGold/Buy").gameObject.AddComponent<Bussiness.BussyBuyPanel>();
        bussy.transform.Find("Anchor/Offset/ContentDiamond/Buy").gameObject.AddComponent<Bussiness.BussyBuyPanel>();
        bussy.transform.Find("Anchor/Offset/ContentSell/Sell").gameObject.AddComponent<Bussiness.BussySellPanel>();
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
                Transform child = node.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.parent = node;
                }
                node = child;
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

    static GameObject Prefab(string path, params string[] children)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        foreach (string child in children)
        {
            prefab.transform.Find(child);
        }
        Resources.Register(path, prefab);
        return prefab;
    }
}
