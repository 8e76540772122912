using System;
using Goods;
using Xunit;

namespace Game.Tests
{
    /// <summary>One started client in the world (account "items", player Ivy) for the item jobs.</summary>
    public sealed class ItemsSession : IDisposable
    {
        /// <summary>
        /// Built with the fixture, so xUnit creates it once for the whole class and disposes it
        /// after the class's facts have run.
        /// </summary>
        public readonly StartSession session = new StartSession("items", "1", "Ivy");

        public ItemsSession()
        {
            session.RunFramesUntil(() => session.ServerLogged(l => l.Contains("attributes: max HP")) && session.Run("screen").Contains("MyHeadOffset"), "the world");
        }

        public void Dispose()
        {
            session.Dispose();
        }
    }

    /// <summary>
    /// Role info, bag, equipment, improve, storage, resolve and make from the start: the main panel's head opens the menu, its entries open the item
    /// panels, and taps on what the screen shows act against the server stand-in's kept state.
    /// </summary>
    public class ItemsJobTests : IClassFixture<ItemsSession>
    {
        /// <summary>
        /// Path prefixes of the bag and improve panels' node trees; facts append a child path and
        /// pass the whole string to screen or tap commands.
        /// </summary>
        const string Bag = "CharacterAttribute(Clone)/Anchor/Offset/Package/Pack_Content/";
        const string Improve = "ImproveEquipPanel(Clone)/Anchor/Offset/";
        readonly StartSession m_session;

        public ItemsJobTests(ItemsSession fixture)
        {
            m_session = fixture.session;
        }

        void Until(string path, string text)
        {
            // Keeps running frames until the screen dump of that node contains the text; the
            // second argument names what is being waited for.
            m_session.RunFramesUntil(() => m_session.Run("screen " + path).Contains(text), text + " at " + path);
        }

        /// <summary>The count a bag cell shows.</summary>
        int Count(string cell)
        {
            string screen = m_session.Run("screen " + cell);
            // The last label in the dump is taken, so the cell must show one: for a dump ending in
            // label "7", adding 7 skips the seven characters of label, its space and quote, and
            // the substring up to the next quote parses to 7.
            int at = screen.LastIndexOf("label \"") + 7;
            return int.Parse(screen.Substring(at, screen.IndexOf('"', at) - at));
        }

        [Fact]
        public void RoleInfoShowsTheServersAttributesAndMoney()
        {
            m_session.OpenMenu((int)TMenuType.RoleInfo);
            string attributes = "CharacterAttribute(Clone)/Anchor/Offset/Attribute/Attribute_Content/";
            // Row 3 is awaited with the value 12 before its name is checked, so the name check
            // runs only after the attributes have reached the panel.
            Until(attributes + "Extend_Attribute_Panel/Extend_Attribute/3", "label \"12\"");
            Assert.Contains("label \"Attack\"", m_session.Run("screen " + attributes + "Extend_Attribute_Panel/Extend_Attribute/3"));
            // The coin label must match the gold kept in the client's persistent props, not a
            // fixed number.
            Assert.Contains("label \"" + PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) + "\"", m_session.Run("screen " + attributes + "Wealth/Coin"));
            m_session.Run("tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");
        }

        [Fact]
        public void UsedPotionLeavesOneFewerAndOneAboveTheLevelIsRefused()
        {
            int thrown = 0;
            // Counts only entries of type Exception logged while the potion is used; the handler
            // is removed before the assertion so later facts add nothing.
            UnityEngine.Application.LogCallback onLog = (text, stack, type) => thrown += type == UnityEngine.LogType.Exception ? 1 : 0;
            UnityEngine.Application.logMessageReceived += onLog;
            m_session.OpenMenu((int)TMenuType.Bag);
            string potions = Bag + "RolePackage/PropsPackage/Panel/Sprite/0";
            Until(potions, "label");
            int before = Count(potions);
            m_session.Run("tap " + potions);
            Until(Bag + "RolePackage/ShowInfo", "Small Potion   Restores 100 HP.");
            m_session.Run("tap " + Bag + "RolePackage/ButtonTwo/Use");
            // With, say, 5 potions read before, the wait ends once the cell shows 4.
            m_session.RunFramesUntil(() => Count(potions) == before - 1, "one potion fewer");
            UnityEngine.Application.logMessageReceived -= onLog;
            Assert.Equal(0, thrown);

            // The great potion is for level 10: the client's own check answers, nothing is sent.
            m_session.Run("wait 0.6", "tap " + Bag + "RolePackage/PropsPackage/Panel/Sprite/2", "tap " + Bag + "RolePackage/ButtonTwo/Use");
            Until("SystemInfoPanel(Clone)", "Your level is too low to use this.");
            Assert.False(m_session.ServerLogged(l => l.Contains("uses 5004")));
            m_session.Run("tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");
        }

