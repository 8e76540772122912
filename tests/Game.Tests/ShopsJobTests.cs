/*
 * Plays the shop, trade, lottery, recharge, VIP, fashion and gem screens of a running client
 * through text commands such as tap, wait, type and screen. It then checks labels, the player's
 * bag and money, and the server's log. All tests in the class share one ShopsSession, started once
 * as Sally with the mall price at [1, 2] set to 1000000. State carries over between tests, so each
 * one reads the current diamonds, gold or item counts first, asserts on the difference, and closes
 * the panels it opened. The trade test also starts a second client through StartChild to act as
 * the buyer.
 */
using System;
using System.Text.RegularExpressions;
using Goods;
using Xunit;

namespace Game.Tests
{
    /// <summary>One started client in the world (account "shops", player Sally) for the shop jobs.</summary>
    public sealed class ShopsSession : IDisposable
    {
        // The mall's Horn costs more diamonds than a player here can hold, whatever the other tests give and take.
        public readonly StartSession session = new StartSession(servers => servers.mall[1, 2] = 1000000, "shops", "1", "Sally");

        public ShopsSession()
        {
            // Blocks until the head on the main panel shows Sally and the bag holds item 5002, so
            // no test starts before the world and the bag have arrived.
            session.RunFramesUntil(() => session.Run("screen MainPanel(Clone)/TopLeft/MyHeadOffset").Contains("Sally")
                && BackpackInfoManager.Instance.GetGoodsByID(ContainerType.Item_Location_Bag, 5002) != null, "the main panel and the bag");
        }

        public void Dispose()
        {
            session.Dispose();
        }
    }

    /// <summary>
    /// Shops, trade, lottery and recharge from the main menu, by taps on what the
    /// screen shows, against the server stand-in's kept money and bag.
    /// </summary>
    public class ShopsJobTests : IClassFixture<ShopsSession>
    {
        /// <summary>
        /// Path prefix of the main menu's grid, used in the commands sent to the buyer's client.
        /// </summary>
        const string Menu = "MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/";
        /// <summary>
        /// Taps the first button of the confirmation box that several actions open before anything
        /// is sent.
        /// </summary>
        const string Confirm = "tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne";
        /// <summary>
        /// The fixture's session, shared with every other test in the class.
        /// </summary>
        readonly StartSession m_session;

        public ShopsJobTests(ShopsSession fixture)
        {
            m_session = fixture.session;
        }

        [Fact]
        public void MallBuyTakesTheDiamondsAndPutsThePotionsInTheBag()
        {
            const string shop = "ShopPanel(Clone)/Anchor/Offset/";
            const string detail = "ShopDetailPanel(Clone)/Anchor/Offset/";
            m_session.OpenMenu(24, "tap " + shop + "Option/2", "tap " + shop + "Option/1");
            Assert.Equal("Small Potion", m_session.Label(shop + "List/0/Name"));
            Assert.Equal("10", m_session.Label(shop + "List/0/Money1"));
            // Read before buying, since earlier tests may already have spent diamonds.
            int diamonds = int.Parse(m_session.Label(shop + "Money/rmb"));
            int potions = BackpackInfoManager.Instance.GetItemCountInBag(5001);

            // Bound diamonds first; diamonds chosen instead switch them off.
            m_session.Run("tap " + shop + "List/0", "wait 0.5");
            // 8 and 10 are the two prices the detail panel shows; the balance check below shows
            // that 10 is what the purchase takes once plain diamonds are chosen.
            Assert.Equal("8", m_session.Label(detail + "Buy/Price"));
            m_session.Run("tap " + detail + "Choice/1");
            Assert.Equal("10", m_session.Label(detail + "Buy/Price"));
            m_session.Run("tap " + detail + "Buy/ButtonBuy", Confirm, "wait 1");
            Assert.Equal((diamonds - 10).ToString(), m_session.Label(shop + "Money/rmb"));
            // One potion reaches the bag for the 10 diamonds.
            Assert.Equal(potions + 1, BackpackInfoManager.Instance.GetItemCountInBag(5001));
            m_session.Run("tap " + shop + "ButtonClose");
        }

