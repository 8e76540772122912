/*
 * Lets the player assign pets to numbered slots and save the order, either as the PVE stand order
 * or as PVP positions. Open sets IsPVE before Start runs on a new scene, and Start copies the
 * saved ID list for that mode into m_tempSortList. m_tempSortList is the working order: entry i is
 * the pet ID in slot i, and 0 means empty. Clicking a pet row adds, removes or places that pet.
 * Clicking a slot empties it and makes it the target for the next row click. Both paths redraw the
 * slots and the chosen markers, and OnSort sends the list and closes.
 */
namespace MountAndPet
{
    using System.Collections.Generic;
    using UnityEngine;
    using Common;
    using Network.Messages;
    using Network;
    using UICommon;

    public class MAndPStandSortPanel : UIScene
    {
        /// <summary>
        /// Picks the list Start loads, the message OnSort sends, and whether pets in the player's
        /// captured cities are left out.
        /// </summary>
        public bool IsPVE;

        private UILabel m_battleValue;

        private Transform m_list;
        private Transform m_node;
        private float m_firstNodeY;

        /// <summary>
        /// Slot transforms under Anchor/Content, added in name order "0", "1" and so on; children
        /// with other names are not added.
        /// </summary>
        private List<Transform> m_sortList = new List<Transform>();

        private List<MAPNode> m_petList = new List<MAPNode>();
        /// <summary>
        /// Working copy of slot pet IDs; because Start copies the ushort values into it, edits
        /// don't reach the manager's list until sent.
        /// </summary>
        private List<ushort> m_tempSortList = new List<ushort>();

        /// <summary>
        /// Pet row whose Selected marker is on.
        /// </summary>
        private GameObject m_curSelected;
        /// <summary>
        /// Slot picked as the target for the next pet row click, or null.
        /// </summary>
        private GameObject m_curSelectedSort;

