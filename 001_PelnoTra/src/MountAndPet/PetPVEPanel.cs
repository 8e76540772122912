/*
 * Drives the pet PVE activity screen: a collapsible chapter and stage catalog built from
 * PetActivityManager.CatalogList, the player's pet team, the selected stage's enemy team and gift
 * items, the power value and the star-reward progress. Awake caches the child widgets and
 * subscribes to the Sig.MountAndPet signals, and OnPreDestroy removes them. Each signal handler
 * ignores its payload and redraws its section from the singleton managers. Clicking a chapter
 * header re-lays the catalog. Clicking a stage node fills the enemy, gift and power sections, and
 * the sweep and battle buttons act on that stage. Every list reuses child nodes cloned from a
 * template and found by name, and destroys any left over.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Locale;
using Game;
using UICommon;
using Database;
using Object = UnityEngine.Object;

namespace MountAndPet
{
    public class PetPVEPanel : UIScene
    {
        /// <summary>
        /// Chapter number of the last clicked header, or -1 before any click; OnSelected compares
        /// against it so that clicking the same header again keeps the current stage selection.
        /// </summary>
        int m_postExpandIndex = -1;

        /// <summary>
        /// Extra gap above and below each chapter header. Starting from y = 200, the first header
        /// sits at 195 and its first stage at 140, with later stages at 90, 40, and so on.
        /// </summary>
        float distanceRootAndLeaf = 5.0f;
        /// <summary>
        /// Vertical step per stage row; RepositionCatalog also uses half of it plus
        /// distanceRootAndLeaf (30) as the scroll margin.
        /// </summary>
        float distance = 50.0f;

        #region UI
        Transform m_myTeamlist;
        /// <summary>
        /// Child "0" of the team list acts as the slot template for both teams; OnPreDestroy and
        /// DisplayMyTeam keep it while destroying the clones.
        /// </summary>
        Transform m_teamNode; //队伍节点
        UILabel m_myTeamBattleValue;

        Transform m_otherTeamlist;
        UILabel m_otherTeamBattleValue;

        UILabel m_giftMoney;//金钱
        UILabel m_giftExp;//经验
        /// <summary>
        /// Prefab asset cloned for gift slots; the gift list has no template child of its own.
        /// </summary>
        Object m_itemNode;//物品节点
        Transform m_giftlist;//物品list
        GameObject m_curSelectedGift;//选中的礼品

        UILabel m_powerValue;

        UILabel m_rewardExp;//活跃度
        UILabel m_rewardMoney;

        Transform m_buttonGet;//按钮领取

        Transform m_catalogList;//目录list
        Transform m_catalogRoot;
        Transform m_myTeamLeaf;
        /// <summary>
        /// Highlighted stage node; its UICustomDataHolder data is the CatalogInfo that OnCleanOut
        /// and OnBattle act on.
        /// </summary>
        GameObject m_curSelected;//选中的目录
        /// <summary>
        /// Node to scroll into view, recomputed by every DisplayCatalog call and reused by
        /// OnEnable.
        /// </summary>
        Transform m_selectedNode;

        #endregion

        #region API

        void Awake()
        {
            // These handlers must be removed in OnPreDestroy, or the signals would call into a
            // destroyed panel.
            Sig.MountAndPet.slot_SynCatalog += SynCatalog;
            Sig.MountAndPet.slot_SynRewardLevel += SynRewardLevel;
            Sig.MountAndPet.slot_SynStandSort += SynStandSort;
            Sig.MountAndPet.slot_SynPower += SynPower;

            m_myTeamBattleValue = transform.Find("MyTeam/BattleValue").GetComponent<UILabel>();//战斗力
            m_myTeamlist = transform.Find("MyTeam/List");
            m_teamNode = m_myTeamlist.Find("0");


            m_otherTeamBattleValue = transform.Find("OtherTeam/BattleValue").GetComponent<UILabel>();//战斗力
            m_otherTeamlist = transform.Find("OtherTeam/List");//队伍

            m_giftMoney = transform.Find("Gift/Money/Value").GetComponent<UILabel>();
            m_giftExp = transform.Find("Gift/Exp/Value").GetComponent<UILabel>();
            m_giftlist = transform.Find("Gift/List");//礼品
            m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/Diamond/GoodsNode");

            m_powerValue = transform.Find("Power/Stuff/Value").GetComponent<UILabel>();
            UIEventListener.Get(transform.Find("Power/ButtonBuy").gameObject).onClick += OnBuyPower;
            UIEventListener.Get(transform.Find("Power/ButtonCleanOut").gameObject).onClick += OnCleanOut;
            UIEventListener.Get(transform.Find("Power/ButtonBattle").gameObject).onClick += OnBattle;

            m_rewardExp = transform.Find("Reward/Stuff/Value").GetComponent<UILabel>();//活跃度
            m_rewardMoney = transform.Find("Reward/DiamdFrame/Label").GetComponent<UILabel>();//银钻
            m_buttonGet = transform.Find("Reward/button");//领取
            UIEventListener.Get(m_buttonGet.gameObject).onClick += OnGetReward;

            m_catalogList = transform.Find("Catalog");//目录
            m_catalogRoot = m_catalogList.Find("Root");
            m_myTeamLeaf = m_catalogList.Find("Leaf");
        }

        /// <summary>
        /// Removes the signal handlers and destroys cloned nodes. It spares the first two catalog
        /// children and the first team child, because the loops stop above those indices. The gift
        /// and enemy lists are emptied completely.
        /// </summary>
        protected override void OnPreDestroy()
        {
            Sig.MountAndPet.slot_SynCatalog -= SynCatalog;
            Sig.MountAndPet.slot_SynRewardLevel -= SynRewardLevel;
            Sig.MountAndPet.slot_SynStandSort -= SynStandSort;
            Sig.MountAndPet.slot_SynPower -= SynPower;

            for (int i = m_catalogList.childCount - 1; i > 1; i--)
            {
                Object.Destroy(m_catalogList.GetChild(i).gameObject);
            }

            for (int i = m_giftlist.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(m_giftlist.GetChild(i).gameObject);
            }

            for (int i = m_myTeamlist.childCount - 1; i > 0; i--)
            {
                Object.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            for (int i = m_otherTeamlist.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }
        }


        void Start()
        {
            // The base Start runs before any drawing is done.
            base.Start();

            DisplayMyTeam();
            DisplayReward();
            // Lays out the catalog with the chapter holding the first unopened stage expanded, and
            // this also selects a stage and fills the side sections.
            GetExpandChapter();
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", retObject =>
            {
                var texture = retObject as Texture2D;
                if (texture != null)
                {
                    // The callback may arrive after the panel is destroyed; Unity's overloaded
                    // null check on this detects that, and the texture is then unloaded instead of
                    // kept.
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        // The texture is recorded in m_dynaUsedTextures alongside the other
                        // textures this scene loaded dynamically.
                        m_dynaUsedTextures.Add(texture);
                        var obj = transform.FindChild("Texture");
                        if (obj != null)
                        {
                            var rt = obj.GetComponent<UITexture>();
                            if (rt != null)
                            {
                                rt.mainTexture = texture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            });
        }

        void OnEnable()
        {
            // Restores the scroll position whenever the panel is shown again. On the first enable,
            // which comes before Start, m_selectedNode is still null and RepositionCatalog returns
            // at once.
            RepositionCatalog(m_selectedNode);
        }

        //购买体力
        void OnBuyPower(GameObject go)
        {
            MAndPBuyPowerPanel.Open();
        }

        //领取奖励
        void OnGetReward(GameObject go)
        {
            // The request is dropped when OperateCD.OpCdHandle returns false; this button passes
            // 1, while sweep and battle pass 0.5f.
            if (!OperateCD.OpCdHandle(0, true, 1))
            {
                return;
            }
            
            // No local state changes here; the reward section redraws only when SynRewardLevel or
            // SynCatalog fires.
            Network.Messages.U2GS_RequstReward msg = new Network.Messages.U2GS_RequstReward();
            Network.Networker.Instance.SendMessage(msg);
        }

        //扫荡
        void OnCleanOut(GameObject go)
        {
            if (!OperateCD.OpCdHandle(0, true, 0.5f))
            {
                return;
            }

            if (m_curSelected == null) { return; }

            // The checks run in this order: the stage is open, it has 3 stars, and there is enough
            // power for ten times its cost. For example, CostPower 6 needs PowerValue of at least
            // 60, so 55 shows prompt 108735 and nothing is sent.
            CatalogInfo info = Common.UICustomDataHolder.Get(m_curSelected).data  as CatalogInfo;
            if (info != null)
            {
                if(!info.IsOpen)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(124083));
                    return;
                }
                if (info.Star < 3)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(338299));
                    return;
                }
                if (info.CostPower * 10 > Singleton<PetActivityManager>.Instance.PowerValue)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(108735));
                    return;
                }

                U2GS_PetPveSweep msg = new U2GS_PetPveSweep();
                msg.m_id = info.ID;
                Networker.Instance.SendMessage(msg);
            }
        }


        //挑战
        void OnBattle(GameObject go)
        {
            if (!OperateCD.OpCdHandle(0, true, 0.5f))
            {
                return;
            }

            if (m_curSelected == null) { return; }

            CatalogInfo info = Common.UICustomDataHolder.Get(m_curSelected).data  as CatalogInfo;
            if (info == null) return;

            // Unlike sweep, no open, star or power check is made before calling
            // PetActivityManager.PVEBattle.
            Singleton<PetActivityManager>.Instance.PVEBattle(info.ID);
        }


        //查看目录详情
        void OnSelected(GameObject go)
        {
            // Serves both kinds of node. Chapter headers are named by their chapter number and
            // parse as ints, while stage nodes are named "node{n}", fail the parse and take the
            // else branch.
            int chapter = 0;
            if (int.TryParse(go.name, out chapter))
            {
                // The parameter is true when this header is the expanded one, so clicking it
                // passes -1 and collapses every chapter. Clicking a collapsed header expands it,
                // and isReSelect is false only when it is the same header clicked last time.
                bool display = (bool)UIEventListener.Get(go).parameter;
                DisplayCatalog(display ? -1 : chapter, m_postExpandIndex != chapter);

                m_postExpandIndex = chapter;
            }
            else
            {
                // Clicking the already selected stage does nothing; DisplayCatalog relies on this
                // when it re-selects m_curSelected without changes.
                if (m_curSelected != null && m_curSelected == go) return;

                if (m_curSelected != null)
                {
                    m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
                }

                m_curSelected = go;

                if (m_curSelected != null)
                {
                    m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
                }

                CatalogInfo info = Common.UICustomDataHolder.Get(go).data  as CatalogInfo;
                if (info == null)
                {
                    return;
                }

                DisplayOtherTeam(info);
                DisplayGift(info);
                DisplayPower();
            }
        }

        //查看我的队伍
        void OnSelectedMyTeam(GameObject go)
        {
            MAndPStandSortPanel.Open(true);
        }

        //查看礼品
        void OnSelectedGift(GameObject go)
        {
            // Gift slots carry a Goods.ItemInfo set by DisplayGift, so the tip shows that item's
            // id.
            Goods.GoodsInfoBase info = Common.UICustomDataHolder.Get(go).data  as Goods.GoodsInfoBase;
            if(info != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_id,go);
            }

            if(m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelectedGift = go;

            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }

        }

        #endregion

        #region Signal Function

        /// <summary>
        /// Redrawing the catalog here recomputes which chapter is expanded, so any chapter the
        /// player expanded by hand is replaced.
        /// </summary>
        void SynCatalog(List<CatalogInfo>  ary)
        {
            GetExpandChapter();
            DisplayReward();
        }

        void SynRewardLevel(byte level)
        {
            DisplayReward();
        }

        void SynStandSort(List<ushort> ary)
        {
            DisplayMyTeam();
        }

        void SynPower(int power)
        {
            DisplayPower();
        }
        #endregion

        #region private Function

        //目录
        void DisplayCatalog(int curDeployCatalog, bool isReSelect = true)
        {
            for (int i = 0; i < m_catalogList.childCount; i++)
            {
                // Hides every child, the templates included, so nodes from a chapter that is now
                // collapsed stay hidden unless reactivated below.
                m_catalogList.GetChild(i).gameObject.SetActive(false);
            }

            float totalDistance = 200;

            int postChapter = -1;
            m_selectedNode = null;
            if (m_curSelected != null && !isReSelect) m_selectedNode = m_curSelected.transform;
            List<CatalogInfo> catalogList = Singleton<PetActivityManager>.Instance.CatalogList;
            for (int i = 0; i < catalogList.Count; i++)
            {
                CatalogInfo info = catalogList[i];
                CatalogInfo postInfo = i <= 0 ? null : catalogList[i - 1];
                // Stops at a new chapter whose first stage is closed when the previous chapter's
                // last stage is also closed. A locked chapter is therefore listed only right after
                // a chapter that has been finished.
                if (!info.IsOpen && postInfo != null && postInfo.Chapter != info.Chapter && !postInfo.IsOpen)
                {
                    break;
                }

                // A header is made each time the chapter changes, so stages of one chapter must be
                // contiguous in CatalogList.
                if (postChapter != info.Chapter)
                {
                    postChapter = info.Chapter;

                    Transform currNode = m_catalogList.Find(postChapter.ToString());
                    if (currNode == null)
                    {
                        GameObject nodeGo = Object.Instantiate(m_catalogRoot.gameObject) as GameObject;
                        currNode = nodeGo.transform;
                        currNode.name = postChapter.ToString();
                        currNode.parent = m_catalogList;
                        currNode.localScale = Vector3.one;
                    }
                    currNode.gameObject.SetActive(true);


                    totalDistance -= distanceRootAndLeaf;
                    currNode.localPosition = new Vector3(0, totalDistance, 0);
                    // Leaves room for the header row plus a gap. With a collapsed chapter at 195,
                    // the next header lands at 140 - 5 = 135.
                    totalDistance -= (distance + distanceRootAndLeaf);

                    //Label
                    currNode.Find("Label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(142427), info.Chapter);

                    // The expanded chapter's flag gets a different rotation from the collapsed
                    // ones.
                    currNode.Find("flag").localRotation = new Quaternion(0, 0, postChapter != curDeployCatalog ? 180 : 0, 1);

                    int totalStar = 0;
                    int totalStarRange = 0;
                    // Sums stars over the consecutive stages of this chapter at 3 per stage; for
                    // example, stars 3, 2 and 0 give "5/9".
                    for (int j = i; j < catalogList.Count; j++)
                    {
                        CatalogInfo temp = catalogList[j];
                        if (temp.Chapter == postChapter)
                        {
                            totalStar += temp.Star;
                            totalStarRange += 3;
                        }
                        else
                        {
                            break;
                        }
                    }
                    currNode.Find("Value").GetComponent<UILabel>().text = string.Format("{0}/{1}", totalStar, totalStarRange);

                    UIEventListener.Get(currNode.gameObject).onClick = OnSelected;
                    UIEventListener.Get(currNode.gameObject).parameter = postChapter == curDeployCatalog;
                }


                // Only the expanded chapter's stages get nodes.
                if (info.Chapter != curDeployCatalog) continue;

                // Stage nodes are named only by stage number, so a node made for one chapter is
                // reused for the same stage number in another.
                Transform node = m_catalogList.Find(string.Format("node{0}", info.Node));
                if (node == null)
                {
                    GameObject nodeGo = Object.Instantiate(m_myTeamLeaf.gameObject) as GameObject;
                    node = nodeGo.transform;
                    node.name = string.Format("node{0}", info.Node);
                    node.parent = m_catalogList;
                    node.localScale = Vector3.one;
                }
                node.gameObject.SetActive(true);
                node.localPosition = new Vector3(0, totalDistance, 0);
                totalDistance -= distance;

                Common.UICustomDataHolder.Get(node.gameObject).data = info;

                UIEventListener.Get(node.gameObject).onClick = OnSelected;

                node.Find("Label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(514035), info.Node);//关卡 n
                node.Find("Value").GetComponent<UILabel>().text = string.Format("{0} {1}",TextManager.GetText_S(519686), info.CostPower);//体力

                // Stars show for open stages, for the first stage in the list, and for a closed
                // stage right after an open one. Every other closed stage shows its Flag and hides
                // its stars.
                bool active = info.IsOpen || postInfo == null || (postInfo.IsOpen ^ info.IsOpen);
                node.Find("Flag").gameObject.SetActive(!active);
                node.Find("Selected").gameObject.SetActive(false);

                for (int j = 0; j < 3; j++)
                {
                    UISprite spr = node.Find(j.ToString()).GetComponent<UISprite>();
                    // A stage with Star 2 lights stars 0 and 1 and greys star 2.
                    UIResourPath.SetAllSprite(ResourceType.Public, spr, info.Star <= j ? "SmallStar_bk" : "SmallStar");
                    spr.gameObject.SetActive(active);
                }

                // By default this picks the first closed stage of the expanded chapter, or else
                // the chapter's last stage.
                if (m_selectedNode == null)
                {
                    if (!info.IsOpen) m_selectedNode = node;
                    else if (i == catalogList.Count - 1 || catalogList[i + 1].Chapter != postChapter) m_selectedNode = node;
                }
            }

            if (m_selectedNode != null)
            {
                // Selecting through OnSelected fills the enemy, gift and power sections for that
                // stage.
                OnSelected(m_selectedNode.gameObject);
                RepositionCatalog(m_selectedNode);
            }
        }

        //我的队伍
        void DisplayMyTeam()
        {
            // Called before any BattleValue is read for the team total.
            Singleton<MAndPManager>.Instance.FlushAllPVEPetBattle();
            int totalValue = 0;
            int index = 0;
            List<ushort> portList = Singleton<PetActivityManager>.Instance.MySortList;

            // Hides the template first; it is reused as slot "0" and reactivated only if
            // MySortList has at least one entry.
            m_teamNode.gameObject.SetActive(false);
            for (int i = 0; i < portList.Count; i++)
            {
                MAPNode node = Singleton<MAndPManager>.Instance.GetInfoByID(portList[i]);
                if(node != null)
                {
                    totalValue += node.BattleValue;
                }

                Transform go = m_myTeamlist.Find(index.ToString());
                if (go == null)
                {
                    GameObject root = Object.Instantiate(m_teamNode.gameObject) as GameObject;
                    go = root.transform;
                    go.name = index.ToString();
                    go.parent = m_myTeamlist;
                    go.localScale = Vector3.one;
                }
                // Slots step 105 units from x = -265, so slot 3 sits at x = 50.
                go.localPosition = new Vector3(-265 + index * 105, 0, 0);
                go.gameObject.SetActive(true);
                UISprite icon = go.Find("Icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(node != null);
                if(node != null)UIResourPath.SetAllIcon(ResourceType.Item, icon, node.Icon.ToString());
                UISprite quality = go.Find("Quality").GetComponent<UISprite>();
                quality.gameObject.SetActive(node != null);
                if(node != null)UIResourPath.SetAllSprite(ResourceType.Public, quality, "Gridbak_" + node.Quality.ToString());

                UISprite type = go.Find("Type").GetComponent<UISprite>();
                type.gameObject.SetActive(false);

                UISprite add = go.Find("Add").GetComponent<UISprite>();
                // An id with no MAPNode becomes an empty slot that shows Add instead of an icon
                // and quality frame; every slot opens the stand-sort panel.
                add.gameObject.SetActive(node == null);

                UIEventListener.Get(go.gameObject).onClick = OnSelectedMyTeam;

                index++;
            }

            // Keeps at least one child, so the template "0" survives an empty team.
            for (int i = m_myTeamlist.childCount - 1, count = Mathf.Max(index,1); i >= count; i--)
            {
                Object.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }


            m_myTeamBattleValue.text = string.Format(TextManager.GetText_S(104218), totalValue);
        }

        //布阵队伍
        void DisplayOtherTeam(CatalogInfo data)
        {
            int index = 0;
            for (int i = 0; i < data.MousterList.Count; i++)
            {
                Database.Monster node = Database.Monster.Get(data.MousterList[i]);
                // Monsters missing from Database.Monster are skipped without taking a slot, so
                // index can lag behind i.
                if (node == null) continue;
                Transform go = m_otherTeamlist.Find(index.ToString());
                if (go == null)
                {
                    GameObject root = Object.Instantiate(m_teamNode.gameObject) as GameObject;
                    go = root.transform;
                    go.name = index.ToString();
                    go.parent = m_otherTeamlist;
                    go.localScale = Vector3.one;
                }
                go.localPosition = new Vector3(-265 + index * 105, 62, 0);
                go.gameObject.SetActive(true);
                // The icon is read by the original position i, and a missing entry falls back to
                // icon id 0.
                int iconId = i >= data.MousterIconList.Count ? 0 : data.MousterIconList[i];
                UISprite icon = go.Find("Icon").GetComponent<UISprite>();
                UISprite quality = go.Find("Quality").GetComponent<UISprite>();
                quality.gameObject.SetActive(false);
                icon.gameObject.SetActive(true);
                UIResourPath.SetAllIcon(ResourceType.Item, icon, iconId.ToString());

                go.Find("Type").gameObject.SetActive(false);
                go.Find("Add").gameObject.SetActive(false);

                index++;
            }

            // Every slot beyond the monsters shown is destroyed; this list keeps no template.
            for (int i = m_otherTeamlist.childCount - 1, count = Mathf.Max(index, 0); i >= count; i--)
            {
                Object.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }

            m_otherTeamBattleValue.text = string.Format(TextManager.GetText_S(303914),data.BattleValue);
        }

        //显示礼品
        void DisplayGift(CatalogInfo data)
        {
            // The slots hold unbound ItemInfo entries with count 1, built from ids found in
            // Database.Item; ids that are not found are skipped.
            m_giftMoney.text = data.money.ToString();
            m_giftExp.text = data.exp.ToString();
            int index = 0;
            for (int i = 0; i < data.GiftList.Count; i++)
            {
                Database.Item node = Database.Item.Get(data.GiftList[i]);
                if (node == null) continue;
                Transform go = m_giftlist.Find(index.ToString());
                if (go == null)
                {
                    GameObject cObj = Object.Instantiate(m_itemNode) as GameObject;
                    go = cObj.transform;
                    go.name = index.ToString();
                    go.parent = m_giftlist;
                    go.localScale = 0.8f * Vector3.one;
                }
                // Slots step 80 units from x = -110 and were cloned at 0.8 scale.
                go.localPosition = new Vector3(-110 + index * 80, 0, 0);

                Goods.ItemInfo itemInfo = new Goods.ItemInfo();
                itemInfo.isBind = false;
                itemInfo.m_id = (uint)node.id;
                itemInfo.m_count = 1;

                Common.UICustomDataHolder.Get(go.gameObject).data = itemInfo;
                UIEventListener.Get(go.gameObject).onClick = OnSelectedGift;
                go.GetComponent<GoodsNodeInfo>().UpdateData(null, null);
                index++;
            }

            for (int i = m_giftlist.childCount - 1, count = Mathf.Max(index, 0); i >= count; i--)
            {
                Object.Destroy(m_giftlist.GetChild(i).gameObject);
            }
        }

        //显示体力
        void DisplayPower()
        {
            m_powerValue.text = string.Format("{0}/100", Singleton<PetActivityManager>.Instance.PowerValue);//体力
        }

        void DisplayReward()
        {
            // Star progress is compared against the threshold of the current reward tier.
            int totalExp = Singleton<PetActivityManager>.Instance.GetOpenStarCount();

            int needExp = 0;
            int showDiamd = 0;
            GlobalSetup config = GlobalSetup.Get("petwar_stargift");
            if(config != null && config.setpara != null)
            {
                int index = Singleton<PetActivityManager>.Instance.RewardValue;
                // The tier is RewardValue clamped to the last row of the petwar_stargift table, so
                // with 3 rows a RewardValue of 5 reads row 2.
                int value = index >= config.setpara.GetArrayCount() ? (config.setpara.GetArrayCount() - 1) : index;
                DataTable sub = config.setpara.GetTable(value);
                // Each row must hold exactly two integers, the stars needed and the diamond
                // amount; otherwise both stay 0.
                if (sub != null && sub.GetArrayCount() == 2)
                {
                    needExp = sub.GetInteger(0);
                    showDiamd = sub.GetInteger(1);
                }
            }

            // The button is disabled and greyed while stars fall short. With needExp 0 (config
            // missing) it is always enabled.
            m_buttonGet.GetComponent<BoxCollider>().enabled = totalExp >= needExp;
            m_buttonGet.GetComponent<UISprite>().color = totalExp < needExp ? Color.gray : Color.white;

            // A shortfall draws the current count in red using NGUI colour markup.
            m_rewardExp.text = string.Format(totalExp < needExp ? "[ff0000]{0}[-]/{1}" : "{0}/{1}", totalExp, needExp);
            m_rewardMoney.text = showDiamd.ToString();
        }

        //选中目录
        void GetExpandChapter()
        {
            CatalogInfo openCatalog = null;
            List<CatalogInfo> catalogList = Singleton<PetActivityManager>.Instance.CatalogList;
            for (int i = 0; i < catalogList.Count; i++)
            {
                CatalogInfo info = catalogList[i];
                if (!info.IsOpen)
                {
                    openCatalog = info;
                    break;
                }
            }

            if (openCatalog == null)
            {
                openCatalog = catalogList[catalogList.Count - 1];
            }

            DisplayCatalog(openCatalog.Chapter);
        }

        /// <summary>
        /// Resets the scroll view, then measures the panel edges relative to the node so that it
        /// can be moved into view.
        /// </summary>
        void RepositionCatalog(Transform selectedNode)
        {
            if (selectedNode == null) return;

            float item = distance/2 + distanceRootAndLeaf;

            UIScrollView scrollView = m_catalogList.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
            UIPanel panel = m_catalogList.GetComponent<UIPanel>();
            UISprite sprite = selectedNode.GetComponent<UISprite>();
            // NGUI returns the sides in the order left, top, right, bottom, in the node's local
            // space.
            Vector3[] corners = panel.GetSides(selectedNode);
            // If the node is within 30 units of the bottom edge, the content moves by that
            // overlap; the next line does the same for the top edge.
            if (corners[3].y + item > 0.0f) scrollView.MoveRelative(new Vector3(0f, corners[3].y + item, 0.0f));
            if (corners[1].y - item < 0.0f) scrollView.MoveRelative(new Vector3(0f, corners[1].y - item, 0.0f));
        }
        #endregion
    }
}
