// Part of the start program (the engine's part): the prefabs the client loads are engine assets that
// are not shipped, so each loads as a placeholder that makes the children and components looked up
// on it. One lookup is not made on a prefab: UIManager.Initialize finds the UI root's canvas with
// FindObjectsOfType, so the canvas is put into the UIRoot prefab here; and nothing looks up the UI's
// sound player (NGUIEventListener, which plays the sounds the UI asks for), so it goes there too,
// nor the UI camera's NGUI event camera (UICamera, the camera a delivered touch is seen through).
// The item panels' grids hold fields set on their prefabs: the container each ItemStorage shows, and the exchange grid's cell;
// and their cells' template holds its item as "Item", whose copies they look up as "Item(Clone)";
// the bag's one-line item message (RollMessage) holds its panel and labels;
// a numbered series of children that the code reads until one is missing holds a fixed number;
// character creation's buttons that show once a card is picked start hidden.
using Common;
using Goods;
using UnityEngine;

public static class StartPrefabs
{
    public static void Register()
    {
        GameObject root = (GameObject)Resources.Load(UIManager.PrefabPath);
        root.transform.Find("UICanvas").gameObject.AddComponent<UICanvas>();
        root.AddComponent<NGUIEventListener>();
        root.transform.Find("Camera_UI").gameObject.AddComponent<UICamera>();
        // The settings panel's close button is of the close kind, whose click sound UiSoundCfg names.
        Add<UIButtonDefine>("UI/Panel/GameSettingPanel/GameSettingPanel", "Anchor/Offset/Close_Button").type = UIButtonDefine.TBtnType.Close;

        const string character = "UI/Panel/CharacterAttributePanel/CharacterAttribute";
        Grid(character, "Anchor/Offset/Package/Pack_Content/RoleEquipment/Equipment", ContainerType.Item_Location_Dress, false);
        Grid(character, "Anchor/Offset/Package/Pack_Content/RolePackage/EquipPackage/Panel/Sprite", ContainerType.Item_Location_Equip_Bag, false);
        Grid(character, "Anchor/Offset/Package/Pack_Content/RolePackage/PropsPackage/Panel/Sprite", ContainerType.Item_Location_Bag, false);
        Grid(character, "Anchor/Offset/Package/Pack_Content/RolePackage/GemPackage/Panel/Sprite", ContainerType.Item_Location_Gem_Bag, false);
        const string storage = "UI/Panel/StoragePanel/StoragePanel";
        Grid(storage, "Anchor/Offset/SwitchPackage/Props/Package/Panel/Items", ContainerType.Item_Location_Bag, true);
        Grid(storage, "Anchor/Offset/SwitchPackage/Props/Storage/Panel/Items", ContainerType.Item_Location_Storage, true);
        Grid(storage, "Anchor/Offset/SwitchPackage/Equipment/Package/Panel/Items", ContainerType.Item_Location_Equip_Bag, true);
        Grid(storage, "Anchor/Offset/SwitchPackage/Equipment/Storage/Panel/Items", ContainerType.Item_Location_Equip_Storage, true);
        Grid(storage, "Anchor/Offset/SwitchPackage/Gem/Package/Panel/Items", ContainerType.Item_Location_Gem_Bag, true);
        Grid(storage, "Anchor/Offset/SwitchPackage/Gem/Storage/Panel/Items", ContainerType.Item_Location_Gem_Storage, true);
        ResExchangeItem exchange = Add<ResExchangeItem>("UI/Panel/ResExchangePanel/ResExchangePanel", "Anchor/Offset/Package/Sprite");
        exchange.targetItem = exchange.transform.Find("Item").gameObject;
        GameObject box = new GameObject("BoxForClone");
        box.SetActive(false);
        Object.DontDestroyOnLoad(box);
        foreach (string child in new string[] { "Item", "ItemBG" })
        {
            GameObject part = Object.Instantiate(Resources.Load<GameObject>("UI/Panel/RolePackagePanel/" + child));
            part.name = child;
            part.transform.parent = box.transform;
        }
        // The item's tick mark (the resolve list's selection) is hidden until the item is ticked.
        box.transform.Find("Item/Click").gameObject.SetActive(false);
        Resources.Register("UI/Panel/RolePackagePanel/BoxForClone", box);
        // The server list shows each server on a copy of its container's first child.
        Prefab("Default/UI/LoginProccessPanel/LoginServerListPanel", "Anchor/Offset/Contents/ServerListScrollViewNode/Panel/Container/Server");
        // Character creation keeps the career switches, the name and Create hidden until a card is
        // picked (its ShowElseButton shows them).
        GameObject create = Prefab("Default/UI/LoginProccessPanel/CreatePlayerPanel");
        foreach (string hidden in new string[] { "Left/NextButton", "Right/LastButton", "Bottom/Options/Player_Name", "Bottom/Options/Create_Player" })
        {
            create.transform.Find(hidden).gameObject.SetActive(false);
        }
        Series("UI/Panel/ImproveEquipPanel/ImproveEquipPanel", "Anchor/Offset/SwitchPackage/ImproveEquip/States/Progress/Progress", 5);
        // The god weapon's level-up panel reads its property rows until one is missing.
        Series("UI/Panel/WeaponImprovePanel/WeaponUpPanel", "Anchor/Offset/List/Props", 3);
        // The bag's one-line item message scrolls its text in its panel over two labels.
        Roll(character, "Anchor/Offset/Package/Pack_Content/RolePackage/ShowInfo");
        ShopsPrefabs.Register();
        MissionsPrefabs.Register();
        SocialPrefabs.Register();
        CompanionsPrefabs.Register();
        ArenaPrefabs.Register();
    }

