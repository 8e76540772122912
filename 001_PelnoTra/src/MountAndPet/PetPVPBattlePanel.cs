/*
 * A Unity UI panel for a pet PVP battle over one city: it shows the player's posted pet team, the
 * team holding the city, the city's rewards, a sack count and a time value. Open reuses or creates
 * the single panel and stores the CityInfo in m_data. Awake caches child widgets and subscribes to
 * two MountAndPet signals, and Start then fills every section from m_data and PetActivityManager.
 * The signals later redraw the own team and the sack count, and OnPreDestroy unsubscribes and
 * destroys the spawned rows.
 */
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using Game;
using UICommon;
using UnityEngine;
using Goods;
using System;

namespace MountAndPet
{

    public class PetPVPBattlePanel : UIScene
    {

        /// <summary>
        /// Reuses an existing panel by reactivating it and only loads the prefab when none is
        /// found. m_data is assigned in both cases, and it is set before Start reads it.
        /// </summary>
        public static PetPVPBattlePanel Open(CityInfo data)
        {
            PetPVPBattlePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<PetPVPBattlePanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<PetPVPBattlePanel>("UI/Panel/MountAndPet/PetPVPBattlePanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.m_data = data;
            return panel;
        }

        /// <summary>
        /// Subscribes to the signals so DisplayMyTeam and DisplaySack rerun when the posted team or
        /// sack count changes. Each subscription is matched by a removal in OnPreDestroy.
        /// </summary>
        private void Awake()
        {
            Sig.MountAndPet.slot_NoticeSackNum += DisplaySack;
            Sig.MountAndPet.slot_NoticePosition += DisplayMyTeam;
            UIResourPath.SetAllIcon(ResourceType.Item, transform.Find("Anchor/Operate/Icon").GetComponent<UISprite>(), "522");

            m_myTeamBattleValue = transform.Find("Anchor/MyTeam/BattleValue").GetComponent<UILabel>();
            m_myTeamlist = transform.Find("Anchor/MyTeam/List");
            // Child "0" of the team list is the template that every team slot is cloned from, and
            // its x position is where the row starts.
            m_teamNode = m_myTeamlist.Find("0");
            m_myTeamfirstX = m_teamNode.localPosition.x;

            m_otherTeamBar = transform.Find("Anchor/OtherTeam");
            m_otherTeamlist = transform.Find("Anchor/OtherTeam/List");
            m_otherTeamBattleValue = transform.Find("Anchor/OtherTeam/BattleValue").GetComponent<UILabel>();
            m_captureName = transform.Find("Anchor/OtherTeam/BelongName").GetComponent<UILabel>();
            m_otherTittle = transform.Find("Anchor/OtherTeam/Tittle").GetComponent<UILabel>();

            m_noTip = transform.Find("Anchor/NoDesc").GetComponent<UILabel>();
            m_noTip.gameObject.SetActive(false);

            m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode");
            m_giftlist = transform.Find("Anchor/Gift/List");

            m_sack = transform.Find("Anchor/Operate/Number").GetComponent<UILabel>();
            // The label's authored text is kept as a format string, so it must contain a {0}
            // placeholder that DisplaySack fills in.
            m_sackStrText = m_sack.text; 
            m_time = transform.Find("Anchor/Operate/TimeLabel").GetComponent<UILabel>();
			// The time label's text is likewise kept as the format template that Start uses.
			m_timeStrText = m_time.text; 
    
			UIEventListener.Get(transform.Find("Anchor/Operate/ButtonBattle").gameObject).onClick += OnBattle;
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;        
        }

        protected override void OnPreDestroy()
        {
             Sig.MountAndPet.slot_NoticeSackNum -= DisplaySack;
             Sig.MountAndPet.slot_NoticePosition -= DisplayMyTeam;

            // Children are removed from the last index down, so GetChild(i) still refers to an
            // existing child on each pass.
            for (int i = m_giftlist.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(m_giftlist.GetChild(i).gameObject);
            }

            // Stops at index 1 because child 0 of the own team list is the template m_teamNode,
            // which belongs to the prefab itself.
            for (int i = m_myTeamlist.childCount - 1; i > 0; i--)
            {
                UnityEngine.Object.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            for (int i = m_otherTeamlist.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }

        }


        void Start()
        {
            base.Start();
            DisplayMyTeam();
            DisplayOtherTeam(m_data);
            DisplayGift(m_data);
            DisplaySack(Singleton<PetActivityManager>.Instance.Sack);
            m_time.text = string.Format(m_timeStrText, PetPVPPanel.GetIncomeTimeStr((uint)m_data.DuringTime)); 
			// The texture arrives in a callback that may fire after the panel is destroyed. The
			// this and transform checks detect that case, and the texture is then unloaded instead
			// of kept.
			TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak",(retObject) =>
            { 
				var texture2d = retObject as Texture2D; 
				if(texture2d != null ) 
				{ 
				   if(m_dynaUsedTextures != null&&this!=null&&transform!=null) 
				   { 
					   // Recording the texture in m_dynaUsedTextures keeps a reference to every
					   // texture the scene loaded at runtime.
					   m_dynaUsedTextures.Add(texture2d); 
					   Transform trans = transform.FindChild("Anchor/Static/Texture1"); 
					   if(trans!=null) 
					   { 
						   UITexture obj =trans.GetComponent<UITexture>(); 
						   if(obj != null) 
						   { 
							   obj.mainTexture = texture2d; 
						   } 
					   } 
				   }//have Scene for used 
				   else //no scene for using 
				   { 
					   TextureLoader.UnloadTexture(ref texture2d); 
				   } 
				}
           });
        }

        void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this,true);
        }