        [Fact]
        public void WornSwordTakesTheWeaponSlotAndShowsOnTheRoleUntilTakenOff()
        {
            m_session.OpenMenu((int)TMenuType.Bag);
            string worn = Bag + "RoleEquipment/Equipment/0";
            // Waiting for a third equipment cell makes sure the list is filled before cell 0 is
            // tapped.
            Until(Bag + "RolePackage/EquipPackage/Panel/Sprite", "Sprite/2");
            m_session.Run("tap " + Bag + "RolePackage/EquipPackage/Panel/Sprite/0", "tap " + Bag + "RolePackage/ButtonTwo/Use");
            // The server's log of 30001's move is the sign the wear went through; the worn slot is
            // tapped only after a short wait.
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("(30001) from 3 to 6")), "the sword worn");
            m_session.Run("wait 0.3", "tap " + worn);
            Until(Bag + "RolePackage/ButtonTwo", "label \"Take off\"");
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            // The role's skin carries the worn weapon's id; taking it off below must bring it back
            // to 0 while the sword stays in the equipment bag.
            Assert.Equal(30001, player.roleSkin.Get(PelnoTra.RoleSkin.EquipType.Weapon).id);

            m_session.Run("tap " + Bag + "RolePackage/ButtonTwo/Use");
            m_session.RunFramesUntil(() => player.roleSkin.Get(PelnoTra.RoleSkin.EquipType.Weapon).id == 0, "the sword taken off");
            Assert.NotNull(BackpackInfoManager.Instance.GetGoodsByID(ContainerType.Item_Location_Equip_Bag, 30001));

            // The ring is for level 5: refused by the client; a second tap on it opens its tips.
            m_session.Run("wait 0.6", "tap " + Bag + "RolePackage/EquipPackage/Panel/Sprite/2", "tap " + Bag + "RolePackage/ButtonTwo/Use");
            Until("SystemInfoPanel(Clone)", "Your level is too low to wear this.");
            m_session.Run("tap " + Bag + "RolePackage/EquipPackage/Panel/Sprite/2");
            Until("EquipTipsPanel(Clone)/Anchor/Offset/Top/Name", "Iron Ring");
            m_session.Run("tap EquipTipsPanel(Clone)/Anchor/Offset/ButtonClose");
            m_session.Run("tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");
        }

        [Fact]
        public void OreGoesIntoStorageAndBack()
        {
            m_session.OpenMenu((int)TMenuType.Storage);
            string props = "StoragePanel(Clone)/Anchor/Offset/SwitchPackage/Props/";
            Until(props + "Package/Panel/Items/1", "label");
            // Bag cell 1 holds the ore; its count is carried through so storage and bag can be
            // compared whatever earlier facts used.
            int ore = Count(props + "Package/Panel/Items/1");
            m_session.Run("tap " + props + "Package/Panel/Items/1", "tap StoragePanel(Clone)/Anchor/Offset/Button/One");
            // One tap and the One button move the whole stack: storage cell 0 shows the same count
            // and the bag cell loses its label.
            Until(props + "Storage/Panel/Items/0", "label \"" + ore + "\"");
            Assert.DoesNotContain("label", m_session.Run("screen " + props + "Package/Panel/Items/1"));

            // With no ore in the bag, a refine opens the ore's jump panel, which leads to the mall.
            m_session.Run("tap StoragePanel(Clone)/Anchor/Offset/CloseButton");
            // The extra command runs once the panel is up, tapping refine while the bag holds no
            // ore.
            m_session.OpenMenu((int)TMenuType.Equip, "tap " + Improve + "SwitchPackage/EquipmentRefining/ImproveBtn");
            Until("ItemJumpPanel(Clone)/Anchor/Offset/ItemName", "Iron Ore");
            Assert.Equal("Mall", m_session.Label("ItemJumpPanel(Clone)/Anchor/Offset/Tips/Clone(Clone)/Label"));
            m_session.Run("tap ItemJumpPanel(Clone)/Anchor/Offset/CloseBtn", "tap " + Improve + "CloseButton");
            // Moving the ore back restores bag cell 1's count, so the refining fact still has its
            // material.
            m_session.OpenMenu((int)TMenuType.Storage);
            Until(props + "Storage/Panel/Items/0", "label \"" + ore + "\"");
            m_session.Run("tap " + props + "Storage/Panel/Items/0", "tap StoragePanel(Clone)/Anchor/Offset/Button/One");
            Until(props + "Package/Panel/Items/1", "label \"" + ore + "\"");
            Assert.DoesNotContain("label", m_session.Run("screen " + props + "Storage/Panel/Items/0"));
            m_session.Run("tap StoragePanel(Clone)/Anchor/Offset/CloseButton");
        }

        [Fact]
        public void RefineAndUpStarRaiseTheSlotAndShortStonesAreRefused()
        {
            m_session.OpenMenu((int)TMenuType.Equip);
            string refine = Improve + "SwitchPackage/EquipmentRefining/";
            Until(refine + "ImproveInfo/Top/CurrentLevel", "Level 0");
            // The material label reads have/need: label "25/10" splits at the quotes to 25/10 and
            // at the slash to 25, so after one refine the label must read 15/10.
            int ore = int.Parse(m_session.Run("screen " + refine + "Cost/MaterialOne/Num").Split('"')[1].Split('/')[0]);
            m_session.Run("tap " + refine + "ImproveBtn");
            Until(refine + "ImproveInfo/Top/CurrentLevel", "Level 1");
            Assert.Contains("label \"" + (ore - 10) + "/10\"", m_session.Run("screen " + refine + "Cost/MaterialOne/Num"));
            m_session.Run("tap " + Improve + "CloseButton");

            // From no star the first is free; the second takes the 5 star stones; the third's 10 are short.
            m_session.OpenMenu((int)TMenuType.EquipUpStar);
            string star = Improve + "SwitchPackage/ImproveEquip/";
            Until(star + "ImproveInfo/Top/CurrentLevel", "No Star");
            // Bind gold is read before both ups; the wait below expects exactly 100 less once the
            // two have gone through.
            int gold = BackpackInfoManager.GetItemNum(1, (int)WealthType.BindGold);
            m_session.Run("tap " + star + "Buttons/ImproveBtn", "wait 0.5", "tap " + star + "Buttons/ImproveBtn");
            Until(star + "ImproveInfo/Top/CurrentLevel", "2 Stars");
            m_session.RunFramesUntil(() => BackpackInfoManager.GetItemNum(1, (int)WealthType.BindGold) == gold - 100, "the gold taken");
            m_session.Run("tap " + star + "Buttons/ImproveBtn");
            Until("SystemInfoPanel(Clone)", "Not enough material.");
            m_session.Run("tap " + Improve + "CloseButton");
        }

        [Fact]
        public void ReplacedAffixOfTheWornVestIsTheOfferedOneAndWithoutAScrollItIsRefused()
        {
            m_session.OpenMenu((int)TMenuType.Bag);
            // The vest in equipment cell 1 is worn first; the server's log of 30002's move ends
            // the wait.
            m_session.Run("tap " + Bag + "RolePackage/EquipPackage/Panel/Sprite/1", "tap " + Bag + "RolePackage/ButtonTwo/Use");
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("(30002) from 3 to 6")), "the vest worn");
            m_session.Run("tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");
            m_session.OpenMenu((int)TMenuType.EquipReplace);
            string replace = Improve + "SwitchPackage/ReplaceAttribute/";
            // Tapping the left slot opens the selection panel, whose first item is picked and
            // confirmed, filling the left info with its affixes.
            m_session.Run("tap " + replace + "LeftInfo/Top/BG", "wait 0.3", "tap EquipSelectPanel(Clone)/Anchor/Offset/Panel/Item/0",
                "tap EquipSelectPanel(Clone)/Anchor/Offset/SelectBtn");
            Until(replace + "LeftInfo/AddAttribute/Panel/InfoParent/0", "label \"Max HP\"");
            // Washing only offers Attack 10 beside the current Max HP; Replace is what makes it
            // the vest's first affix.
            m_session.Run("tap " + replace + "Button/WashBtn");
            Until(replace + "ReplaceAttribute/Info", "Attack      10");
            m_session.Run("tap " + replace + "Button/ReplaceBtn");
            Until(replace + "LeftInfo/AddAttribute/Panel/InfoParent/0", "label \"Attack\"");
            // The scroll label reads 0/1 after the one replace, so the next wash lacks its
            // material.
            Assert.Contains("label \"0/1\"", m_session.Run("screen " + replace + "NeedMaterial/MaterialOne/Num"));

            m_session.Run("tap " + replace + "Button/WashBtn");
            Until("SystemInfoPanel(Clone)", "Not enough material to replace the affix.");
            m_session.Run("tap " + Improve + "CloseButton");
        }

        [Fact]
        public void GodWeaponActivatesAndLevelsForItsShardsAndForcePanelLeadsToRefining()
        {
            m_session.OpenMenu((int)TMenuType.WeaponImprove);
            string weapon = "WeaponImprovePanel(Clone)/Anchor/Offset/";
            // Activation asks first: the message names its cost of one God Shard, and ButtonOne
            // confirms it.
            m_session.Run("tap " + weapon + "Content/BaseDesc/ActiveBtn", "wait 0.2");
            Until("SysTemMessagePanel(Clone)", "Activating takes 1 x God Shard.");
            m_session.Run("tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne");
            Until(weapon + "Content/BaseInfo/Name", "LV 1");

            // The level-up panel: its second shard raises the weapon; with none left it shows where shards come from.
            m_session.Run("tap " + weapon + "Content/BaseInfo/Buttons/WeaponImpro");
            // The first property would become 40; the improve spends the second shard, leaving no
            // 5006 in the bag.
            Until("WeaponUpPanel(Clone)/Anchor/Offset/List/Props/0/AfterValue", "label \"40\"");
            m_session.Run("tap WeaponUpPanel(Clone)/Anchor/Offset/ImproveBtn");
            Until(weapon + "Content/BaseInfo/Name", "LV 2");
            Assert.Equal(0, BackpackInfoManager.Instance.GetItemCountInBag(5006));
            m_session.Run("tap WeaponUpPanel(Clone)/Anchor/Offset/ImproveBtn");
            Until("ItemJumpPanel(Clone)/Anchor/Offset/ItemName", "God Shard");
            m_session.Run("tap ItemJumpPanel(Clone)/Anchor/Offset/CloseBtn", "tap WeaponUpPanel(Clone)/Anchor/Offset/ButtonClose", "tap " + weapon + "CloseButton");

            // The force panel's line leads to the improve panel's refining tab, whose button reads
            // Refine.
            m_session.OpenMenu((int)TMenuType.ImproveForcePanel);
            string line = "ImprovForcePanel(Clone)/Anchor/Offset/Content/BeStrong/List/Grid/Clone(Clone)";
            Until(line, "label \"Refine\"");
            m_session.Run("tap " + line + "/Btn", "wait 0.3");
            Until(Improve + "SwitchPackage/EquipmentRefining/ImproveBtn", "label \"Refine\"");
            m_session.Run("tap " + Improve + "CloseButton");
        }

        [Fact]
        public void ExchangeFixedExchangeResolveAndMakeTurnResourcesIntoThingsAndBack()
        {
            m_session.OpenMenu((int)TMenuType.Resolve);
            string exchange = "ResExchangePanel(Clone)/Anchor/Offset/";
            // Five buys remain; one confirmed buy drops that to 4 and adds one stone 5005 to the
            // bag.
            Until(exchange + "BuyInfo/Remain/RemainNum", "label \"5\"");
            int stones = BackpackInfoManager.Instance.GetItemCountInBag(5005);
            m_session.Run("tap " + exchange + "BuyInfo/BuyButton", "wait 0.2", "tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne");
            Until(exchange + "BuyInfo/Remain/RemainNum", "label \"4\"");
            Assert.Equal(stones + 1, BackpackInfoManager.Instance.GetItemCountInBag(5005));
            m_session.Run("tap " + exchange + "CloseButton");

            m_session.OpenMenu((int)TMenuType.FixedEquipExchange);
            string wand = "FixedEquipExchangePanel(Clone)/Anchor/Offset/EquipItem/Panel/List/2/";
            Until(wand + "Info/Name", "Oak Wand");
            // The confirmed exchange puts 30003 in the equipment bag and the level's tally then
            // reads 1/1.
            m_session.Run("tap " + wand + "BtnPoint/Button", "wait 0.2", "tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne");
            m_session.RunFramesUntil(() => BackpackInfoManager.Instance.GetGoodsByID(ContainerType.Item_Location_Equip_Bag, 30003) != null, "the wand");
            Assert.Contains("Oak Wand(1/1)", m_session.Run("screen FixedEquipExchangePanel(Clone)/Anchor/Offset/EquipOfLevel"));
            m_session.Run("tap FixedEquipExchangePanel(Clone)/Anchor/Offset/Close_Button");

            // The wand (quality 2) is broken down from the bag's resolve list into essence, for the gold the panel asks.
            m_session.OpenMenu((int)TMenuType.Bag);
            m_session.Run("tap " + Bag + "RoleEquipment/BagTag/Resolve", "wait 0.5");
            string resolve = "EquipResolve(Clone)/Anchor/Offset/Contain/Resolve/";
            // The resolve cells follow the order of GetEquipList(2), so the wand's index there is
            // the cell to tap.
            int cell = BackpackInfoManager.Instance.GetEquipList(2).FindIndex(e => e.m_id == 30003);
            int gold = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
            m_session.Run("tap " + resolve + "EquipPanel/Item/" + cell);
            // The panel asks 5, and exactly 5 gold leaves the props once the resolve is done.
            Assert.Equal("5", m_session.Label(resolve + "NeedMoney"));
            m_session.Run("tap " + resolve + "ResolveBtn");
            Until(resolve + "Material/Purple", "label \"3\"");
            Assert.Contains("label \"1\"", m_session.Run("screen " + resolve + "Material/Gold"));
            Assert.Null(BackpackInfoManager.Instance.GetGoodsByID(ContainerType.Item_Location_Equip_Bag, 30003));
            Assert.Equal(gold - 5, PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold));
            m_session.Run("tap EquipResolve(Clone)/Anchor/Offset/Close_Button", "tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");

            m_session.OpenMenu((int)TMenuType.ResourceMake);
            string need = "ResourceMakePanel(Clone)/Anchor/Offset/MakeItems/Detail/";
            // The make panel is ready once its first material shows a need of 5; one make adds one
            // 5001.
            Until(need + "NeedMaterial/0", "/5\"");
            int potions = BackpackInfoManager.Instance.GetItemCountInBag(5001);
            m_session.Run("tap " + need + "MakeButton");
            m_session.RunFramesUntil(() => BackpackInfoManager.Instance.GetItemCountInBag(5001) == potions + 1, "a potion made");
            m_session.Run("tap ResourceMakePanel(Clone)/Anchor/Offset/ButtonClose");
        }
    }
}