    /// <summary>A plain child at path (it makes no missing children) holding placeholders named 0 to count - 1 (none: an empty container).</summary>
    internal static void Series(string prefab, string path, int count)
    {
        Transform parent = ((GameObject)Resources.Load(prefab)).transform.Find(System.IO.Path.GetDirectoryName(path));
        GameObject series = new GameObject(System.IO.Path.GetFileName(path));
        series.transform.parent = parent;
        for (int i = 0; i < count; i++)
        {
            GameObject child = Object.Instantiate(Resources.Load<GameObject>(prefab + "/" + i));
            child.name = i.ToString();
            child.transform.parent = series.transform;
        }
    }

    /// <summary>A RollMessage on the prefab's child at that path, holding the child's panel and its two labels (DescOne, DescTwo).</summary>
    static void Roll(string prefab, string path)
    {
        RollMessage roll = Add<RollMessage>(prefab, path);
        roll.m_panel = roll.GetComponent<UIPanel>();
        roll.m_descOne = roll.transform.Find("DescOne").GetComponent<UILabel>();
        roll.m_descTwo = roll.transform.Find("DescTwo").GetComponent<UILabel>();
    }

    static void Grid(string prefab, string path, ContainerType type, bool isStorage)
    {
        ItemStorage grid = Add<ItemStorage>(prefab, path);
        grid.m_type = type;
        grid.isStorage = isStorage;
    }

    /// <summary>The prefab with the children at those paths made on it, registered (so a load of any type gives it).</summary>
    internal static GameObject Prefab(string path, params string[] children)
    {
        GameObject prefab = (GameObject)Resources.Load(path);
        foreach (string child in children)
        {
            prefab.transform.Find(child);
        }
        Resources.Register(path, prefab);
        return prefab;
    }

    /// <summary>A component of type T added to the prefab's child at that path (the prefab as the client's untyped load gives it).</summary>
    internal static T Add<T>(string prefab, string child) where T : Component
    {
        return ((GameObject)Resources.Load(prefab)).transform.Find(child).gameObject.AddComponent<T>();
    }
}