        void OnBattle(GameObject go)
        {
			// OperateCD.OpCdHandle(0) gates repeated presses, and when it returns false nothing is
			// sent.
			if(!OperateCD.OpCdHandle(0))
			{ 
				return;
			} 
            // The city ID is narrowed to a byte for the request.
            Singleton<PetActivityManager>.Instance.PVPBattle((byte)m_data.ID);
            List<UInt16> tempList = Singleton<PetActivityManager>.Instance.PostBattlePetList;
            // The panel closes only if at least one posted pet ID is nonzero. An all-zero or empty
            // list leaves it open.
            for (int i = 0; i < tempList.Count; i++)
            {
                if (tempList[i] > 0)
                {
                    OnClose(null);
                    return;
                }
            }
        }

        void OnSelectedMyTeam(GameObject go)
        {
            MAndPStandSortPanel.Open(false);
        }

        /// <summary>
        /// Shows item tips for the gift's data, then moves the "Selected" highlight from the
        /// previous gift node to this one. Handles a null previous selection on the first click.
        /// </summary>
        void OnSelectedGift(GameObject go)
        {
            var info = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (info != null)
                Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_id, go, true);

            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelectedGift = go;

            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Draws one slot per entry in PostBattlePetList, including entries with no MAPNode, which
        /// show only the "Add" sprite. It sums the battle values into the label, and each value is
        /// also stored back on its MAPNode.
        /// </summary>
        void DisplayMyTeam()
        {
            int totalBattle = 0;
            int index = 0;
            List<UInt16> tempList = Singleton<PetActivityManager>.Instance.PostBattlePetList;

            // The template is hidden first and shown again only if index 0 is used. With an empty
            // list, slot 0 stays hidden.
            m_teamNode.gameObject.SetActive(false);
            for (int i = 0; i < tempList.Count; i++)
            {
                MAPNode info = Singleton<MAndPManager>.Instance.GetInfoByID(tempList[i]);
                if (info != null)
                {
                    info.BattleValue = Singleton<MAndPManager>.Instance.CalcPVEPetBattle(info);
                    totalBattle += info.BattleValue;
                }
                Transform tempTeam = m_myTeamlist.Find(index.ToString());
                if (tempTeam == null)
                {
                    // Missing slots are cloned from the template and named by their index, so the
                    // next redraw finds and reuses them with Find.
                    var tempPlayer = Instantiate(m_teamNode.gameObject) as GameObject;
                    tempTeam = tempPlayer.transform;
                    tempTeam.name = index.ToString();
                    tempTeam.parent = m_myTeamlist;
                    tempTeam.localScale = Vector3.one;
                }
                // Slots sit 105 units apart from the template's x. For example, index 2 goes to
                // firstX + 210.
                tempTeam.localPosition = new Vector3(m_myTeamfirstX + index * 105, 0, 0);
                tempTeam.gameObject.SetActive(true);

                UISprite icon = tempTeam.Find("Icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(info != null);
                if(info != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, info.Icon.ToString());
                }
                UISprite quality = tempTeam.Find("Quality").GetComponent<UISprite>();
                quality.gameObject.SetActive(info != null);
                if (info != null)
                {
                    UIResourPath.SetAllSprite(ResourceType.Public, quality, "Gridbak_" + info.Quality.ToString());
                }
              
                UISprite add = tempTeam.Find("Add").GetComponent<UISprite>();
                add.gameObject.SetActive(info == null);

                // The handler is assigned with = rather than +=, so reused slots don't collect
                // duplicate handlers over repeated redraws.
                UIEventListener.Get(tempTeam.gameObject).onClick = OnSelectedMyTeam;

                index++;
            }
            // Destroys leftover slots from a longer earlier list. The lower bound of at least 1
            // always keeps child 0, the template.
            for (int i = m_myTeamlist.childCount - 1, max = Math.Max(index, 1); i >= max; i--)
            {
                UnityEngine.Object.Destroy(m_myTeamlist.GetChild(i).gameObject);
            }

            m_myTeamBattleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_teamBattle), totalBattle);
        }

        /// <summary>
        /// The NoDesc tip is shown first and hidden as soon as one pet is drawn. When RoleID is 0,
        /// the whole opponent bar is hidden, the method returns early and the tip stays visible.
        /// </summary>
        void DisplayOtherTeam(CityInfo data)
        {
            m_noTip.gameObject.SetActive(true);
            m_otherTeamBar.gameObject.SetActive(data.RoleID != 0);
            if (data.RoleID == 0)
            {
                return;
            }
            int index = 0;
            for (int i = 0; i < data.PetList.Count; i++)
            {
                // Pets not found by Pet.Get are skipped and do not advance index, so drawn slots
                // stay contiguous.
                Pet info = Pet.Get((int)data.PetList[i]);
                if (info == null)
                {
                    continue;
                }
                Transform tempTeam = m_otherTeamlist.Find(index.ToString());
                if (tempTeam == null)
                {
                    var tempPlayer = Instantiate(m_teamNode.gameObject) as GameObject;
                    tempTeam = tempPlayer.transform;
                    tempTeam.name = index.ToString();
                    tempTeam.parent = m_otherTeamlist;
                    tempTeam.localScale = Vector3.one;
                }
                // Opponent slots start at x 0 and are spaced 105 apart. They are cloned from the
                // own team's template, but only the head icon is shown.
                tempTeam.localPosition = new Vector3(index * 105, 0, 0);
                tempTeam.gameObject.SetActive(true);
                m_noTip.gameObject.SetActive(false);
                UISprite icon = tempTeam.Find("Icon").GetComponent<UISprite>();
                UISprite quality = tempTeam.Find("Quality").GetComponent<UISprite>();

                quality.gameObject.SetActive(false);
                icon.gameObject.SetActive(true);
                UIResourPath.SetAllIcon(ResourceType.Item, icon, info.PetHeadIco.ToString());
       
                UISprite add = tempTeam.Find("Add").GetComponent<UISprite>();
                add.gameObject.SetActive(false);
                index++;
            }
            // Math.Max(index, 0) equals index, so every slot past the drawn pets is destroyed,
            // including all slots when none were drawn.
            for (int i = m_otherTeamlist.childCount - 1, max = Math.Max(index, 0); i >= max; i--)
            {
                UnityEngine.Object.Destroy(m_otherTeamlist.GetChild(i).gameObject);
            }
            m_otherTeamBattleValue.text = string.Format(TextManager.GetText_S(TextDef.pet_teamBattle), data.Force);
            m_captureName.text = data.RoleName;
            // The title combines the city name and level, for example "Name LV.5".
            m_otherTittle.text = string.Format("{0} LV.{1}", data.Name, data.Level);
        }

        /// <summary>
        /// Builds one goods node per reward whose item exists, spaced 90 apart. Unknown item IDs
        /// are skipped without leaving a gap.
        /// </summary>
        void DisplayGift(CityInfo data)
        {
            int index = 0;
            for (int i = 0; i < data.RewardList.Count; i++)
            {
                RewardItem itemInfo = data.RewardList[i];
                Item info = Item.Get(itemInfo.ID);
                if (info == null)
                {
                    continue;
                }
                Transform tempTeam = m_giftlist.Find(index.ToString());
                if (tempTeam == null)
                {
                    var tempPlayer = Instantiate(m_itemNode) as GameObject;
                    tempTeam = tempPlayer.transform;
                    tempTeam.name = index.ToString();
                    tempTeam.parent = m_giftlist;
                    tempTeam.localScale = Vector3.one;
                }
                tempTeam.localPosition = new Vector3(index * 90, 0, 0);

                // An unbound ItemInfo holding the reward's id and count is attached to the node.
                // GoodsNodeInfo.UpdateData renders it, and OnSelectedGift reads it back for the
                // tips.
                var item = new ItemInfo(); 
                item.isBind = false;
                item.m_id = (uint)itemInfo.ID;
                item.m_count = (uint)itemInfo.Count; 
                UICustomDataHolder.Get(tempTeam.gameObject).data = item;
                tempTeam.GetComponent<GoodsNodeInfo>().UpdateData();
                UIEventListener.Get(tempTeam.gameObject).onClick = OnSelectedGift;
                index++;
            }
            // Removes nodes left over from a longer earlier reward list.
            for (int i = m_giftlist.childCount - 1, max = Math.Max(index, 0); i >= max; i--)
            {
                UnityEngine.Object.Destroy(m_giftlist.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Fills the sack template cached in Awake. It is called from Start and from the sack
        /// signal.
        /// </summary>
        void DisplaySack(int num)
        {
            m_sack.text = string.Format(m_sackStrText, num);
        }

        private Transform m_myTeamlist;
        private Transform m_teamNode;
        private UILabel m_myTeamBattleValue;
        /// <summary>
        /// The local x of the template slot, used as the offset for every own-team slot.
        /// </summary>
        private float m_myTeamfirstX;

        private Transform m_otherTeamBar;
        private Transform m_otherTeamlist;
        private UILabel m_otherTeamBattleValue;
        private UILabel m_captureName;
        private UILabel m_otherTittle;
        private UILabel m_noTip;

        private UnityEngine.Object m_itemNode;
        private Transform m_giftlist;
        /// <summary>
        /// The gift node whose "Selected" child is currently shown, or null before any gift is
        /// clicked.
        /// </summary>
        private GameObject m_curSelectedGift;
        
        private UILabel m_sack; 
        private UILabel m_time; 
        string m_sackStrText = string.Empty; 
		string m_timeStrText = string.Empty; 

        /// <summary>
        /// The city being shown. It is set by Open and read by Start and OnBattle.
        /// </summary>
        public CityInfo m_data;
    }

}