        public static MAndPStandSortPanel Open(bool isPVE)
        {
            MAndPStandSortPanel scene = Singleton<UIManager>.Instance.FindUISceneByType<MAndPStandSortPanel>();

            if (scene == null)
            {
                scene = Singleton<UIManager>.Instance.OpenScene<MAndPStandSortPanel>("UI/Panel/MountAndPet/MAndPStandSortPanel", true, true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            scene.IsPVE = isPVE;

            return scene;
        }

        void Awake()
        {
            m_battleValue = transform.Find("Anchor/Content/BattleValue").GetComponent<UILabel>();

            m_list = transform.Find("Anchor/PetList/List");
            m_node = m_list.Find("0");
            m_firstNodeY = m_node.localPosition.y;

            Transform sortRoot = transform.Find("Anchor/Content");
            for (int i = 0, iEnd = sortRoot.childCount; i < iEnd; ++i)
            {
                Transform trans = sortRoot.Find(i.ToString());
                if (trans != null)
                {
                    m_sortList.Add(trans);
                }
            }

            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(transform.Find("Anchor/ButtonSort").gameObject).onClick += OnSort;
        }

        protected override void OnPreDestroy()
        {
            m_petList.Clear();
            m_tempSortList.Clear();

            // Stops above index 0, leaving child "0", the row that gets cloned.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
        }

        void Start()
        {
            base.Start();

            m_tempSortList.Clear();
            // Start reads IsPVE, so an already open scene reused by Open keeps the list it loaded
            // first.
            m_tempSortList.AddRange(IsPVE ? Singleton<PetActivityManager>.Instance.MySortList : Singleton<PetActivityManager>.Instance.PostBattlePetList);

            DisplayContent();
            DisplayList(m_tempSortList);

            var path = "Textures/UI/gem_bak_left_1";
            TextureLoader.AsyncLoadTexture(path, retObject =>
            {
                Texture2D retTexture = retObject as Texture2D;
                if (retTexture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(retTexture);

                        Transform tran = transform.FindChild("Anchor/Content/bak");
                        if (tran != null)
                        {
                            UITexture tex = tran.GetComponent<UITexture>();
                            if (tex != null)
                            {
                                tex.mainTexture = retTexture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref retTexture);
                    }
                }
            });
        }

        private void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        private void OnSort(GameObject go)
        {
            if (IsPVE)
            {
                U2GS_StandSort msg = new U2GS_StandSort();
                // The working list goes into the message as is.
                msg.m_petList = m_tempSortList;
                Networker.Instance.SendMessage(msg);
            }
            else
            {
                U2GS_PvpPosSave msg = new U2GS_PvpPosSave();
                msg.m_petList = m_tempSortList;
                Networker.Instance.SendMessage(msg);
            }

            OnClose(null);
        }

        /// <summary>
        /// Three cases. A pet already in the list is removed. A new pet with no target slot goes to
        /// the first empty slot. With a target slot, that slot's pet is cleared and the clicked pet
        /// goes there. For [5,0,7], clicking 5 gives [0,0,7], and clicking 9 gives [5,9,7]. With
        /// slot "2" targeted, clicking 5 gives [0,0,5].
        /// </summary>
        private void OnSelected(GameObject go)
        {
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelected = go;
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }

            // Rows are bound to their pet in DisplayList; with no pet the highlight still changes
            // but the list does not.
            MAPNode info = UICustomDataHolder.Get(go).data as MAPNode;
            if (info == null)
            {
                return;
            }

            bool find = false;
            for (int i = 0; i < m_tempSortList.Count; i++)
            {
                if (m_tempSortList[i] == info.ID)
                {
                    m_tempSortList[i] = 0;
                    find = true;
                    break;
                }
            }

            int index = -1;
            if (m_curSelectedSort == null)
            {
                // !find stops the search, so a removed pet is not re-added elsewhere; a full list
                // adds nothing.
                for (int i = 0; !find && i < m_tempSortList.Count; i++)
                {
                    if (m_tempSortList[i] == 0)
                    {
                        index = i;
                        break;
                    }
                }
            }
            else
            {
                // The target slot's pet comes from its data holder, which DisplayContent sets to
                // null for an empty slot.
                MAPNode node = UICustomDataHolder.Get(m_curSelectedSort).data as MAPNode;
                if(node != null)
                {
                    for (int i = 0; i < m_tempSortList.Count; i++)
                    {
                        if( m_tempSortList[i] == node.ID )
                        {
                            m_tempSortList[i] = 0;
                            break;
                        }
                    }
                }
                // The slot index comes from its name; if parsing fails, TryParse leaves index at
                // 0.
                int.TryParse(m_curSelectedSort.name, out index);
                // The target is used once and then cleared.
                m_curSelectedSort = null;
            }

            // Guards against slot names past the list length.
            if (index >= 0 && index < m_tempSortList.Count)
            {
                m_tempSortList[index] = info.ID;
            }

            DisplayContent();
            UpdataList();
        }

        /// <summary>
        /// A filled slot is emptied at once; whether filled or not, it becomes the target and its
        /// Mark turns on.
        /// </summary>
        private void OnSelectedSort(GameObject go)
        {
            MAPNode info = UICustomDataHolder.Get(go).data as MAPNode;
            if (info != null)
            {
                for (int i = 0; i < m_tempSortList.Count; i++)
                {
                    if (m_tempSortList[i] == info.ID)
                    {
                        m_tempSortList[i] = 0;
                        // DisplayContent still sees the old target here, so the Mark change below
                        // is what moves the marker.
                        DisplayContent();
                        UpdataList();
                        break;
                    }
                }
            }


            if (m_curSelectedSort != null)
            {
                m_curSelectedSort.transform.Find("Mark").gameObject.SetActive(false);
            }

            m_curSelectedSort = go;
            if (m_curSelectedSort != null)
            {
                m_curSelectedSort.transform.Find("Mark").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs only from Start; rows keep their order until the panel reopens.
        /// </summary>
        private void DisplayList(List<ushort> sortAry)
        {
            m_petList.Clear();
            m_petList.AddRange(Singleton<MAndPManager>.Instance.MAPetList);
            // Orders by BattleValue, highest first.
            m_petList.Sort((x, y) => { return y.BattleValue - x.BattleValue; });

            int index = 0;
            m_node.gameObject.SetActive(false);
            BoxCollider collider = m_node.GetComponent<BoxCollider>();

            for (int i = 0; i < m_petList.Count; i++)
            {
                MAPNode data = m_petList[i];
                // Unlit and special pets, and in PVP pets placed in the player's captured cities,
                // get no row.
                if (!data.IsLight)
                {
                    continue;
                }

                if (!IsPVE && IsCaptureCity(data.ID))
                {
                    continue;
                }

                if (data.IsSpecial)
                {
                    continue;
                }

                // Rows are named by index, so "0", the row that gets cloned, is reused as the
                // first shown row.
                Transform t = m_list.Find(index.ToString());
                if (t == null)
                {
                    GameObject go = Instantiate(m_node.gameObject) as GameObject;
                    t = go.transform;
                    t.name = index.ToString();
                    t.parent = m_list;
                    t.localScale = Vector3.one;
                }

                // Rows stack downward by the collider height, as in the slot panel's skill list.
                t.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - index * collider.size.y, 0);
                t.gameObject.SetActive(true);

                UIResourPath.SetAllIcon(ResourceType.Item, t.Find("Icon").GetComponent<UISprite>(), data.Icon.ToString());
                UIResourPath.SetAllSprite(ResourceType.Public, t.Find("Quality").GetComponent<UISprite>(), "Gridbak_" + data.Quality.ToString());
                UILabel nameLabel = t.Find("Name").GetComponent<UILabel>();
                nameLabel.text = data.Name;
                nameLabel.color = Goods.GoodsValue.GetColor(data.Quality);

                t.Find("Right/BattleValue").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.BATTLE_VALUE), data.BattleValue);
                t.Find("Right/Flag").gameObject.SetActive(false);
                t.Find("Selected").gameObject.SetActive(false);

                UpdataListOne(t, data);

                // Binds the pet so OnSelected and UpdataList can read it back.
                UICustomDataHolder.Get(t.gameObject).data = data;
                UIEventListener.Get(t.gameObject).onClick = OnSelected;
                ++index;
            }
        }