        [Fact]
        public void MallBuyBeyondTheDiamondsAsksForARechargeAndSendsNothing()
        {
            const string shop = "ShopPanel(Clone)/Anchor/Offset/";
            m_session.OpenMenu(24, "tap " + shop + "Option/1", "tap " + shop + "List/1", "wait 0.5");
            // The fixture's price, above what the player can hold, so the client refuses before
            // sending a purchase.
            Assert.Equal("1000000", m_session.Label("ShopDetailPanel(Clone)/Anchor/Offset/Buy/Price"));
            m_session.Run("tap ShopDetailPanel(Clone)/Anchor/Offset/Buy/ButtonBuy");
            Assert.Equal("Not enough diamonds. Recharge now?", m_session.Label("SysTemMessagePanel(Clone)/Anchor/Offset/InformationText/Text"));
            // The prompt is answered with ButtonTwo, not the confirm button; the log check then
            // shows no mall purchase of item 5003 reached the server.
            m_session.Run("tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonTwo", "tap " + shop + "ButtonClose", "wait 0.5");
            Assert.False(m_session.ServerLogged(l => l.Contains("x item 5003 in the mall")));
        }
        [Fact]
        public void SecretShopBuyTakesTheStacksPriceAndSellsItOut()
        {
            const string shop = "SecretShop(Clone)/Anchor/Offset/";
            const string slot = shop + "ListPanel/itemPanel_0/Atrribute/";
            m_session.OpenMenu(33, "wait 0.5");
            Assert.Equal("Small Potion", m_session.Label(slot + "itemName"));
            // The slot's number reads 20 before the buy and 0 after it, matching the 20 diamonds
            // taken.
            Assert.Equal("20", m_session.Label(slot + "tittle/num"));
            Assert.Equal("Mall price", m_session.Label(slot + "Discount"));
            int diamonds = int.Parse(m_session.Label(shop + "InfoPanel/DiamondsNum"));
            int potions = BackpackInfoManager.Instance.GetItemCountInBag(5001);

            m_session.Run("tap " + shop + "ListPanel/itemPanel_0/BuyButton", Confirm, "wait 1");
            Assert.Equal((diamonds - 20).ToString(), m_session.Label(shop + "InfoPanel/DiamondsNum"));
            Assert.Equal("0", m_session.Label(slot + "tittle/num"));
            // The one stack bought adds two potions to the bag.
            Assert.Equal(potions + 2, BackpackInfoManager.Instance.GetItemCountInBag(5001));
            m_session.Run("tap " + shop + "ButtonClose");
        }

        [Fact]
        public void LotteryGoldDrawTakesItsPriceAndShowsThePrizeThatGoesInTheBag()
        {
            const string draw = "ForServantRewardPanel(Clone)/Offset/";
            m_session.OpenMenu(40, "tap ForServantsPanel(Clone)/Offset/InnerPanelBg/Preview_0/Drag", "wait 0.5");
            Assert.Equal("100", m_session.Label(draw + "Btns/needMoney_1"));
            // Gold is read from the client's persistent properties rather than from a label.
            int gold = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
            m_session.Run("tap " + draw + "Btns/onceLetteryBtn/Bg", Confirm, "wait 4");
            Assert.Equal(gold - 100, PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold));
            // Pulls the prize's item id and count out of the screen dump; a line such as
            // ".../item_0/5001/Num  label "3"" gives id 5001 and count 3.
            Match prize = Regex.Match(m_session.Run("screen " + draw + "Progressive/itemOneList"), @"itemOneList/item_0/(\d+)/Num  label ""(\d+)""");
            Assert.True(prize.Success);
            // At least, not exactly, the count, because the bag may already hold that item from
            // earlier tests.
            Assert.True(BackpackInfoManager.Instance.GetItemCountInBag(int.Parse(prize.Groups[1].Value)) >= int.Parse(prize.Groups[2].Value));
            m_session.Run("tap " + draw + "Btns/CloseBtn", "tap ForServantsPanel(Clone)/Offset/Btns/CloseBtn");
        }

