/*
 * Plays floating pickup effects for items and equipment dropped by other characters, and shows a
 * panel listing goods gained from using an item. For each drop, CheckPlayType decides whether to
 * play the effect at once on an already dead target, queue it until that character's RoleDead
 * signal, or do nothing for the local player or an unknown entity. Queued drops live in two maps
 * keyed by character code and then item id, and OnRoleDead plays and removes them. ItemShowPanel
 * lays out item cells one per frame in a five-column grid and closes itself on click or after ten
 * seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Common.CommonHelper.ContainerUtils;
using Network.Messages;
using HUD;
using Database;
using Locale;
using Common.CommonHelper;

///
/// 物品掉落效果类
///
public class ItemDropEffect : Singleton<ItemDropEffect>
{
    private enum DropType
    {
        Item=0,
        Equipment,
    }

    private enum PlayType
    {
        Play_OnTagDead=0,
        Play_OnTagInstant,
        Play_OnLocalPlayer,
    }

    //类
    private class DropInfo
    {
        public int m_effectType = 0;
        public int m_quality = 0;
        public string m_name = string.Empty;

        public DropInfo() { }

        public DropInfo(int effectType, int quality, string name)
        {
            m_effectType = effectType;
            m_quality = quality;
            m_name = name;
        }
    }

    const string dropSound = "other_catchitem";
    /// <summary>
    /// Holds the owner only while HandleDeadPlay iterates, because the cached static delegate
    /// cannot capture it; it is null at all other times.
    /// </summary>
    static PelnoTra.Character tempOwner = null;

    /// <summary>
    /// The outer key is the character code and the inner key is the item id; equipment is kept
    /// apart in equipDropTarget.
    /// </summary>
    private DictionaryOptimised_NewType<ulong, DictionaryOptimised_NewType<ulong, DropInfo>> itemDropTarget = new DictionaryOptimised_NewType<ulong, DictionaryOptimised_NewType<ulong, DropInfo>>();
    private DictionaryOptimised_NewType<ulong, DictionaryOptimised_NewType<ulong, DropInfo>> equipDropTarget = new DictionaryOptimised_NewType<ulong, DictionaryOptimised_NewType<ulong, DropInfo>>();
    private static System.Action<ulong, DropInfo, int> m_itemDropTargetDataFunc_handleDeadPlay = null;
    private static System.Action<ulong, DropInfo, int> m_itemDropTargetDataFunc_ClearDrop = null;

    /// <summary>
    /// Builds the shared iteration delegate once, so HandleDeadPlay creates no closure per death.
    /// </summary>
    static ItemDropEffect()
    {
        DictForEachFunc();
    }

    /// <summary>
    /// Must be paired with Uninitialize; otherwise the handler stays subscribed to the scene
    /// signal.
    /// </summary>
    public override void Initialize()
    {
        Game.Sig.scene.slot_RoleDead += OnRoleDead;
    }

    public override void Uninitialize()
    {
        Game.Sig.scene.slot_RoleDead -= OnRoleDead;
    }

    void OnRoleDead(PelnoTra.Character owner, PelnoTra.Character.DeadInfo deadMsg)
    {
        // Both maps are checked, so a character with queued items and queued equipment plays both
        // sets before its entries are removed.
        if (owner != null)
        {
            DictionaryOptimised_NewType<ulong, DropInfo> mainData = null;

            if (itemDropTarget.TryGetValue(owner.code, out mainData))
            {
                HandleDeadPlay(owner, mainData);
                itemDropTarget.Remove(owner.code);
            }

            if(equipDropTarget.TryGetValue(owner.code,out mainData))
            {
                HandleDeadPlay(owner, mainData);
                equipDropTarget.Remove(owner.code);
            }
        }
    }

    /// <summary>
    /// Returns true when at least one item was queued or played. Items whose table row has no
    /// positive baozhu value are skipped.
    /// </summary>
    public bool MarkCharacterItemDrop(ulong code, List<NormalItemInfo> items)
    {
        bool ret = false;
        if (items != null)
        {
            // Reused across iterations. DecodeItemIDToEffect overwrites them only when it returns
            // a positive effect, and that is also the only case that reads them.
            int quality = 0;
            string dropName = string.Empty;
            PlayType playType = CheckPlayType(code);

            for(int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item == null)continue;
                
                switch(playType)
                {
                    // The local player and entities not found in the world state get no effect.
                    case PlayType.Play_OnLocalPlayer: break;
                    case PlayType.Play_OnTagDead:
                        int effectType = DecodeItemIDToEffect(item.m_itemID, ref quality, ref dropName);
                        if(effectType > 0)
                        {
                            AddTargetDrop(code, item.m_itemID, effectType, quality, dropName);
                            ret = true;
                        }
                        break;
                    case PlayType.Play_OnTagInstant:
                        // The target is looked up again for each item, so if it has left the world
                        // state since CheckPlayType, that item is skipped.
                        var target = HUDHelper.GetEntityFromWorldState<PelnoTra.Character>(code);

                        if (target != null)
                        {
                            int playEffIndex = DecodeItemIDToEffect(item.m_itemID, ref quality, ref dropName);
                            if (playEffIndex > 0)
                            {
                                Color color = Goods.GoodsValue.GetColor(quality);

                                var labelText = dropName.GetUILabelColorStr(color);

                                // The loop index i is handed to the effect together with
                                // FinishCallBack, which plays the pickup sound.
                                VFXiTweenSplicer.Play(target, playEffIndex, i, FinishCallBack, labelText);
                                ret = true;

                            }
                        }
                        break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Follows the same flow as MarkCharacterItemDrop, but quality comes from the equipment message
    /// instead of the table, and nothing is returned.
    /// </summary>
    public void MarkCharacterEquipItemDrop(ulong code, List<EquipItemInfo> equips)
    {
        if (equips != null)
        {
            int quality = 0;
            string dropName = string.Empty;
            PlayType playType = CheckPlayType(code);

            for (int i = 0; i < equips.Count; i++)
            {
                var equip = equips[i];

                if (equip == null) continue;

                switch (playType)
                {
                    case PlayType.Play_OnLocalPlayer: break;
                    case PlayType.Play_OnTagDead:
                        // Quality is assigned before the lookup, so unlike the item path it is set
                        // even for equipment whose effect value is 0.
                        quality = (int)equip.m_quality;
                        int effectType = DecodeEquipmentIDToEffect(equip.m_itemID, ref dropName);
                        
                        if (effectType > 0)
                        {
                            AddTargetDrop(code, equip.m_itemID, effectType, quality, dropName, DropType.Equipment);
                        }
                        break;
                    case PlayType.Play_OnTagInstant:
                        var target = HUDHelper.GetEntityFromWorldState<PelnoTra.Character>(code);

                        if (target != null)
                        {
                            quality = (int)equip.m_quality;
                            int playEffIndex = DecodeEquipmentIDToEffect(equip.m_itemID, ref  dropName);
                            
                            if (playEffIndex > 0)
                            {
                                Color color = Goods.GoodsValue.GetColor(quality);
                                var labelText = dropName.GetUILabelColorStr(color);
                                
                                VFXiTweenSplicer.Play(target, playEffIndex, i, FinishCallBack, labelText);
                            }
                        }
                        break;
                }
            }
        }
    }

    private void AddTargetDrop(ulong code, uint itemID, int typeEnum, int quality, string dropName,DropType dropType=DropType.Item)
    {
        // A typeEnum of 0 means no effect, so nothing is stored. The inner map for the code comes
        // from LazyCheckValue and is written only when it is non-null.
        if(typeEnum != 0)
        {
            DropInfo dropInfo = new DropInfo(typeEnum, quality, dropName);
            DictionaryOptimised_NewType<ulong, DropInfo> mainData = null;

            if(dropType==DropType.Item)
            {
                itemDropTarget.LazyCheckValue(code, out mainData);

                if(mainData!=null)
                {
                    mainData.Add(itemID, dropInfo);
                }
            }
            else if(dropType==DropType.Equipment)
            {
                equipDropTarget.LazyCheckValue(code, out mainData);

                if (mainData != null)
                {
                    mainData.Add(itemID, dropInfo);
                }
            }           
        }
    }

    /// <summary>
    /// Returns the item row's baozhu value as the effect index and fills quality and name only when
    /// that value is positive. Otherwise it returns 0 and leaves both refs untouched.
    /// </summary>
    private int DecodeItemIDToEffect(uint itemID, ref int quality, ref string itemName)
    {
        var itemData = Database.Item.Get((int)itemID);
        if (itemData != null && itemData.baozhu > 0)
        {
            quality = itemData.quality;
            itemName = itemData.name;            
            return itemData.baozhu;
        }
        return 0;
    }

    /// <summary>
    /// Equipment rows supply only the name; the caller takes quality from the message.
    /// </summary>
    private int DecodeEquipmentIDToEffect(uint itemID, ref string equipName)
    {
        var equipData = Database.Equipment.Get((int)itemID);
        if (equipData != null && equipData.baozhu >0)
        {
            equipName = equipData.Name;
            return equipData.baozhu;
        }
        return 0;
    }

    /// <summary>
    /// Plays the pickup sound at the entity's current position. The third argument grows by 0.3 per
    /// step of specialMark, so 2 gives 0.6. Nothing plays when there is no active scene or the
    /// entity is gone.
    /// </summary>
    static void FinishCallBack(ulong tagCode, int specialMark)
    {
        var scene = WorldState.activeScene;
        if (scene == null) return;

        var target = scene.Find< PelroTo.Entity > (tagCode);
        if (target != null)
        {
            var position = target.position;
            var uniSoundIns = UniSoundSystem.sharedInstance;
             uniSoundIns.PostSFX3d(dropSound, ref position, specialMark * 0.3f, 2.0f);
        }
    }  

    private void HandleDeadPlay(PelnoTra.Character owner, DictionaryOptimised_NewType<ulong, DropInfo> mainData)
    {
        // tempOwner must be set before ForEachIterator runs, since the delegate reads it. It is
        // reset afterwards even when mainData is null.
        if(mainData!=null)
        {
            tempOwner = owner;

            mainData.ForEachIterator(m_itemDropTargetDataFunc_handleDeadPlay);
        }

        tempOwner = null;
    }

    private PlayType CheckPlayType(ulong targetCode)
    {
        // Only a found, non-local character gives a visible result: one already dead plays at
        // once, and one still alive defers to its death.
        var target = HUDHelper.GetEntityFromWorldState<PelnoTra.Character>(targetCode);
        
        if(target!=null && !target.IsLocalPlayer())
        {
            if(target.IsDead()) return PlayType.Play_OnTagInstant;
            return PlayType.Play_OnTagDead;
        }
        
        return PlayType.Play_OnLocalPlayer;
    }

    private static void DictForEachFunc()
    {
        if(m_itemDropTargetDataFunc_handleDeadPlay==null)
        {
            // The delegate receives item id, drop info and an index, and passes the index to the
            // effect as in the immediate path.
            m_itemDropTargetDataFunc_handleDeadPlay = (_itemID, _dropInfo, _index) =>
            {
                if (_dropInfo != null)
                {
                    if (_dropInfo.m_effectType > 0)
                    {
                        var color = Goods.GoodsValue.GetColor(_dropInfo.m_quality);
                        var stringName = _dropInfo.m_name.GetUILabelColorStr(color);

                        VFXiTweenSplicer.Play(tempOwner, _dropInfo.m_effectType, _index, FinishCallBack, stringName);
                    }
                }
            };
        }
    }
}

public class ItemShowPanel : UIScene
{
    /// <summary>
    /// Seconds accumulated by Update; the panel closes when it reaches 10.
    /// </summary>
    float curTime = 0;
    public static void Open(GS2U_UseItemGainGoodsTips items)
    {
        // Ignores empty tip lists. An open panel is reused, so a second call refills it instead of
        // stacking panels.
        if (items == null || items.m_listTips == null || items.m_listTips.Count == 0)
            return;
        ItemShowPanel win = Common.UIManager.Instance.FindUISceneByType<ItemShowPanel>();
        if (win == null)
        {
            win = Common.UIManager.Instance.OpenScene<ItemShowPanel>("UI/Panel/RolePackagePanel/ItemShowPanel");

        }
        if (win != null)
        {
            win.SetCopyResult(items);
        }
    }

   

    const int lineNum = 5;
    const int itemMinCount=15;

    UnityEngine.Transform offsetTrs;
    GameObject[] m_items = null;
    Coroutine m_fillCoroutine = null;

    void Awake()
    {
        offsetTrs = transform.FindChild("Anchor/Offset");

        UIEventListener.Get(gameObject).onClick += ClosePanel;
        UIEventListener.Get(offsetTrs.FindChild("BG").gameObject).onClick += ClosePanel;
        UIEventListener.Get(offsetTrs.FindChild("SureBtn").gameObject).onClick += ClosePanel;
    }

    void Update()
    {
        if (curTime < 10)
        {
            curTime += Time.deltaTime;
        }
        else
        {
            ClosePanel(null);
        }
    }

    void SetCopyResult(GS2U_UseItemGainGoodsTips items)
    {
        // Previous cells are destroyed and any running fill coroutine is stopped first, so a
        // refill never mixes old and new cells.
        if (m_items != null)
        {
            for (int i = 0; i < m_items.Length; i++)
            {
                GameObject.DestroyImmediate(m_items[i]);
            }
        }
        
        if (m_fillCoroutine != null)
        {
            StopCoroutine(m_fillCoroutine);
        }
        m_fillCoroutine = StartCoroutine(SetDropItemIEnumerator(items.m_listTips));
    }

    System.Collections.IEnumerator SetDropItemIEnumerator(List<UseItemGainGoodsTips> items)
    {
        GameObject m_itemParent = offsetTrs.FindChild("Items/DropItem").gameObject;                           
        // At least 15 cells; larger lists round up to whole rows of 5. For example, 17 items give
        // ceil(3.4) = 4 rows, or 20 cells, while 7 items still get 15.
        int itemCount = items!=null ? (items.Count >= itemMinCount ? (int)Math.Ceiling((float)items.Count / lineNum) * lineNum : itemMinCount) : itemMinCount;
        GameObject cloneObj = offsetTrs.FindChild("Items/DropItem/Clone").gameObject;

        m_items = new GameObject[itemCount];
        int xnum = 0;
        for (int i = 0; i <itemCount; i++)
        {
            xnum = i % lineNum;
            m_items[i] = NGUITools.AddChild(m_itemParent, cloneObj);
            
            if(m_items[i]!=null)
            {
                // Column i % 5 sets x in 95-unit steps and row i / 5 sets y in -100 steps, so i =
                // 7 lands at (190, -100). Cells beyond the list stay as empty clones.
                m_items[i].transform.localPosition = new Vector3(xnum * 95, (-i / lineNum) * 100, 0f); 
            }

            if (items != null && i < items.Count)
            {
                UseItemGainGoodsTips temp = items[i];

                if (temp != null)
                {
                    // When SetItem returns null, the same cell is filled as equipment instead; a
                    // nonzero m_isBind counts as bound.
                    if (ItemSet.SetItem(m_items[i], (int)temp.m_itemID, (uint)temp.m_itemNum, temp.m_isBind != 0) == null)                        ItemSet.SetEquip(m_items[i], (int)temp.m_itemID, false, temp.m_isBind != 0, (int)temp.m_quality);
                }
            }

            // Yielding here spreads creation over frames, one cell per frame.
            yield return new WaitForEndOfFrame();
        }
    }

    private void ClosePanel(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }
}