        /// <summary>
        /// Shows the Choice marker when the pet's ID is anywhere in the working list.
        /// </summary>
        private void UpdataListOne(Transform node, MAPNode info)
        {
            bool isChosen = false;
            for (int i = 0; i < m_tempSortList.Count; i++)
            {
                if (m_tempSortList[i] == info.ID)
                {
                    isChosen = true;
                    break;
                }
            }
            node.Find("Right/Choice").gameObject.SetActive(isChosen);
        }

        /// <summary>
        /// Refreshes only the Choice markers; rows with no bound pet are skipped.
        /// </summary>
        private void UpdataList()
        {
            for (int i = 0; i < m_list.childCount; ++i)
            {
                Transform t = m_list.GetChild(i);
                MAPNode data = UICustomDataHolder.Get(t.gameObject).data as MAPNode;
                if (data != null)
                {
                    UpdataListOne(t, data);
                }
            }
        }

        /// <summary>
        /// Redraws every slot from the working list and totals its battle value. Slots past the
        /// list's end, or whose ID maps to no pet, show empty and add nothing. Each slot's data
        /// holder is set to its pet or null, which OnSelected and OnSelectedSort read.
        /// </summary>
        private void DisplayContent()
        {
            int battleValue = 0;
            for (int i = 0; i < m_sortList.Count; i++)
            {
                MAPNode info = null;
                if (i < m_tempSortList.Count)
                {
                    info = Singleton<MAndPManager>.Instance.GetInfoByID(m_tempSortList[i]);
                    if (info != null)
                    {
                        battleValue += info.BattleValue;
                    }
                }

                Transform t = m_sortList[i];
                UISprite icon = t.Find("Item/Icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(info != null);
                if (info != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, info.Icon.ToString());
                }

                UISprite quality = t.Find("Item/Quality").GetComponent<UISprite>();
                quality.gameObject.SetActive(info != null);
                if (info != null)
                {
                    UIResourPath.SetAllSprite(ResourceType.Public, quality, "Gridbak_" + info.Quality.ToString());
                }

                // Keeps the Mark on the current target slot across redraws.
                t.Find("Mark").gameObject.SetActive(m_curSelectedSort == t.gameObject);
                UICustomDataHolder.Get(t.gameObject).data = info;
                UIEventListener.Get(t.gameObject).onClick = OnSelectedSort;
            }

            m_battleValue.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.BATTLE_VALUE), battleValue);
        }

        /// <summary>
        /// True when any city whose RoleID matches the local role lists this pet ID.
        /// </summary>
        private bool IsCaptureCity(ushort petID)
        {
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

            List<CityInfo> cityList = Singleton<PetActivityManager>.Instance.GetCityList();
            for (int i = 0; i < cityList.Count; i++ )
            {
                CityInfo city = cityList[i];
                if (roleID != city.RoleID)
                {
                    continue;
                }

                if (city.PetList.Contains(petID))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
