using System;
using Goods;
using Network;
using Network.Messages;
using UICommon;
using Xunit;

namespace Game.Tests
{
    /// <summary>One started client in the world (account "items", player Ivy) for the item jobs.</summary>
    public sealed class ItemsSession : IDisposable
    {
        public readonly StartSession session = new StartSession("items", "1", "Ivy");

        public ItemsSession()
        {
            session.RunFramesUntil(() => BackpackInfoManager.Instance.GetGoodsByID(ContainerType.Item_Location_Equip_Bag, 30001) != null
                && PelnoTra.LPersistentData.props != null, "the bag in the world");
        }

        public void Dispose()
        {
            session.Dispose();
        }
    }

    /// <summary>
    /// Jobs 7-12 (role info, bag, wearing, improving, storage, resolve and make) through the
    /// client's own handlers and buttons, against the server stand-in's kept state.
    /// </summary>
    public class ItemsJobTests : IClassFixture<ItemsSession>
    {
        readonly StartSession m_session;

        public ItemsJobTests(ItemsSession fixture)
        {
            m_session = fixture.session;
        }

        static GoodsInfoBase Goods(ContainerType type, uint id)
        {
            return BackpackInfoManager.Instance.GetGoodsByID(type, id);
        }

        void Until(Func<bool> done, string what)
        {
            m_session.RunFramesUntil(done, what);
        }

        [Fact]
        public void RoleInfoHasTheServersAttributesAndMoney()
        {
            PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
            Until(() => props.GetBattleProp(AllBattleProp.Atk) > 0, "the attributes");
            Assert.Equal(12f, props.GetBattleProp(AllBattleProp.Atk));
            Assert.Equal(10f, props.GetBattleProp(AllBattleProp.Mag));
            Assert.Equal(5000, BackpackInfoManager.GetItemNum(1, (int)WealthType.Gold));
        }

        [Fact]
        public void UsingAPotionLeavesOneFewerAndOneAboveTheLevelIsRefused()
        {
            ItemInfo potion = (ItemInfo)Goods(ContainerType.Item_Location_Bag, 5001);
            uint before = potion.m_count;
            BaseButton.Instance.GetUIButton(UIButtonType.Use, ContainerType.Item_Location_Bag, potion).buttonFunc();
            Until(() => ((ItemInfo)Goods(ContainerType.Item_Location_Bag, 5001)).m_count == before - 1, "one potion fewer");

            // The great potion is for level 10: the client's check refuses it, nothing is sent.
            m_session.Run("wait 1");
            ItemInfo great = (ItemInfo)Goods(ContainerType.Item_Location_Bag, 5004);
            BaseButton.Instance.GetUIButton(UIButtonType.Use, ContainerType.Item_Location_Bag, great).buttonFunc();
            m_session.Run("wait 0.5");
            Assert.False(m_session.serverLog.Exists(l => l.Contains("uses 5004")));
            Assert.Equal(2u, ((ItemInfo)Goods(ContainerType.Item_Location_Bag, 5004)).m_count);
        }

        [Fact]
        public void WornSwordFillsTheWeaponSlotAndGoesBackWhenTakenOff()
        {
            GoodsInfoBase sword = Goods(ContainerType.Item_Location_Equip_Bag, 30001);
            m_session.Run("wait 1");
            BaseButton.Instance.GetUIButton(UIButtonType.Dress, ContainerType.Item_Location_Equip_Bag, sword).buttonFunc();
            Until(() => BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, 0) != null, "the sword worn");
            Assert.Equal(30001u, BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, 0).m_id);
            Assert.Null(Goods(ContainerType.Item_Location_Equip_Bag, 30001));
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            Assert.Equal(30001, player.roleSkin.Get(PelnoTra.RoleSkin.EquipType.Weapon).id);