        [Fact]
        public void TreasureTowerDrawTakesTenDiamondsAndListsTheWin()
        {
            const string tower = "LotterydrawPanel(Clone)/Offset/";
            m_session.OpenMenu(46);
            Assert.Equal("10 diamonds", m_session.Label(tower + "Btns/oncePrice"));
            int diamonds = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
            m_session.Run("tap " + tower + "Btns/btnletteryonce", Confirm, "wait 3");
            Assert.Equal(diamonds - 10, PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond));
            // The first row of the win list names the player who just drew.
            Assert.Equal("Sally", m_session.Label(tower + "letteryInfo/List/Grid/RankItemClone(Clone)/0"));
            m_session.Run("tap " + tower + "Btns/CloseBtn");
        }

        [Fact]
        public void TreasureTowerDrawWithAnimationAfterASkippedOneShowsItsOwnFloor()
        {
            const string tower = "LotterydrawPanel(Clone)/Offset/";
            m_session.OpenMenu(46, "tap " + tower + "SkipAnimation/Switch");
            m_session.Run("tap " + tower + "Btns/btnletteryonce", Confirm, "wait 1");
            // The label reads "Floor N"; cutting off "Floor " leaves N.
            int floor = int.Parse(m_session.Label(tower + "txtCurLayer").Substring("Floor ".Length));

            // The stand-in's prizes come in turn over its three floors.
            m_session.Run("tap " + tower + "SkipAnimation/Switch", "tap " + tower + "Btns/btnletteryonce", Confirm, "wait 1");
            // The floor after N is N % 3 + 1, so floor 3 is followed by floor 1 and floor 1 by
            // floor 2; the second tap on the switch flips it back before this draw.
            Assert.Equal("Floor " + (floor % 3 + 1), m_session.Label(tower + "txtCurLayer"));
            // The extra wait lets the second draw finish before the panel is closed.
            m_session.Run("wait 2", "tap " + tower + "Btns/CloseBtn");
        }

        [Fact]
        public void RechargeEventTierNotReachedOffersARechargeWhosePackTheBillingLeavesUnpaid()
        {
            const string page = "RechargeActivityPanel(Clone)/Anchor/Pages/OptActivity(Clone)/";
            m_session.OpenMenu(30, "tap RechargeActivityPanel(Clone)/Anchor/Activities/List/Grid/1/Bg", "wait 0.5");
            Assert.Equal("Recharge event 3", m_session.Label("RechargeActivityPanel(Clone)/Anchor/Activities/List/Grid/1/Val"));
            Assert.Equal("Recharge 60 diamonds", m_session.Label(page + "Rewards/List/Grid/0/Condition"));
            // Nothing has been recharged yet, so the first tier's 60 is out of reach.
            Assert.Equal("0/60", m_session.Label(page + "Rewards/List/Grid/0/Amount"));
            Assert.Equal("5", m_session.Label(page + "Rewards/List/Grid/0/List/Grid/5001/Num"));
            int diamonds = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);

            // Tier not reached: the client offers a recharge instead of asking for the reward.
            m_session.Run("tap " + page + "Rewards/List/Grid/0/Get");
            Assert.StartsWith("This tier needs more recharged diamonds.", m_session.Label("SysTemMessagePanel(Clone)/Anchor/Offset/InformationText/Text"));
            m_session.Run(Confirm, "wait 1");
            Assert.Contains("Recharge(Clone)/Anchor/buy", m_session.Run("screen Recharge(Clone)"));
            // The Get button sent no reward claim to the server.
            Assert.False(m_session.ServerLogged(l => l.Contains("takes recharge event")));
            // The platform SDK lists its packs; the one chosen is paid through it and billing, which answer unpaid.
            const string pack = "Recharge(Clone)/Anchor/List/Grid/RchargeItem(Clone)#3";
            Assert.Equal("Хит", m_session.Label(pack + "/Flag"));
            Assert.EndsWith("First purchase: 680 more diamonds", m_session.Label(pack + "/Desc"));
            m_session.Run("tap " + pack, "tap Recharge(Clone)/Anchor/buy", "wait 1");
            // The order id starts with "sdk-" and billing answers unpaid, so nothing is credited.
            Assert.True(m_session.ServerLogged(l => l.Contains("recharge order \"sdk-") && l.Contains("-> unpaid at billing")));
            Assert.Contains("【unpaid】", m_session.Run("screen SystemInfoPanel(Clone)"));
            // The diamonds are unchanged, because the unpaid order grants nothing.
            Assert.Equal(diamonds, PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond));
            m_session.Run("tap Recharge(Clone)/Anchor/close", "tap RechargeActivityPanel(Clone)/Anchor/Close");
        }
        [Fact]
        public void TradeOrderPutUpForDiamondsPaysItsFeeAndTheOtherPlayerFindsItBySearchAndBuysIt()
        {
            const string sell = "BussyPanel(Clone)/Anchor/Offset/ContentSell/Sell/";
            const string number = "tap NumberInputPanel(Clone)/Anchor/Offset/";
            m_session.OpenMenu(11);
            // Checks that the diamond market's category tree has been built before selling starts.
            Assert.Equal("All goods", m_session.Label("BussyPanel(Clone)/Anchor/Offset/ContentDiamond/Buy/TreeBar/Tree/0/Label"));
            // Nothing chosen yet: the client's own prompt, nothing sent.
            m_session.Run("tap " + sell + "panelL/sell");
            Assert.Contains("label \"Choose an item to sell first.\"", m_session.Run("screen SystemInfoPanel(Clone)"));
            Assert.False(m_session.ServerLogged(l => l.Contains("puts")));

            // Gold, then diamonds: the order is priced in diamonds.
            m_session.Run("tap " + sell + "panelL/tradeType/1", "tap " + sell + "panelL/tradeType/2");
            // One ore (the picker's fifth cell: three pieces of equipment, potions, then ore) for 50
            // diamonds; the fee shown (at 10 gold a diamond, 1 % for 12 hours) is taken in gold.
            int ore = BackpackInfoManager.Instance.GetItemCountInBag(5002);
            // Gold is read here because the listing fee is taken in gold.
            int gold = int.Parse(m_session.Label(sell + "Money/money"));
            // Picks the fifth cell in the item picker, puts it in the sell slot, then enters the
            // price through the number panel's keys 5, 0 and 11.
            m_session.Run("tap " + sell + "panelL/item/add", "wait 0.5", "tap BussySelectItemPanel(Clone)/Anchor/Offset/content/4",
                "tap BussySelectItemPanel(Clone)/Anchor/Offset/buttonPut", "tap " + sell + "panelL/price/back", number + "5", number + "0", number + "11");
            // The fee is 50 diamonds at 10 gold each, which is 500 gold, and 1 % of that is 5.
            Assert.Equal("5", m_session.Label(sell + "panelL/cost/Label"));
            m_session.Run("tap " + sell + "panelL/sell", Confirm, "wait 1");
            // One server log line ties the count, item, price and fee of the order together.
            Assert.True(m_session.ServerLogged(l => l.Contains("puts 1 x item 5002 up for 50 diamonds, fee 5 gold -> order")));
            Assert.Equal((gold - 5).ToString(), m_session.Label(sell + "Money/money"));
            Assert.Equal("50", m_session.Label(sell + "panelR/content/0/price"));
            // The ore leaves the bag as soon as the order is put up, before anyone buys it.
            Assert.Equal(ore - 1, BackpackInfoManager.Instance.GetItemCountInBag(5002));
            int diamonds = int.Parse(m_session.Label(sell + "Money/rmb"));

            // The other player searches the diamond orders by the item's name, finds it and buys it.
            StartSession.Child buyer = m_session.StartChild("buyer", "Bob");
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("\"Bob\" enters map")), "the buyer in the world");
            const string buy = "BussyPanel(Clone)/Anchor/Offset/ContentDiamond/Buy/";
            // The buyer's commands are all sent in one go, with their own wait steps; the test
            // then waits on the server's log rather than on the child.
            foreach (string line in new string[] { "wait 2", "tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "tap " + Menu + "11", "wait 1",
                "type " + buy + "SearchBar/Name/NameInput Iron Ore", "tap " + buy + "SearchBar/ButtonSearch", "wait 1",
                "screen " + buy + "ContentBar/List", "tap " + buy + "ContentBar/List/0", "tap " + buy + "ButtonBuy", Confirm })
            {
                buyer.Send(line);
            }
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("buys trade order")), "the buyer's order");
            // The search found exactly one diamond order for "Iron Ore".
            Assert.True(m_session.ServerLogged(l => l.Contains("searches trade orders (class 2) for \"Iron Ore\": 1")));
            // The buyer's screen dump shows Sally as the seller; buyer.output is printed if the
            // check fails.
            Assert.True(buyer.Printed(buy + "ContentBar/List/0/Seller  label \"Sally\""), buyer.output);
            Assert.True(m_session.ServerLogged(l => l.Contains("bought for 50 Diamond")));
            m_session.Run("wait 1");
            // The 50 diamonds reach the seller's balance after the sale.
            Assert.Equal((diamonds + 50).ToString(), m_session.Label(sell + "Money/rmb"));
            // The sold order no longer appears in the seller's own list.
            Assert.DoesNotContain(sell + "panelR/content/0/price", m_session.Run("screen " + sell + "panelR"));
            m_session.Run("tap BussyPanel(Clone)/Anchor/Offset/ButtonClose");
        }
        [Fact]
        public void RechargeReturnShowsNothingPaidBeforeAndItsClaimGivesNothing()
        {
            m_session.OpenMenu(31);
            Assert.Equal("Sally, you recharged 0 diamonds before the launch: take them back now.", m_session.Label("RechargeReturn(Clone)/Anchor/Text"));
            int diamonds = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
            m_session.Run("tap RechargeReturn(Clone)/Anchor/Return", "wait 1");
            // The server logs the claim as giving nothing, which matches the 0 diamonds in the
            // panel's text.
            Assert.True(m_session.ServerLogged(l => l.Contains("claims recharge return 10/10 -> nothing paid before, nothing given")));
            Assert.Equal(diamonds, PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond));
            // The panel closes after the claim.
            Assert.DoesNotContain("RechargeReturn(Clone)", m_session.Run("screen"));
        }
        [Fact]
        public void VipPageShowsTheLevelsFromTheTableAndThePlayersProgress()
        {
            const string vip = "VipPanel(Clone)/Anchor/Offset/";
            m_session.Run("tap MainPanel(Clone)/TopLeft/MyHeadOffset/VIPIcon", "wait 1");
            Assert.Equal("No VIP", m_session.Label(vip + "TopInfo/CurName"));
            // The progress bar starts from 0 for a player who has recharged nothing.
            Assert.Equal("0/60", m_session.Label(vip + "TopInfo/Bar/Value"));
            Assert.Equal("VIP 1", m_session.Label(vip + "VIPInfo/InfoList/Infos/Info(Clone)#2/Name"));
            m_session.Run("tap " + vip + "Close_Button");
        }
        [Fact]
        public void FashionPageFromTheBagListsTheTablesClothesAsNotOwned()
        {
            const string fashion = "FashionPanel(Clone)/Anchor/Offset/";
            m_session.OpenMenu(2, "tap CharacterAttribute(Clone)/Anchor/Offset/Package/Pack_Content/RoleEquipment/BagTag/FashionDres", "wait 0.5",
                "tap " + fashion + "Package/Option/8");
            // Clothes the player lacks show "<not owned>" after their name.
            Assert.Equal("Festival Robe<not owned>", m_session.Label(fashion + "Package/List/0/Name"));
            Assert.Equal("Sold in the mall.", m_session.Label(fashion + "Package/List/0/Des"));
            m_session.Run("tap " + fashion + "ButtonClose", "tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");
        }
        [Fact]
        public void GemPageShowsTheSocketsOfTheGemboxTable()
        {
            const string inlay = "DiamondPanel(Clone)/Anchor/Offset/Inlay/";
            // The string OpenMenu returns is searched for the socket buttons of the first row.
            string screen = m_session.OpenMenu(13, "screen " + inlay.TrimEnd('/'));
            Assert.Contains(inlay + "List/0/b0  button", screen);
            Assert.Contains(inlay + "List/0/b1  button", screen);
            // Exactly two sockets, b0 and b1, and no third.
            Assert.DoesNotContain(inlay + "List/0/b2", screen);
            Assert.Equal("1/1", m_session.Label(inlay + "Page/Value"));
            m_session.Run("tap DiamondPanel(Clone)/Anchor/Offset/ButtonClose");
        }

        [Fact]
        public void ElderShopFromTheDailyPatrolSellsForGoldAndRefusesABuyBeyondIt()
        {
            const string shop = "NPCShopPanel(Clone)/Anchor/Offset/";
            const string dialogue = "NewNpcDialoguePanel(Clone)/Anchor/Offset/NewNpcPanel/";
            // The traced first quest is handed in at the elder; then the daily patrol walks back to
            // him, and the talk opens his dialogue.
            m_session.RunFramesUntil(() => NewMission.MissionManager.Instance.GetAcceptedMissionById(10001) != null, "the first quest");
            m_session.Run("tap TraceMissionPanel(Clone)/Anchor/Offset/TraceButton");
            // The next quest is taken once its cutscene has played.
            m_session.RunFramesUntil(() => NewMission.MissionManager.Instance.GetAcceptedMissionById(10002) != null, "the hand-in and the next quest");
            // Opens the daily patrol and starts entry 3; the patrol then walks to the elder, so
            // his dialogue appears only after some frames.
            m_session.OpenMenu(22, "tap CheckInPanel(Clone)/Anchor/Offset/ScrollView/PveButton/3", "tap CheckInPanel(Clone)/Anchor/Offset/Content/3/ButtonChallenge");
            // Waits until the first button of the elder's dialogue reads "Shop".
            m_session.RunFramesUntil(() => m_session.Label(dialogue + "Btn1") == "Shop", "the elder's dialogue");

            m_session.Run("tap " + dialogue + "Btn1", "wait 1");
            Assert.Equal("Small Potion", m_session.Label(shop + "Package/Panel/Sprite/1/Name"));
            Assert.Equal("20", m_session.Label(shop + "BuyInfo/NeedMoney"));
            int gold = int.Parse(m_session.Label(shop + "Money/Coin"));
            // Both counts are read before buying; great holds the count of item 5004, the item of
            // the refused buy below.
            int potions = BackpackInfoManager.Instance.GetItemCountInBag(5001), great = BackpackInfoManager.Instance.GetItemCountInBag(5004);
            m_session.Run("tap " + shop + "BuyInfo/BuyButton", Confirm, "wait 1");
            Assert.Equal((gold - 20).ToString(), m_session.Label(shop + "Money/Coin"));
            Assert.Equal(potions + 1, BackpackInfoManager.Instance.GetItemCountInBag(5001));

            // 10000 gold is more than the player has: the server's refusal, the client's tip.
            m_session.Run("tap " + shop + "Package/Panel/Sprite/3", "tap " + shop + "BuyInfo/BuyButton", Confirm, "wait 1");
            // The expected tip is the client's own text for SystemNotEnoughMoney, so the test
            // follows the error table's wording.
            Assert.Contains("label \"" + GameLogic.ErrorDesc.GetErrorCodeDesc(GameLogic.ErrorCode.SystemNotEnoughMoney).text + "\"",
                m_session.Run("screen SystemInfoPanel(Clone)"));
            // Gold stays where the first purchase left it and the count of item 5004 is unchanged,
            // so the refused buy took and gave nothing.
            Assert.Equal((gold - 20).ToString(), m_session.Label(shop + "Money/Coin"));
            Assert.Equal(great, BackpackInfoManager.Instance.GetItemCountInBag(5004));
            m_session.Run("tap " + shop + "CloseButton");
        }
    }
}
