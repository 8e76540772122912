/*
 * Shows an item tooltip panel and gathers the stat entries that feed a player's attribute totals.
 * SetInfo fills the panel from top to bottom. Each layout step places its block at the running y
 * cursor and then lowers the cursor. SetBackground sizes the frame from the final cursor, and
 * TipsSet.SetPos positions the panel. A quantity selector keeps one static curNum between 1 and
 * maxNum, changed by taps, held buttons polled in Update, a max button and dragging. PropsCalc
 * appends PropsDefine entries from buffs, equipment and suits, gems, awakening, refining, talents,
 * fashion and god weapons into one flat list, without merging entries that share a key.
 */
using PelnoTra;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemTips : UIScene
{
    [HideInInspector]
    private const float space = 10f;
    /// <summary>
    /// Static, so every ItemTips shares one quantity. It is reset to 1 in Awake, on each SetInfo
    /// with an item and on destroy, and every handler that changes it clamps it to the range 1 to
    /// maxNum.
    /// </summary>
    public static int curNum = 1;
    /// <summary>
    /// Upper bound for curNum: the smaller of the item's useMaxCount and the count the player
    /// holds, set in SetMoneyNum.
    /// </summary>
    private int maxNum;
    /// <summary>
    /// Layout cursor in local units. It starts just below Line, grows more negative as blocks are
    /// placed, and its final value gives the background height.
    /// </summary>
    private float y;
    /// <summary>
    /// Time of the last press or release on the add or minus button; ChangeBuyNum measures how long
    /// a button has been held from this.
    /// </summary>
    private float curTime;
    /// <summary>
    /// Time of the last auto-repeat step, used to space out repeats while a button is held.
    /// </summary>
    private float chanegTime;
    /// <summary>
    /// Set by the press handlers and polled every frame in Update.
    /// </summary>
    private bool addIsPress;
    private bool minusIsPress;
    private Transform m_offset;
    private Transform topTrans;
    private GameObject m_item;
    private GameObject m_picture;
    private UILabel m_name;
    private UISprite m_nameBg;
    private UILabel m_type;
    private UILabel m_level;
    private UILabel m_timeDesc;
    private Transform m_useNum;
    private GameObject m_addBtn;
    private GameObject m_minusBtn;
    private GameObject m_numObj;
    private UILabel m_numLabel;
    private GameObject m_maxBtn;
    private Transform m_money;
    private UISprite m_background;
    private UISprite m_picBackground;
    private GameObject m_baseAttribute;
    private UILabel m_baseText;
    private Transform m_buttonOne;
    private UILabel m_buttonOneText;
    private Transform m_buttonTwo;
    private UILabel m_buttonTwoText;
    private Transform m_line;
    private UIButton m_closeBtn;
    private void Awake()
    {
        // Each lookup expects the named child path to exist in the prefab; Unity's FindChild
        // returns null for a missing child, so the next member access would throw.
        this.m_offset = base.gameObject.transform.FindChild("Anchor/Offset");
        this.topTrans = this.m_offset.FindChild("Top");
        this.m_picture = this.topTrans.FindChild("ItemPic").gameObject;
        this.m_name = this.topTrans.FindChild("Name").GetComponent<UILabel>();
        this.m_nameBg = this.topTrans.FindChild("Name/BG").GetComponent<UISprite>();
        this.m_type = this.topTrans.FindChild("Type").GetComponent<UILabel>();
        this.m_level = this.topTrans.FindChild("Level").GetComponent<UILabel>();
        this.m_timeDesc = this.topTrans.FindChild("Time").GetComponent<UILabel>();
        this.m_money = this.m_offset.FindChild("Money");
        this.m_useNum = this.m_offset.FindChild("UseNum");
        this.m_addBtn = this.m_useNum.FindChild("AddButton").gameObject;
        this.m_minusBtn = this.m_useNum.FindChild("MinusButton").gameObject;
        this.m_numObj = this.m_useNum.FindChild("Num").gameObject;
        this.m_numLabel = this.m_numObj.GetComponent<UILabel>();
        this.m_maxBtn = this.m_useNum.FindChild("MaxButton").gameObject;
        this.m_background = this.m_offset.FindChild("Background").GetComponent<UISprite>();
        this.m_picBackground = this.m_background.transform.FindChild("PicBack").GetComponent<UISprite>();
        this.m_baseAttribute = this.m_offset.FindChild("BaseAttribute").gameObject;
        this.m_baseText = this.m_baseAttribute.transform.FindChild("Text").GetComponent<UILabel>();
        this.m_buttonOne = this.m_offset.FindChild("ButtonOne");
        this.m_buttonOneText = this.m_buttonOne.FindChild("Text").GetComponent<UILabel>();
        this.m_buttonTwo = this.m_offset.FindChild("ButtonTwo");
        this.m_buttonTwoText = this.m_buttonTwo.FindChild("Text").GetComponent<UILabel>();
        this.m_closeBtn = this.m_offset.FindChild("ButtonClose").GetComponent<UIButton>();
        this.m_line = this.m_offset.FindChild("Line");
        ItemTips.curNum = 1;
        // A click anywhere on the scene's root object closes the tip.
        UIEventListener.Get(base.gameObject).onClick = delegate(GameObject _go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };
        EventDelegate.Add(this.m_closeBtn.onClick, new EventDelegate.Callback(this.OnClick_Close));
        // Add and minus listen to press and release rather than click, so that holding them can
        // auto-repeat through Update.
        UIEventListener.Get(this.m_addBtn).onPress += new UIEventListener.BoolDelegate(this.OnClick_Add);
        UIEventListener.Get(this.m_minusBtn).onPress += new UIEventListener.BoolDelegate(this.OnClick_Minus);
        UIEventListener.Get(this.m_maxBtn).onClick += new UIEventListener.VoidDelegate(this.OnClick_Max);
        UIEventListener.Get(this.m_numObj).onDrag += new UIEventListener.VectorDelegate(this.OnDrag_Num);
    }
    protected override void OnPreDestroy()
    {
        ItemTips.curNum = 1;
    }
    private void Update()
    {
        // Both calls run every frame, and each does nothing unless its button is currently held.
        this.ChangeBuyNum(this.addIsPress, true);
        this.ChangeBuyNum(this.minusIsPress, false);
    }
    private void SetName()
    {
        this.topTrans.FindChild("Type/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.Tips_ItemName);
        this.topTrans.FindChild("Level/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.Tips_ItemLevel);
        this.m_offset.FindChild("Money/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.Tips_ItemMoney);
    }
    /// <summary>
    /// A null model changes nothing. A model without an item only clears the icon, shows an empty
    /// slot and positions the panel, skipping the layout. Otherwise the layout steps must run in
    /// this order, because each one reads and lowers the shared y cursor that the next step and
    /// SetBackground depend on.
    /// </summary>
    public void SetInfo(ItemTipsModel m, ButtonInformation buttonOne, ButtonInformation buttonTwo)
    {
        if (m == null)
        {
            return;
        }
        if (m.item == null)
        {
            if (this.m_item != null)
            {
                UnityEngine.Object.DestroyImmediate(this.m_item);
            }
            this.m_item = ItemSet.SetItem(this.m_picture, null, 0u, m.isBind, false, true);
            TipsSet.SetPos(m.clickObj, this.m_offset, this.m_background);
            return;
        }
        ItemTips.curNum = 1;
        // For example, with Line at local y -100 the first block starts at -105.
        this.y = this.m_line.localPosition.y - 5f;
        // When only the second button is given, the two are swapped so that a single button always
        // uses the ButtonOne slot.
        if (buttonOne == null && buttonTwo != null)
        {
            ButtonInformation buttonInformation = buttonOne;
            buttonOne = buttonTwo;
            buttonTwo = buttonInformation;
        }
        this.SetMes(m);
        this.SetMoneyNum(m.item, m.itemNum, buttonOne, buttonTwo);
        this.SetButton(buttonOne, buttonTwo);
        this.SetBackground();
        TipsSet.SetPos(m.clickObj, this.m_offset, this.m_background);
    }
    /// <summary>
    /// Destroys the previous icon before creating a new one, so repeated calls do not leave extra
    /// icons under the picture. Type and level turn red when the career or level checks fail.
    /// </summary>
    private void SetMes(ItemTipsModel m)
    {
        Database.Item item = m.item;
        if (this.m_item != null)
        {
            UnityEngine.Object.DestroyImmediate(this.m_item);
        }
        this.m_name.text = item.name;
        Color color = Goods.GoodsValue.GetColor(item.quality);
        this.m_name.color = color;
        this.m_item = ItemSet.SetItem(this.m_picture, item, 0u, m.isBind, false, true);
        this.m_nameBg.color = color;
        this.m_type.text = Goods.GoodsValue.GetItemType(item.itemType);
        if (!ItemCheck.CheckItemCareer(item.usePlayerClass))
        {
            this.m_type.color = Color.red;
        }
        this.m_level.text = item.level.ToString();
        this.m_timeDesc.text = m.timeDesc;
        if (!ItemCheck.CheckLevel(item.level))
        {
            this.m_level.color = Color.red;
        }
        this.SetAttribute(item.desc, this.m_baseText, this.m_baseAttribute);
    }
    /// <summary>
    /// A null text hides the block and leaves y unchanged. Otherwise the background spans the
    /// wrapped label plus twice the label's offset: with a label 60 high at local y -8 the
    /// background is 76 high, and y drops by 86.
    /// </summary>
    private void SetAttribute(string str, UILabel text, GameObject spriteObj)
    {
        if (str == null)
        {
            spriteObj.SetActive(false);
            return;
        }
        UISprite bgSprite = spriteObj.transform.GetComponent<UISprite>();
        spriteObj.transform.localPosition = new Vector3(0f, this.y, 0f);
        WordwrapUtil.WrappedUILabel(text, str);
        bgSprite.height = text.height - 2 * (int)text.transform.localPosition.y;
        this.y -= bgSprite.height + 10f;
    }
    /// <summary>
    /// The money row is centred half its height below the cursor and always shown. The selector
    /// appears below it only when more than one unit can be used and at least one action button
    /// exists; otherwise y is not lowered for it.
    /// </summary>
    private void SetMoneyNum(Database.Item item, int num, ButtonInformation buttonOne, ButtonInformation buttonTwo)
    {
        UISprite moneyIcon = this.m_money.FindChild("Icon").GetComponent<UISprite>();
        UIResourPath.SetMoneyIcon(WealthType.BindGold, moneyIcon);
        float height = (float)this.m_money.FindChild("Bg").GetComponent<UISprite>().height;
        float addBtnHeight = (float)this.m_addBtn.GetComponent<UISprite>().height;
        this.m_money.localPosition = new Vector3(0f, this.y - height / 2f, 0f);
        this.y -= height + 10f;
        this.m_money.FindChild("Value").GetComponent<UILabel>().text = item.price.ToString();
        // For example, useMaxCount 10 with 3 held gives maxNum 3, and useMaxCount 1 hides the
        // selector.
        this.maxNum = ((item.useMaxCount <= num) ? item.useMaxCount : num);
        if (this.maxNum <= 1 || (buttonOne == null && buttonTwo == null))
        {
            this.m_useNum.gameObject.SetActive(false);
            return;
        }
        this.m_useNum.localPosition = new Vector3(0f, this.y - addBtnHeight / 2f, 0f);
        this.m_numLabel.text = "1";
        this.m_useNum.gameObject.SetActive(true);
        this.y -= addBtnHeight + 10f;
    }
    /// <summary>
    /// Both buttons share one row at the same y. The cursor moves down half a button height to the
    /// row centre and then another half height plus 10. Clicking a button runs its delegate and its
    /// callback, then closes the tip.
    /// </summary>
    private void SetButton(ButtonInformation buttonOne, ButtonInformation buttonTwo)
    {
        if (buttonOne == null && buttonTwo == null)
        {
            this.m_buttonOne.gameObject.SetActive(false);
            this.m_buttonTwo.gameObject.SetActive(false);
            return;
        }
        float height = (float)this.m_buttonOne.GetComponent<UISprite>().height;
        // For example, with a button height of 50 and y at -200, the buttons sit at -225 and y
        // ends at -260.
        this.y -= height / 2f;
        if (buttonOne != null)
        {
            this.m_buttonOne.gameObject.SetActive(true);
            Vector3 localPosition = this.m_buttonOne.transform.localPosition;
            localPosition.y = this.y;
            this.m_buttonOne.transform.localPosition = localPosition;
            this.m_buttonOneText.text = buttonOne.buttonName;
            UIEventListener.Get(this.m_buttonOne.gameObject).onClick += buttonOne.buttonDelegate;
            EventDelegate.Add(this.m_buttonOne.GetComponent<UIButton>().onClick, buttonOne.buttonFunc);
            EventDelegate.Add(this.m_buttonOne.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnClick_Close));
        }
        else
        {
            this.m_buttonOne.gameObject.SetActive(false);
        }
        if (buttonTwo != null)
        {
            this.m_buttonTwo.gameObject.SetActive(true);
            Vector3 localPosition2 = this.m_buttonTwo.transform.localPosition;
            localPosition2.y = this.y;
            this.m_buttonTwo.transform.localPosition = localPosition2;
            this.m_buttonTwoText.text = buttonTwo.buttonName;
            UIEventListener.Get(this.m_buttonTwo.gameObject).onClick += buttonTwo.buttonDelegate;
            EventDelegate.Add(this.m_buttonTwo.GetComponent<UIButton>().onClick, buttonTwo.buttonFunc);
            EventDelegate.Add(this.m_buttonTwo.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnClick_Close));
        }
        else
        {
            this.m_buttonTwo.gameObject.SetActive(false);
        }
        this.y -= height / 2f + 10f;
    }
    /// <summary>
    /// y is negative after layout, so -y is the full height. With y at -260 both sprites become 260
    /// high, and the collider is centred at -130 with the sprite's size.
    /// </summary>
    private void SetBackground()
    {
        this.m_background.height = -(int)this.y;
        this.m_picBackground.height = -(int)this.y;
        BoxCollider picCollider = this.m_picBackground.transform.GetComponent<BoxCollider>();
        picCollider.center = new Vector3(0f, this.y / 2f, 0f);
        picCollider.size = new Vector3((float)this.m_picBackground.width, (float)this.m_picBackground.height, 0f);
    }
    /// <summary>
    /// Records the press or release time for ChangeBuyNum and stores the press state. On release it
    /// steps the quantity up by one, capped at maxNum.
    /// </summary>
    private void OnClick_Add(GameObject go, bool isPressed)
    {
        this.curTime = Time.time;
        this.addIsPress = isPressed;
        if (!isPressed && (double)(Time.time - this.curTime) <= 0.5)
        {
            ItemTips.curNum++;
            ItemTips.curNum = ((ItemTips.curNum <= this.maxNum) ? ItemTips.curNum : this.maxNum);
            this.ShowMoneyNum();
        }
    }
    /// <summary>
    /// Mirror of OnClick_Add: on release it steps down by one, with a floor of 1.
    /// </summary>
    private void OnClick_Minus(GameObject go, bool isPressed)
    {
        this.curTime = Time.time;
        this.minusIsPress = isPressed;
        if (!isPressed && (double)(Time.time - this.curTime) <= 0.5)
        {
            ItemTips.curNum--;
            ItemTips.curNum = ((ItemTips.curNum >= 1) ? ItemTips.curNum : 1);
            this.ShowMoneyNum();
        }
    }
    private void OnClick_Max(GameObject go)
    {
        ItemTips.curNum = this.maxNum;
        this.ShowMoneyNum();
    }
    /// <summary>
    /// The horizontal drag delta is truncated to an int, so a move of less than one unit in a
    /// callback changes nothing; the result is clamped at both ends.
    /// </summary>
    private void OnDrag_Num(GameObject go, Vector2 num)
    {
        ItemTips.curNum += (int)num.x;
        ItemTips.curNum = ((ItemTips.curNum <= this.maxNum) ? ItemTips.curNum : this.maxNum);
        ItemTips.curNum = ((ItemTips.curNum >= 1) ? ItemTips.curNum : 1);
        this.ShowMoneyNum();
    }
    private void ShowMoneyNum()
    {
        this.m_numLabel.text = Convert.ToString(ItemTips.curNum);
    }
    /// <summary>
    /// While a button is held for between 0.5 and 1.5 seconds, the quantity steps at most once
    /// every 0.1 seconds, about 10 per second. Past 1.5 seconds the gap shrinks to 0.01 seconds,
    /// which at frame rates below 100 fps means one step per frame. The two conditions cannot both
    /// hold in one call.
    /// </summary>
    private void ChangeBuyNum(bool isPress, bool isAdd)
    {
        if (isPress && (double)(Time.time - this.curTime) > 0.5 && (double)(Time.time - this.curTime) <= 1.5 && (double)(Time.time - this.chanegTime) > 0.1)
        {
            if (isAdd)
            {
                ItemTips.curNum++;
                ItemTips.curNum = ((ItemTips.curNum <= this.maxNum) ? ItemTips.curNum : this.maxNum);
            }
            else
            {
                ItemTips.curNum--;
                ItemTips.curNum = ((ItemTips.curNum >= 1) ? ItemTips.curNum : 1);
            }
            this.ShowMoneyNum();
            this.chanegTime = Time.time;
        }
        if (isPress && (double)(Time.time - this.curTime) > 1.5 && (double)(Time.time - this.chanegTime) > 0.01)
        {
            if (isAdd)
            {
                ItemTips.curNum++;
                ItemTips.curNum = ((ItemTips.curNum <= this.maxNum) ? ItemTips.curNum : this.maxNum);
            }
            else
            {
                ItemTips.curNum--;
                ItemTips.curNum = ((ItemTips.curNum >= 1) ? ItemTips.curNum : 1);
            }
            this.ShowMoneyNum();
            this.chanegTime = Time.time;
        }
    }
    private void OnClick_Close()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }
}
/// <summary>
/// One stat contribution: key is the stat id and value its amount. calcType is true when the
/// source's calc type was nonzero.
/// </summary>
public class PropsDefine
{
    public int key;
    public float value;
    public bool calcType;
}
public class PropsCalc
{
    /// <summary>
    /// Counts how many worn pieces belong to each suit id, so that suit tiers can be granted.
    /// </summary>
    private class SuitInfo
    {
        public int suitId;
        public int suitNum;
    }
    /// <summary>
    /// replaceEquip, when given, is counted as worn in place of the equipped piece of the same
    /// type. The result is an unmerged list, so a key can appear once per source.
    /// </summary>
    public static List<PropsDefine> GetAllProps(Goods.EquipInfo replaceEquip)
    {
        List<PropsDefine> list = new List<PropsDefine>();
        PropsCalc.GetBuffProps(list);
        PropsCalc.GetEquipProps(list, replaceEquip);
        PropsCalc.GetGemProps(list);
        PropsCalc.GetAwakeProps(list);
        PropsCalc.GetEquipPartProps(list);
        PropsCalc.GetTalentSkillProps(list);
        PropsCalc.GetFashionEquipProps(list);
        PropsCalc.GetGodWeaponProps(list);
        return list;
    }
    /// <summary>
    /// Each awakening card is looked up by id and level, and cards without a record or without
    /// attributes are skipped. The current transform skill's properties are then added.
    /// </summary>
    public static void GetAwakeProps(List<PropsDefine> propsList)
    {
        List<WakeInfo> wakeInfos = Singleton<TransformManager>.Instance.wakeInfos;
        for (int i = 0; i < wakeInfos.Count; i++)
        {
            Database.TransformCard byIdAndLevel = Database.TransformCard.GetByIdAndLevel((int)wakeInfos[i].m_cardID, (int)wakeInfos[i].m_level);
            if (byIdAndLevel != null && byIdAndLevel.AddAttribute != null)
            {
                for (int j = 0; j < byIdAndLevel.AddAttribute.Length; j++)
                {
                    PropsCalc.SetProps(propsList, byIdAndLevel.AddAttribute[j].id, byIdAndLevel.AddAttribute[j].value, byIdAndLevel.AddAttribute[j].calcType);
                }
            }
        }
        Database.TransformNewSkill transformSkill = Singleton<TransformManager>.Instance.transformSkill;
        if (transformSkill != null)
        {
            Database.TProperty[] props = transformSkill.props;
            if (props != null)
            {
                for (int k = 0; k < props.Length; k++)
                {
                    PropsCalc.SetProps(propsList, props[k].id, props[k].value, props[k].calcType);
                }
            }
        }
    }
    /// <summary>
    /// Adds nothing when there is no mount info or no config row for its level.
    /// </summary>
    public static void GetMountProps(List<PropsDefine> propsList)
    {
        MountInfo info = MountDatas.datas.info;
        if (info == null)
        {
            return;
        }
        Database.Mount mount = MountDatas.datas.config(info.m_level);
        if (mount == null)
        {
            return;
        }
        for (int i = 0; i < mount.pros.Length; i++)
        {
            PropsCalc.SetProps(propsList, mount.pros[i].m_type, mount.pros[i].m_val, mount.pros[i].m_opt);
        }
    }
    /// <summary>
    /// Counts only slots whose UID is above zero and whose gem property has Target 1. The career's
    /// entry is a flat array of triples (key, value, calcType): [5, 120, 0, 7, 0.1, 1] gives two
    /// entries. Leftover elements beyond a multiple of three are ignored.
    /// </summary>
    public static void GetGemProps(List<PropsDefine> propsList)
    {
        List<Diamond.DiamondInfo> diamondAry = Singleton<Diamond.DiamondManager>.Instance.DiamondAry;
        if (diamondAry == null)
        {
            return;
        }
        for (int i = 0; i < diamondAry.Count; i++)
        {
            if (diamondAry[i].UID > 0uL)
            {
                Database.Item item = Database.Item.Get((int)diamondAry[i].ID);
                if (item != null)
                {
                    Database.Gemproperty ex = Database.Gemproperty.GetEx(diamondAry[i].Index, item.useParam3);
                    if (ex != null && ex.Target == 1)
                    {
                        float[] triples = null;
                        if (ex.Property.TryGetValue(ItemCheck.GetCareer, out triples))
                        {
                            for (int j = 0; j < triples.Length / 3; j++)
                            {
                                PropsCalc.SetProps(propsList, (int)triples[3 * j], triples[3 * j + 1], (int)triples[3 * j + 2]);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Adds each refined slot's bonus at its own level. The type 8 bonus is added once for every
    /// level from 0 up to the lowest refine level, so a lowest level of 2 adds the rows for levels
    /// 0, 1 and 2.
    /// </summary>
    public static void GetEquipPartProps(List<PropsDefine> propsList)
    {
        List<EquipRefineLevel> equipRefines = Singleton<EquipRefiningManager>.Instance.equipRefines;
        if (equipRefines != null)
        {
            for (int i = 0; i < equipRefines.Count; i++)
            {
                PropsCalc.SetEquipPartProps(propsList, Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(equipRefines[i].m_level, ItemCheck.GetCareer, equipRefines[i].m_type));
            }
        }
        int lowestLevel = Singleton<EquipRefiningManager>.Instance.GetLowestLevel();
        for (int j = 0; j <= lowestLevel; j++)
        {
            PropsCalc.SetEquipPartProps(propsList, Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(j, ItemCheck.GetCareer, 8));
        }
    }
    private static void SetEquipPartProps(List<PropsDefine> propsList, Database.TProperty[] props)
    {
        if (props != null)
        {
            for (int i = 0; i < props.Length; i++)
            {
                PropsCalc.SetProps(propsList, props[i].id, props[i].value, props[i].calcType);
            }
        }
    }
    /// <summary>
    /// The preview piece is counted first and sets which slot type is skipped among the worn
    /// pieces. Only pieces with QualityType 2 count towards suits, and the suit bonuses are applied
    /// after every piece is tallied.
    /// </summary>
    public static void GetEquipProps(List<PropsDefine> propsList, Goods.EquipInfo replaceEquip)
    {
        List<PropsCalc.SuitInfo> list = new List<PropsCalc.SuitInfo>();
        Database.Equipment equipment = null;
        if (replaceEquip != null)
        {
            equipment = Database.Equipment.Get((int)replaceEquip.m_id);
            if (equipment != null)
            {
                if (equipment.QualityType == 2)
                {
                    PropsCalc.SetSuitInfo(list, equipment.TierBonusID);
                }
                // The star bonus for this equipment type scales the piece's properties whose
                // m_propType is 1.
                PropsCalc.SetEquipValue(replaceEquip.info, propsList, Singleton<EquipStartManager>.Instance.GetAddValueByType((byte)equipment.Type));
            }
        }
        List<Goods.GoodsInfoBase> baseInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetBaseInfo(Goods.ContainerType.Item_Location_Dress);
        if (baseInfo != null)
        {
            for (int i = 0; i < baseInfo.Count; i++)
            {
                Goods.EquipInfo equipInfo = baseInfo[i] as Goods.EquipInfo;
                if (equipInfo != null && equipInfo.info != null)
                {
                    Database.Equipment equipment2 = Database.Equipment.Get((int)equipInfo.m_id);
                    // Skips the worn piece in the slot that replaceEquip fills, and any piece
                    // whose record is missing.
                    if (equipment2 != null && (equipment == null || equipment2.Type != equipment.Type))
                    {
                        PropsCalc.SetEquipValue(equipInfo.info, propsList, Singleton<EquipStartManager>.Instance.GetAddValueByType((byte)equipment2.Type));
                        if (equipment2.QualityType == 2)
                        {
                            PropsCalc.SetSuitInfo(list, equipment2.TierBonusID);
                        }
                    }
                }
            }
        }
        for (int j = 0; j < list.Count; j++)
        {
            PropsCalc.SetSuitEquip(propsList, list[j].suitId, list[j].suitNum);
        }
    }
    /// <summary>
    /// Suit id 0 is ignored. For example, ids 12, 12 and 30 in turn produce the records {12: 2} and
    /// {30: 1}.
    /// </summary>
    private static void SetSuitInfo(List<PropsCalc.SuitInfo> equipSuit, int suitId)
    {
        if (suitId == 0)
        {
            return;
        }
        bool found = false;
        for (int i = 0; i < equipSuit.Count; i++)
        {
            if (suitId == equipSuit[i].suitId)
            {
                equipSuit[i].suitNum++;
                found = true;
            }
        }
        if (!found)
        {
            PropsCalc.SuitInfo suitInfo = new PropsCalc.SuitInfo();
            suitInfo.suitId = suitId;
            suitInfo.suitNum = 1;
            equipSuit.Add(suitInfo);
        }
    }
    /// <summary>
    /// Grants the first suitCount tiers, capped at the list size, so 3 pieces with 5 tiers apply
    /// tiers 0 to 2. Each tier supplies four properties, and any with a zero key or value are
    /// dropped by SetProps.
    /// </summary>
    private static void SetSuitEquip(List<PropsDefine> propsList, int suitId, int suitCount)
    {
        List<Database.TierBonus> tierBonusList = Database.TierBonus.GetTierBonusList(suitId);
        if (suitCount == 0 || tierBonusList == null || tierBonusList.Count == 0)
        {
            return;
        }
        suitCount = ((suitCount <= tierBonusList.Count) ? suitCount : tierBonusList.Count);
        for (int i = 0; i < suitCount; i++)
        {
            PropsCalc.SetProps(propsList, tierBonusList[i].PropType1, (float)tierBonusList[i].Value1, tierBonusList[i].MulityOrPlus1);
            PropsCalc.SetProps(propsList, tierBonusList[i].PropType2, (float)tierBonusList[i].Value2, tierBonusList[i].MulityOrPlus2);
            PropsCalc.SetProps(propsList, tierBonusList[i].PropType3, (float)tierBonusList[i].Value3, tierBonusList[i].MulityOrPlus3);
            PropsCalc.SetProps(propsList, tierBonusList[i].PropType4, (float)tierBonusList[i].Value4, tierBonusList[i].MulityOrPlus4);
        }
    }
    /// <summary>
    /// Properties with m_propType 1 are multiplied by 1 plus addValue, so 100 with addValue 0.2
    /// becomes 120; the others are added as stored.
    /// </summary>
    private static void SetEquipValue(List<Goods.Info> infos, List<PropsDefine> propsList, float addValue)
    {
        if (infos == null)
        {
            return;
        }
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i] != null)
            {
                float factor = 1f;
                if (infos[i].m_propType == 1)
                {
                    factor += addValue;
                }
                PropsCalc.SetProps(propsList, infos[i].m_propKey, infos[i].m_propValue * factor, infos[i].m_calcType);
            }
        }
    }
    /// <summary>
    /// Returns without adding anything when there is no active scene, local player, buff cache or
    /// buff list.
    /// </summary>
    public static void GetBuffProps(List<PropsDefine> propsList)
    {
        Scene activeScene = WorldState.activeScene;
        if (activeScene == null)
        {
            return;
        }
        LocalPlayer localPlayer = activeScene.GetLocalPlayer();
        if (localPlayer == null || localPlayer.buffCache == null)
        {
            return;
        }
        List<Buff> buffAry = localPlayer.buffCache.BuffAry;
        if (buffAry == null)
        {
            return;
        }
        for (int i = 0; i < buffAry.Count; i++)
        {
            PropsCalc.BuffProps(buffAry[i].m_id, buffAry[i].m_level, buffAry[i].m_layerCount, propsList);
        }
    }
    private static void BuffProps(int buffId, uint buffLevel, uint layer, List<PropsDefine> propsList)
    {
        Database.Buff buff = Database.Buff.Get(buffId);
        if (buff == null)
        {
            return;
        }
        PropsCalc.SetBuffValue(buff.Property, buffLevel, layer, propsList);
    }
    /// <summary>
    /// Each row holds a mode flag at 0, calcType at 1, key at 2, base value at 3 and per-level
    /// growth at 4. With a nonzero flag the value is (base + (level - 1) * growth) * layer: base
    /// 10, growth 2, level 3 and 2 layers give 28. Otherwise it is base + (level - 1) * Index1 *
    /// layer, with Index1 taken from the IndexGrowth row for the level: base 10, Index1 5, level 3
    /// and 2 layers give 30. A missing IndexGrowth row leaves the value at 0, and SetProps then
    /// drops the entry.
    /// </summary>
    private static void SetBuffValue(Common.DataTable buffTab, uint level, uint layer, List<PropsDefine> list)
    {
        if (buffTab == null)
        {
            return;
        }
        for (int i = 0; i < buffTab.GetArrayCount(); i++)
        {
            float value = 0f;
            Common.DataTable array = buffTab.Get<Common.DataTable>(i);
            if (array != null)
            {
                if (array.Get<int>(0) != 0)
                {
                    value = (array.Get<float>(3) + (float)(level - 1u) * array.Get<float>(4)) * layer;
                }
                else
                {
                    Database.IndexGrowth indexGrowth = Database.IndexGrowth.Get((int)level);
                    if (indexGrowth != null)
                    {
                        value = array.Get<float>(3) + (long)((ulong)(level - 1u)) * indexGrowth.Index1 * (long)((ulong)layer);
                    }
                }
                PropsCalc.SetProps(list, array.Get<int>(2), value, array.Get<int>(1));
            }
        }
    }
    /// <summary>
    /// The honor id comes from the role's base properties. Each career bonus row holds the key at
    /// 0, the value at 1 and calcType at 2.
    /// </summary>
    private static void GetHonorProps(List<PropsDefine> propsList)
    {
        RolePropertyComponent rolePropertyComponent = LPersistentData.props;
        if (rolePropertyComponent != null)
        {
            int baseProp = rolePropertyComponent.GetBaseProp<int>(RolebaseAttribute.PriProp_Honor);
            Database.Honor honor = Database.Honor.Get(baseProp);
            if (honor != null)
            {
                Dictionary<int, Common.DataTable> bonusByCareerNew = HonorDresPanel.GetBonusByCareerNew(honor, (Career)ItemCheck.GetCareer);
                foreach (KeyValuePair<int, Common.DataTable> current in bonusByCareerNew)
                {
                    Common.DataTable value = current.Value;
                    if (value != null)
                    {
                        PropsCalc.SetProps(propsList, value.Get<int>(0), value.Get<float>(1), value.Get<int>(2));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Entries are appended as given, without going through SetProps, so zero keys or values from
    /// this source are not filtered out.
    /// </summary>
    private static void GetTalentSkillProps(List<PropsDefine> propsList)
    {
        List<PropsDefine> talentPro = Singleton<MountAndPet.MAndPManager>.Instance.GetTalentPro(MountAndPet.TTalentTarget.Player);
        for (int i = 0; i < talentPro.Count; i++)
        {
            propsList.Add(talentPro[i]);
        }
    }
    /// <summary>
    /// Adds the properties of each fashion id stored in the role attributes from _FashionBegin to
    /// _FashionEnd, skipping slots that hold 0. The collection bonus is then scaled by the number
    /// of fashions owned: 4 owned with a value of 5 gives 20.
    /// </summary>
    public static void GetFashionEquipProps(List<PropsDefine> propsList)
    {
        RolePropertyComponent rolePropertyComponent = LPersistentData.props;
        if (rolePropertyComponent != null)
        {
            for (RolebaseAttribute rolebaseAttribute = RolebaseAttribute._FashionBegin; rolebaseAttribute <= RolebaseAttribute._FashionEnd; rolebaseAttribute++)
            {
                int baseProp = rolePropertyComponent.GetBaseProp<int>(rolebaseAttribute);
                if (baseProp != 0)
                {
                    Database.TProperty[] propertyByCareer = Fashion.FashionManager.GetPropertyByCareer(Database.Fashion.Get(baseProp), ItemCheck.GetCareer);
                    if (propertyByCareer != null)
                    {
                        for (int i = 0; i < propertyByCareer.Length; i++)
                        {
                            PropsCalc.SetProps(propsList, propertyByCareer[i].id, propertyByCareer[i].value, propertyByCareer[i].calcType);
                        }
                    }
                }
            }
        }
        int getHaveFashionNum = Singleton<Fashion.FashionManager>.Instance.GetHaveFashionNum;
        if (getHaveFashionNum > 0)
        {
            Database.TProperty[] colPropertyByCareer = Fashion.FashionManager.GetColPropertyByCareer(ItemCheck.GetCareer);
            if (colPropertyByCareer != null)
            {
                for (int j = 0; j < colPropertyByCareer.Length; j++)
                {
                    PropsCalc.SetProps(propsList, colPropertyByCareer[j].id, colPropertyByCareer[j].value * (float)getHaveFashionNum, colPropertyByCareer[j].calcType);
                }
            }
        }
    }
    /// <summary>
    /// Each weapon record is looked up by id and level, and the current career's attributes are
    /// added.
    /// </summary>
    public static void GetGodWeaponProps(List<PropsDefine> propsList)
    {
        Dictionary<int, WeaponImproveManager.WeaponInfo> weaponInfo = Singleton<WeaponImproveManager>.Instance.m_weaponInfo;
        Career career = (Career)ItemCheck.GetCareer;
        foreach (WeaponImproveManager.WeaponInfo current in weaponInfo.Values)
        {
            Database.TProperty[] attributeByCareer = WeaponImproveManager.GetAttributeByCareer(Database.ShenQi.GetByIdAndLevel(current.id, current.weaponLv), career);
            if (attributeByCareer != null)
            {
                for (int i = 0; i < attributeByCareer.Length; i++)
                {
                    PropsCalc.SetProps(propsList, attributeByCareer[i].id, attributeByCareer[i].value, attributeByCareer[i].calcType);
                }
            }
        }
    }
    /// <summary>
    /// Maps an integer calc type to the bool flag: any nonzero value becomes true.
    /// </summary>
    private static void SetProps(List<PropsDefine> propsList, int key, float value, int calcType)
    {
        PropsCalc.SetProps(propsList, key, value, calcType != 0);
    }
    /// <summary>
    /// Drops entries with key 0 or value 0, and appends duplicates of an existing key as separate
    /// entries.
    /// </summary>
    private static void SetProps(List<PropsDefine> propsList, int key, float value, bool calcType)
    {
        if (key != 0 && value != 0f)
        {
            PropsDefine item = new PropsDefine
            {
                key = key,
                value = value,
                calcType = calcType
            };
            propsList.Add(item);
        }
    }
}