            BaseButton.Instance.GetUIButton(UIButtonType.Discharge, ContainerType.Item_Location_Dress, sword).buttonFunc();
            Until(() => Goods(ContainerType.Item_Location_Equip_Bag, 30001) != null, "the sword back in the bag");
            Assert.Null(BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, 0));
            Assert.Equal(0, player.roleSkin.Get(PelnoTra.RoleSkin.EquipType.Weapon).id);

            // The ring is for level 5: refused by the client.
            m_session.Run("wait 1");
            GoodsInfoBase ring = Goods(ContainerType.Item_Location_Equip_Bag, 30005);
            BaseButton.Instance.GetUIButton(UIButtonType.Dress, ContainerType.Item_Location_Equip_Bag, ring).buttonFunc();
            m_session.Run("wait 0.5");
            Assert.NotNull(Goods(ContainerType.Item_Location_Equip_Bag, 30005));
            Assert.False(m_session.serverLog.Exists(l => l.Contains("(30005) from 3 to 6")));
        }

        [Fact]
        public void OreGoesIntoStorageAndBack()
        {
            GoodsInfoBase ore = Goods(ContainerType.Item_Location_Bag, 5002);
            BaseButton.Instance.GetUIButton(UIButtonType.MoveIn, ContainerType.Item_Location_Bag, ore).buttonFunc();
            Until(() => Goods(ContainerType.Item_Location_Storage, 5002) != null, "the ore in storage");
            Assert.Null(Goods(ContainerType.Item_Location_Bag, 5002));

            GoodsInfoBase stored = Goods(ContainerType.Item_Location_Storage, 5002);
            BaseButton.Instance.GetUIButton(UIButtonType.MoveOut, ContainerType.Item_Location_Storage, stored).buttonFunc();
            Until(() => Goods(ContainerType.Item_Location_Bag, 5002) != null, "the ore back in the bag");
            Assert.Null(Goods(ContainerType.Item_Location_Storage, 5002));
        }

        [Fact]
        public void RefineAndUpStarRaiseTheLevelAndTakeTheirCost()
        {
            int ore = BackpackInfoManager.Instance.GetItemCountInBag(5002);
            int level = EquipRefiningManager.Instance.GetLevelByType(1);
            Networker.Instance.SendMessage(new U2GS_EquipRefine { m_type = 1 });
            Until(() => EquipRefiningManager.Instance.GetLevelByType(1) == level + 1, "the refine level");
            Until(() => BackpackInfoManager.Instance.GetItemCountInBag(5002) == ore - 10, "the ore taken");

            // From star level 0 the first star is free; from 1 the next takes 5 star stones and 100 bound gold.
            int gold = BackpackInfoManager.GetItemNum(1, (int)WealthType.BindGold);
            Networker.Instance.SendMessage(new U2GS_EquipUpStar { m_pos = 1 });
            Networker.Instance.SendMessage(new U2GS_EquipUpStar { m_pos = 1 });
            Until(() => EquipStartManager.Instance.GetStarLvByType(1) == 2, "two stars");
            Until(() => BackpackInfoManager.GetItemNum(1, (int)WealthType.BindGold) == gold - 100, "the gold taken");
        }

        [Fact]
        public void GodWeaponActivatesForItsShard()
        {
            Networker.Instance.SendMessage(new U2GS_LevelUpGodWeapon { m_weaponID = 1 });
            Until(() => WeaponImproveManager.Instance.GetWeaponInfoById(1).weaponLv == 1, "the weapon active");
            Until(() => BackpackInfoManager.Instance.GetItemCountInBag(5006) == 0, "the shard taken");
        }

        [Fact]
        public void ExchangeAndMakeTurnOreIntoStonesAndPotions()
        {
            Networker.Instance.SendMessage(new U2GS_RequestExchangeResource());
            Until(() => EquipResolveManager.Instance.GetRemainCount(Database.sourceshop.Get(1)) == 5, "the exchange list");
            int stones = BackpackInfoManager.Instance.GetItemCountInBag(5005);
            int ore = BackpackInfoManager.Instance.GetItemCountInBag(5002);
            Networker.Instance.SendMessage(new U2GS_ResourceExchange { m_id = 1, m_itemCount = 1 });
            Until(() => BackpackInfoManager.Instance.GetItemCountInBag(5005) == stones + 1, "a star stone");
            Assert.Equal(ore - 5, BackpackInfoManager.Instance.GetItemCountInBag(5002));
            Assert.Equal(4, EquipResolveManager.Instance.GetRemainCount(Database.sourceshop.Get(1)));

            int potions = BackpackInfoManager.Instance.GetItemCountInBag(5001);
            Networker.Instance.SendMessage(new U2GS_EqupmentCombin { m_combinID = 1, m_equpmentUIDList = new System.Collections.Generic.List<ulong>() });
            Until(() => BackpackInfoManager.Instance.GetItemCountInBag(5001) == potions + 1, "a potion made");
            Assert.Equal(ore - 10, BackpackInfoManager.Instance.GetItemCountInBag(5002));
        }
    }
}
