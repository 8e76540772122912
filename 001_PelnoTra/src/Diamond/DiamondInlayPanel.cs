/*
 * Runs a gem-inlay panel: a set of gem slots laid out eight per page over four swipeable pages,
 * plus an attribute list for the selected slot. Awake finds the slot objects and wires the
 * buttons. UpdateSlotAll then binds each slot to its DiamondInfo and selects the first slot.
 * Selecting a slot runs CalcAtrribute, which fills m_attributeList, and then UpdateAtrributeList,
 * which copies that list into cloned label rows. The unload and load buttons send
 * GemEmbedOff/GemEmbedOn requests, and the slot_UpdateSlotOne signal refreshes one slot and, when
 * it is the selected slot, the attribute list. LoadAll builds m_inlayList first and then either
 * sends it at once or waits for a confirmation dialog to call ConfirmLoadAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Diamond
{
	using Common;
	using Network;
	using Network.Messages;
	using Locale;
	using Goods;

    /// <summary>
    /// Slot state is kept on each slot's GameObject through UICustomDataHolder, so click handlers
    /// and LoadAll read the DiamondInfo from the object rather than from DiamondManager directly.
    /// </summary>
    public class DiamondInlayPanel : UIScene
    {
        /// <summary>
        /// The slot clicked last; OnSelected compares the new click against it to tell a first
        /// click, which shows attributes, from a repeat click, which opens the select panel or
        /// tips.
        /// </summary>
        GameObject m_curSelected;
        /// <summary>
        /// Container of the attribute rows; rows are its children named "0", "1", "2", and so on by
        /// position.
        /// </summary>
        Transform m_list;
        /// <summary>
        /// The template row, child "0", which is also used as the first visible row.
        /// </summary>
        Transform m_node;
        /// <summary>
        /// Y of the template row; each later row sits one collider height below the row before it.
        /// </summary>
        float m_firstNodeY;
        UICenterOnChild m_grid;
        UILabel m_pageValue;

        /// <summary>
        /// One attribute row: a label, its value, and IsGray for next-level preview rows, which are
        /// drawn gray instead of green.
        /// </summary>
        public class AttributeNode
        {
            public bool IsGray;
            public string Name = string.Empty;
            public string Value = string.Empty;
        }

        /// <summary>
        /// Slot i here is paired with DiamondAry[i] in UpdateSlotAll and UpdateSlotOne, so the
        /// pairing holds only while every slot object b0..bN exists.
        /// </summary>
        List<Transform> m_slotAry = new List<Transform>();
        /// <summary>
        /// Scratch list refilled by DiamondManager.SetDiamondProperty for each level that
        /// CalcAtrribute shows.
        /// </summary>
        List<GemProperty> m_gemPro = new List<GemProperty>();
        List<AttributeNode> m_attributeList = new List<AttributeNode>();
        List<Transform> m_pageBackList = new List<Transform>();
        /// <summary>
        /// Filled by LoadAll and read by ConfirmLoadAll; it is a field so the dialog's confirm
        /// callback can still reach it after LoadAll returns.
        /// </summary>
        List<GemEmbedInfo> m_inlayList = new List<GemEmbedInfo>();

        void Awake()
        {
            // Unsubscribed in OnPreDestroy.
            Game.Sig.diamond.slot_UpdateSlotOne += UpdateSlotOne;

            UIEventListener.Get(transform.Find("Unload").gameObject).onClick += UnloadOne;
            UIEventListener.Get(transform.Find("UnloadAll").gameObject).onClick += UnloadAll;
            UIEventListener.Get(transform.Find("LoadAll").gameObject).onClick += LoadAll;
            UIEventListener.Get(transform.Find("Page/Left").gameObject).onClick += OnButtonArrowLeft;
            UIEventListener.Get(transform.Find("Page/Right").gameObject).onClick += OnButtonArrowRight;

            for (int i = 0, cnt = Singleton<DiamondManager>.Instance.DiamondAry.Count; i < cnt; i++)
            {
                // Slot i lives on page i / 8; for example, i = 10 resolves to "List/1/b10".
                Transform t = transform.Find(string.Format("List/{0}/b{1}", i / 8, i));
                if (t != null) m_slotAry.Add(t);
            }
            for (int i = 0; i < 4; i++)
            {
                // Exactly four page backgrounds; the arrow buttons clamp the page index to this
                // list.
                m_pageBackList.Add(transform.Find("List/" + i));
            }

            m_grid = transform.Find("List").GetComponent<UICenterOnChild>();
            m_grid.onCenter = OnCenterCallback;

            m_pageValue = transform.Find("Page/Value").GetComponent<UILabel>();
            // isFirst forces the label to page 1, because the grid may not have centered on a page
            // yet.
            UpdatePageInfo(true);

            m_list = transform.Find("Attribute/AttributeList");
            m_node = transform.Find("Attribute/AttributeList/0");
            m_firstNodeY = m_node.localPosition.y;
            // The template stays hidden until UpdateAtrributeList has at least one row to show.
            m_node.gameObject.SetActive(false);

            // Must run after m_list, m_node and m_firstNodeY are set, because it selects the first
            // slot, which builds the attribute rows from the template.
            UpdateSlotAll();
        }

        protected override void OnPreDestroy()
        {
            // Destroys the cloned rows from last to first and stops before index 0, so the first
            // child, the template row, is left alone.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
            // Unsubscribing stops the signal from calling into this panel after it is gone.
            Game.Sig.diamond.slot_UpdateSlotOne -= UpdateSlotOne;
        }

        void Start()
        {
            base.Start();
            // Loads five background textures asynchronously. Each callback checks that the panel
            // still exists (this != null uses Unity's destroyed-object test). If it does, the
            // callback records the texture in m_dynaUsedTextures and assigns it; otherwise it
            // unloads the texture at once.
            TextureLoader.AsyncLoadTexture("Textures/UI/gem_bak_right", retObject =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform textureNode = transform.Find("Attribute/bak");
                        if (textureNode != null)
                        {
                            UITexture img = textureNode.GetComponent<UITexture>();
                            if (img != null)
                            {
                                img.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
            // The four gem_bak_left textures go to the page backgrounds List/0 through List/3, in
            // order.
            TextureLoader.AsyncLoadTexture("Textures/UI/gem_bak_left_1", retObject =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform textureNode = transform.FindChild("List/0");
                        if (textureNode != null)
                        {
                            UITexture img = textureNode.GetComponent<UITexture>();
                            if (img != null)
                            {
                                img.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
            TextureLoader.AsyncLoadTexture("Textures/UI/gem_bak_left_2", retObject =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform textureNode = transform.Find("List/1");
                        if (textureNode != null)
                        {
                            UITexture img = textureNode.GetComponent<UITexture>();
                            if (img != null)
                            {
                                img.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
            TextureLoader.AsyncLoadTexture("Textures/UI/gem_bak_left_3", retObject =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform textureNode = transform.Find("List/2");
                        if (textureNode != null)
                        {
                            UITexture img = textureNode.GetComponent<UITexture>();
                            if (img != null)
                            {
                                img.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
            TextureLoader.AsyncLoadTexture("Textures/UI/gem_bak_left_4", retObject =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform textureNode = transform.Find("List/3");
                        if (textureNode != null)
                        {
                            UITexture img = textureNode.GetComponent<UITexture>();
                            if (img != null)
                            {
                                img.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
        }

        void UpdateSlotAll()
        {
            List<DiamondInfo> infoAry = Singleton<DiamondManager>.Instance.DiamondAry;

            for (int i = 0; i < m_slotAry.Count; i++)
            {
                Transform t = m_slotAry[i];
                // Indexes DiamondAry with the slot index, so DiamondAry needs at least as many
                // entries as m_slotAry.
                DiamondInfo info = infoAry[i];

                // Every later lookup of this slot's state reads it back from here.
                UICustomDataHolder.Get(t.gameObject).data = info;

                // Reuses the DiamondNodeInfo already on the slot or adds one, then asks it to
                // refresh.
                DiamondNodeInfo cp = NGUITools.AddMissingComponent<DiamondNodeInfo>(t.gameObject);
                cp.UpdateData(null, null);

                // Plain assignment instead of += keeps repeated calls from stacking the click
                // handler.
                UIEventListener.Get(t.gameObject).onClick = OnSelected;
            }

            // In Awake m_curSelected is still null, so this takes OnSelected's first-click path
            // and fills the attribute list for slot 0.
            OnSelected(m_slotAry.Count <= 0 ? null : m_slotAry[0].gameObject);
        }

        void UpdateSlotOne(int index)
        {
            // Indexes past the bound slots are ignored.
            if (index >= m_slotAry.Count)
            {
                return;
            }

            Transform t = m_slotAry[index];
            DiamondInfo info = Singleton<DiamondManager>.Instance.DiamondAry[index];

            UICustomDataHolder.Get(t.gameObject).data = info;

            DiamondNodeInfo cp = NGUITools.AddMissingComponent<DiamondNodeInfo>(t.gameObject);
            cp.UpdateData(null, null);

            if (t.gameObject == m_curSelected)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }
            // Only the selected slot's change affects the attribute list, so other slots skip the
            // rebuild.
            if (m_curSelected != null && m_curSelected == t.gameObject)
            {
                // A slot with UID <= 0 holds no gem, so item id 0 is passed instead of the gem's
                // ID.
                CalcAtrribute(info == null ? 0 : info.Index, (int)(info == null || info.UID <= 0 ? 0 : info.ID));
                UpdateAtrributeList();
            }
        }

        /// <summary>
        /// Builds up to two blocks of rows. The current block (level, each property, flamboyance)
        /// appears only when the item's useParam3 level is above 0; the next-level block, in gray,
        /// appears while level + 1 fits in GorgeousAry. Example with 10 entries: level 3 shows
        /// GorgeousAry[2] now and GorgeousAry[3] next; level 10 shows no next block.
        /// </summary>
        void CalcAtrribute(int slot, int id)
        {
            m_attributeList.Clear();

            int showLv = 0;

            Database.Item item = Database.Item.Get(id);
            if (item != null || PelnoTra.LPersistentData.props == null)
            {
                showLv = item.useParam3;
            }

            // The character's career is passed to SetDiamondProperty along with slot and level.
            int pro = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

            if (showLv > 0)
            {
                AttributeNode label;

                label = new AttributeNode();
                label.Name = TextManager.GetText_S(Locale.TextDef.common_currentLevel);
                label.Value = showLv.ToString();
                m_attributeList.Add(label);

                m_gemPro.Clear();
                DiamondManager.SetDiamondProperty(m_gemPro, slot, showLv, pro, true);
                for (int i = 0; i < m_gemPro.Count; i++)
                {
                    GemProperty property = m_gemPro[i];

                    // Properties without a BattlePropInfo entry get no row.
                    var info = Database.BattlePropInfo.Get(property.m_property);
                    if (info == null)
                    {
                        continue;
                    }

                    label = new AttributeNode();
                    // Targets other than 1 get a localized prefix before the property description.
                    label.Name = (property.m_target == 1 ? string.Empty : TextManager.GetText_S((Locale.TextDef)(17072))) + info.desc;
                    label.Value = "+" + UIData.GetAttributrInfo(info.display, property.m_value, !property.m_isPlus); ;

                    m_attributeList.Add(label);
                }

                label = new AttributeNode();
                label.Name = TextManager.GetText_S(Locale.TextDef.common_diamond_flamboyance);
                // If the level runs past GorgeousAry, the row is still added with an empty value.
                if (showLv - 1 < Singleton<DiamondManager>.Instance.GorgeousAry.Count)
                {
                    label.Value = "+" + Singleton<DiamondManager>.Instance.GorgeousAry[showLv - 1].ToString();
                }
                m_attributeList.Add(label);
            }

            // The next level is current + 1, so an empty slot (level 0) previews level 1.
            showLv++;
            if (showLv <= Singleton<DiamondManager>.Instance.GorgeousAry.Count)
            {
                AttributeNode label;

                label = new AttributeNode();
                label.Name = TextManager.GetText_S(Locale.TextDef.common_next_level);
                label.Value = showLv.ToString();
                label.IsGray = true;
                m_attributeList.Add(label);

                m_gemPro.Clear();
                DiamondManager.SetDiamondProperty(m_gemPro, slot, showLv, pro, true);
                for (int i = 0; i < m_gemPro.Count; i++)
                {
                    GemProperty property = m_gemPro[i];

                    var info = Database.BattlePropInfo.Get(property.m_property);
                    if (info == null)
                    {
                        continue;
                    }

                    label = new AttributeNode();
                    label.Name = (property.m_target == 1 ? string.Empty : TextManager.GetText_S((Locale.TextDef)(17072))) + info.desc; ;
                    label.Value = "+" + UIData.GetAttributrInfo(info.display, property.m_value, !property.m_isPlus);
                    label.IsGray = true;

                    m_attributeList.Add(label);
                }

                label = new AttributeNode();
                label.Name = TextManager.GetText_S(Locale.TextDef.common_diamond_flamboyance);
                if (showLv - 1 < Singleton<DiamondManager>.Instance.GorgeousAry.Count)
                {
                    label.Value = "+" + Singleton<DiamondManager>.Instance.GorgeousAry[showLv - 1].ToString();
                }
                label.IsGray = true;
                m_attributeList.Add(label);
            }
        }

        /// <summary>
        /// Reuses the child named after each row index and clones the template when it is missing,
        /// placing row n at m_firstNodeY - colliderHeight * n. With a first Y of 150 and a height
        /// of 40, row 2 sits at 70.
        /// </summary>
        void UpdateAtrributeList()
        {
            int index = 0;
            // Hidden first, because Find("0") returns the template itself as row 0, and it is
            // turned back on only if rows exist.
            m_node.gameObject.SetActive(false);
            BoxCollider boxHeight = m_node.GetComponent<BoxCollider>();

            for (int i = 0; i < m_attributeList.Count; i++)
            {
                AttributeNode label = m_attributeList[i];

                Transform t = m_list.Find(index.ToString());
                if (t == null)
                {
                    // Clones made while the template is hidden start inactive and are switched on
                    // below.
                    GameObject go = Instantiate(m_node.gameObject) as GameObject;
                    t = go.transform;
                    t.name = index.ToString();
                    t.parent = m_list;
                    t.localScale = Vector3.one;
                    t.localPosition = new Vector3(0, (int)(150 - 40 * index), 0);
                }
                t.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - boxHeight.size.y * index, 0);
                t.gameObject.SetActive(true);

                UILabel title = t.Find("Label").GetComponent<UILabel>();
                UILabel value = t.Find("Value").GetComponent<UILabel>();

                title.text = label.Name;
                value.text = label.Value;
                // Next-level preview rows are gray and current rows are green.
                title.color = label.IsGray ? Color.gray : Color.green;
                value.color = label.IsGray ? Color.gray : Color.green;

                index++;
            }
            m_node.gameObject.SetActive(index > 0);

            // Removes the rows left over from a longer earlier list. With 7 rows before and 4 now,
            // children 6, 5 and 4 are destroyed. The floor of 1 keeps the template even when the
            // list is empty.
            for (int i = m_list.childCount - 1, j = Math.Max(index, 1); i >= j; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            UIScrollView sv = m_list.GetComponent<UIScrollView>();
            // Scrolls the list back to its start after the content changes.
            sv.ResetPosition();
        }

        /// <summary>
        /// A first click on a slot shows its attributes. A second click on the same slot acts on
        /// it: an empty slot opens the gem select panel if the player's level reaches OpenLevel and
        /// shows a prompt otherwise, and a filled slot shows tips.
        /// </summary>
        void OnSelected(GameObject go)
        {
            // Moves the Selected marker from the previous slot to the new one.
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }

            if (go != null)
            {
                go.transform.Find("Selected").gameObject.SetActive(true);
            }

            DiamondInfo diamondInfo = null;
            if (go != null)
            {
                diamondInfo = UICustomDataHolder.Get(go).data as DiamondInfo;
            }

            if (m_curSelected != null && m_curSelected == go)
            {
                // UID 0 means the slot has no gem embedded.
                if (diamondInfo != null && diamondInfo.UID == 0)
                {
                    int lv = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
                    if (lv >= diamondInfo.OpenLevel)
                    {
                        // Passes the slot index and colour to the select panel.
                        DiamondSelectPanel.Open(diamondInfo.Index, diamondInfo.Color);
                    }
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                            string.Format(TextManager.GetText_S(Locale.TextDef.diamond_inlayOpenTip), diamondInfo.OpenLevel),
                            null, null, 0, MsgPriority.Low, true);
                    }
                }
                else
                {
                    m_curSelected.GetComponent<DiamondNodeInfo>().OnTips(m_curSelected);
                }
            }
            else if (go != null)
            {
                CalcAtrribute(diamondInfo == null ? 0 : diamondInfo.Index, (int)(diamondInfo == null || diamondInfo.UID <= 0 ? 0 : diamondInfo.ID));
                UpdateAtrributeList();
            }

            // Updated last, so the repeat-click test above compares against the previous
            // selection.
            m_curSelected = go;
        }

        void UnloadOne(GameObject go)
        {
            // All three buttons share the OPDiamond cooldown with a one-second interval, so pressing
            // any of them blocks the others.
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OPDiamond, true, 1f)) return;

            // Acts only on the selected slot, and only if a gem is embedded there.
            if (m_curSelected == null)
            {
                return;
            }
            DiamondInfo info = UICustomDataHolder.Get(m_curSelected).data as DiamondInfo;
            if (info != null && info.UID > 0)
            {
                U2GS_GemEmbedOff msg = new U2GS_GemEmbedOff();
                // A one-element list, because this message type takes a list of UIDs.
                msg.m_gemUIDs = new List<ulong>();
                msg.m_gemUIDs.Add(info.UID);
                Networker.Instance.SendMessage(msg);
            }
        }

        void UnloadAll(GameObject go)
        {
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OPDiamond, true, 1f)) return;

            // Collects the UID of every embedded gem; nothing is sent when none are embedded.
            List<ulong> uidList = new List<ulong>();

            List<DiamondInfo> infoAry = Singleton<DiamondManager>.Instance.DiamondAry;
            for (int i = 0; i < infoAry.Count; i++)
            {
                if (infoAry[i].UID > 0)
                {
                    uidList.Add(infoAry[i].UID);
                }
            }

            if (uidList.Count > 0)
            { 
                U2GS_GemEmbedOff msg = new U2GS_GemEmbedOff();
                msg.m_gemUIDs = uidList;
                Networker.Instance.SendMessage(msg);
            }
        }

        /// <summary>
        /// Fills each open, empty slot with the best matching gem from the gem bag. A gem matches
        /// when its useParam4 equals the slot's Color. Higher item ids win, and on equal ids a
        /// bound stack is preferred.
        /// </summary>
        void LoadAll(GameObject go)
        {
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OPDiamond, true, 1f)) return;

            var bpInfo = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Gem_Bag);
            if (bpInfo == null)
            {
                return;
            }

            m_inlayList.Clear();

            bool isBindUsed = false;
            // Counts how many times each stack UID has already been assigned in this pass, so one
            // stack is not placed into more slots than it holds.
            Dictionary<ulong, int> bpAvailable = new Dictionary<ulong, int>();

            int lv = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            for (int i = 0; i < m_slotAry.Count; i++)
            {
                DiamondInfo info = UICustomDataHolder.Get(m_slotAry[i].gameObject).data as DiamondInfo;
                if (info == null)
                {
                    continue;
                }
                if (lv < info.OpenLevel)
                {
                    continue;
                }
                if (info.UID > 0)
                {
                    continue;
                }

                int enableIndex = 0;
                ulong enableUID = 0;
                bool enableIsBind = false;

                // Scans bag cells 0 through m_openedCount - 1, skipping empty cells and goods that
                // are not items.
                for (byte j = 0; j < bpInfo.m_openedCount; j++)
                {
                    GoodsInfoBase goodsInfo = null;
                    bpInfo.m_goodsOfIndex.TryGetValue(j, out goodsInfo);
                    ItemInfo itemInfo = goodsInfo as ItemInfo;
                    if (itemInfo == null)
                    {
                        continue;
                    }

                    var gem = Database.Item.Get((int)itemInfo.m_id);
                    if (gem != null && gem.useParam4 == info.Color)
                    {
                        // A higher id replaces the candidate; an equal id replaces it only when
                        // this stack is bound.
                        if (enableIndex < gem.id || (enableIndex == gem.id && itemInfo.isBind))
                        {
                            var preEnableUID = enableUID;
                            var preEnableIndex = enableIndex;
                            var preEnableIsBind = enableIsBind;

                            enableIndex = gem.id;
                            enableUID = itemInfo.m_uid;
                            enableIsBind = itemInfo.isBind;

                            //count available check
                            int tmpAvailableCount = 0;
                            // When this stack is already used up, the previous candidate is
                            // restored. Example: a stack of 2 and three slots of the same colour;
                            // the first two slots take it, and on the third 2 >= 2 sends the
                            // choice back to the prior candidate.
                            if (bpAvailable.TryGetValue(itemInfo.m_uid, out tmpAvailableCount)
                                && tmpAvailableCount >= itemInfo.m_count)
                            {
                                enableIndex = preEnableIndex;
                                enableUID = preEnableUID;
                                enableIsBind = preEnableIsBind;
                            }
                        }
                    }
                }

                if (enableUID > 0)
                {
                    int tmpAvailableCount = 0;
                    if (bpAvailable.TryGetValue(enableUID, out tmpAvailableCount))
                    {
                        bpAvailable[enableUID]++;
                    }
                    else
                    {
                        bpAvailable[enableUID] = 1;
                    }

                    // isBindUsed is set when any chosen gem is not bound, and that is what
                    // triggers the confirmation dialog below.
                    if (!enableIsBind)
                    {
                        isBindUsed = true;
                    }

                    GemEmbedInfo embedInfo = new GemEmbedInfo();
                    embedInfo.m_gemUID = enableUID;
                    embedInfo.m_slot = (byte)(info.Index);
                    m_inlayList.Add(embedInfo);
                }
            }

            // Cancel has no callback, so nothing is sent; m_inlayList stays until the next LoadAll
            // clears it.
            if (isBindUsed)
            {
                ButtonInformation confirmButton = new ButtonInformation();
                confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                confirmButton.buttonFunc = ConfirmLoadAll;

                ButtonInformation cancelButton = new ButtonInformation();
                cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                cancelButton.buttonFunc = null;

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                    TextManager.GetText_S(Locale.TextDef.diamond_inlayTip),
                    confirmButton, cancelButton, 0, MsgPriority.Low, true);
            }
            else
            {
                ConfirmLoadAll();
            }
        }

        void ConfirmLoadAll()
        {
            // Sends nothing when no slot received a gem.
            if (m_inlayList.Count > 0)
            {
                U2GS_GemEmbedOn msg = new U2GS_GemEmbedOn();
                msg.m_gemEmbedInfoList = m_inlayList;
                Networker.Instance.SendMessage(msg);
            }
        }

        void OnCenterCallback(GameObject centeredObject)
        {
            // Runs whenever the grid settles on a page, whether from a swipe or an arrow button.
            UpdatePageInfo(false);
        }

        void OnButtonArrowLeft(GameObject go)
        {
            int pageIndex = 0;
            // The page number comes from the centered page's name ("0" to "3"); with no centered
            // object or a non-numeric name, nothing happens.
            if (m_grid.centeredObject != null && int.TryParse(m_grid.centeredObject.name, out pageIndex))
            {
                pageIndex--;
                // Clamped at the first page.
                pageIndex = Math.Max(pageIndex, 0);
                m_grid.CenterOn(m_pageBackList[pageIndex]);
            }
        }

        void OnButtonArrowRight(GameObject go)
        {
            int pageIndex = 0;
            if (m_grid.centeredObject != null && int.TryParse(m_grid.centeredObject.name, out pageIndex))
            {
                pageIndex++;
                // Clamped at the last page background, index 3.
                pageIndex = Math.Min(pageIndex, m_pageBackList.Count - 1);
                m_grid.CenterOn(m_pageBackList[pageIndex]);
            }
        }

        void UpdatePageInfo(bool isFirst)
        {
            int pageMax = 0;
            int pageIndex = 0;
            // The total comes from the page holding the last slot; for example, 26 slots end at
            // b25 under List/3, giving 4 pages.
            int.TryParse(m_slotAry[m_slotAry.Count-1].parent.name, out pageMax);
            if (m_grid.centeredObject != null)
            {
                int.TryParse(m_grid.centeredObject.name, out pageIndex);
            }
            pageMax++;
            pageIndex++;
            // Shows a one-based "current/total"; centered page "1" with 4 pages reads "2/4".
            m_pageValue.text = string.Format("{0}/{1}", isFirst ? 1 : pageIndex, pageMax);
        }
    }

}
