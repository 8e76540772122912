/*
 * Builds a vertical list of exchange rows under this object and handles their count controls and
 * buy buttons. SetInfo stores the ExchangeResource list, and OnEnable starts a coroutine that adds
 * the rows not yet added, counted by loadNum. Each row fills the shared targetItem template and
 * then clones it. Each row also gets a ResourceInfo at the same index as the number written into
 * its control names, which is how the press, drag and click handlers find their row. curInfo is
 * the row last touched, Update keeps stepping its count while add or minus is held, and ShowNum
 * clamps every change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Database;
using Locale;
using Network.Messages;

public class EquipExchangeItem : MonoBehaviour
{
    //当前道具(需要拷贝出来的一个挂有LabelAtlas的物体)
    public GameObject targetItem;

    //当前一组兑换信息
    private byte curGroup;

    //获取当前时间
    private float curTime;
    private float chanegTime;
    private bool addIsPress;
    private bool minusIsPress;
    //当前listItem信息
    private List<ResourceInfo> resourceList = new List<ResourceInfo>();

    //当前列表信息
    private List<ExchangeResource> resourceItem;
    /// <summary>
    /// The row last pressed, dragged or bought; the count handlers and Update act on it.
    /// </summary>
    private ResourceInfo curInfo;

    //item之间的间隔
    public int spacing = 100;

    //初始位置
    private Transform itemTrans;


    private UISprite picIcon;
    private UISprite picQuality;
    private UISprite picQualityBg;
    private UILabel describe;
    private UILabel gold;
    private UILabel purple;
    private UILabel curNum;
    private UILabel restNum;
    //当前获取到第几个奖励了
    private int loadNum;

    [HideInInspector]
    private Color buyBtnColor = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// Awake needs targetItem. Without it no widgets are cached and no row is ever added, since the
    /// coroutine also checks targetItem.
    /// </summary>
    void Awake()
    {
        if (targetItem != null)
        {
            itemTrans = targetItem.transform;
            picIcon = itemTrans.FindChild("Pic").GetComponent<UISprite>();
            picQuality = itemTrans.FindChild("Pic/Quality").GetComponent<UISprite>();
            picQualityBg = itemTrans.FindChild("Pic/QualityBG").GetComponent<UISprite>();
            describe = itemTrans.FindChild("Desc").GetComponent<UILabel>();
            gold = itemTrans.FindChild("Gold/Price").GetComponent<UILabel>();
            purple = itemTrans.FindChild("Purple/Price").GetComponent<UILabel>();
            curNum = itemTrans.FindChild("Num/Num").GetComponent<UILabel>();
            restNum = itemTrans.FindChild("Rest/Value").GetComponent<UILabel>();

            picQuality.enabled = false;

            SetName();
        }
    }
    void OnEnable()
    {
        StartCoroutine(UpdateAllIEnumerator(loadNum));
    }

    /// <summary>
    /// Starts at index so rows added on an earlier enable are not added twice, and count starts at
    /// resourceList.Count so new rows continue the same numbering. All remaining rows are added in
    /// one frame, before the single yield.
    /// </summary>
    private IEnumerator UpdateAllIEnumerator(int index)
    {
        int count = resourceList.Count;

        if(targetItem != null && resourceItem != null)
        {
            for (int i = index; i < resourceItem.Count; i++)
            {
                AddItem(resourceItem[i], ref count);
                loadNum = i + 1;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void Update()
    {
        ChangeBuyNum(addIsPress, true);
        ChangeBuyNum(minusIsPress, false);
    }

    private void SetName()
    {
        itemTrans.FindChild("Gold/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_price);
        itemTrans.FindChild("Purple/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_price);
        itemTrans.FindChild("Rest/Value").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_price);
    }

    public void SetInfo(List<ExchangeResource> item, byte group)
    {
        //是否为当前组
        curGroup = group;
        resourceItem = item;
    }

    /// <summary>
    /// Matches rows by uid against info.m_id, sets the new limit as both the maximum and the
    /// remaining text, and resets the chosen count to 1.
    /// </summary>
    public void UpdateOne(ExchangeResource info)
    {
        for (int i = 0; i < resourceList.Count; i++)
        {
            if (resourceList[i].uid == info.m_id)
            {
                resourceList[i].maxNum = info.m_limit;
                resourceList[i].restLabel.text = info.m_limit.ToString();

                resourceList[i].curNum = 1;
                resourceList[i].curLabel.text = resourceList[i].curNum.ToString();
            }
        }
    }

    //增加一条内容
    private void AddItem(ExchangeResource info, ref int i)
    {
        if (info == null)
            return;

        //获取原图标进行复制位置重设
        Item itemData = Item.Get((int)info.m_itemID);
        // Entries with no Item row are skipped before a row index is used, so the numbering has no
        // gaps.
        if (null == itemData)
            return;

        // These widgets belong to the template itself. They are filled first so that the clone
        // made below carries this entry's icon, text, prices and quality.
        UIResourPath.SetAllIcon(ResourceType.Item, picIcon, itemData.iconPath.ToString());

        #region Text

        //Info.name + Info.desc
        string text = string.Format("[76EE00]{0}:[-]{1}", itemData.name, itemData.desc);
        WordwrapUtil.WrappedUILabel(describe, text);

        #endregion

        #region Price

        //设置价格
        List<PayItemOfExchange> Price = info.m_payItem;
        gold.text = string.Empty;
        purple.text = string.Empty;

        if (Price != null)
        {
            // A pay item of -2 writes its number to the Gold price label and -1 to the Purple one.
            // Other pay items are ignored, and a later match overwrites an earlier one.
            for (int p = 0; p < Price.Count; p++)
            {
                //gold
                if (Price[p].m_item == -2)
                {
                    gold.text = Price[p].m_number.ToString();
                }
                //purple
                else if (Price[p].m_item == -1)
                {
                    purple.text = Price[p].m_number.ToString();
                }
                else
                {
                    continue;
                }
            }
        }

        restNum.text = info.m_limit.ToString();

        #endregion

        #region frame

        UIResourPath.GetQualityGrid(picQuality, itemData.quality);
        UIResourPath.GetQualityBgGrid(picQualityBg, itemData.quality);
        #endregion

        //增加子物体
        GameObject goNew = NGUITools.AddChild(gameObject, targetItem);

        // i is the row index, passed by reference. It rises only after a row is really added,
        // which keeps it equal to the row's position in resourceList.
        AddButton(goNew, info, i);

        i = i + 1;
    }

    //增加父子关系以及buy按钮
    private void AddButton(GameObject go, ExchangeResource info, int i)
    {
        Transform itemTrans = go.transform;

        #region addbutton

        GameObject go_Send = itemTrans.FindChild("BuyButton").gameObject;
        GameObject go_addButton = itemTrans.FindChild("Num/Add").gameObject;
        GameObject go_minusButton = itemTrans.FindChild("Num/Minus").gameObject;
        GameObject go_num = itemTrans.FindChild("Num/Num").gameObject;

        go_addButton.name = i.ToString();
        go_minusButton.name = i.ToString();
        go_num.name = i.ToString();

        UIEventListener.Get(go_addButton).onPress += OnClick_Add;
        UIEventListener.Get(go_minusButton).onPress += OnClick_Minus;
        UIEventListener.Get(go_num).onDrag += OnDrag_Num;

        UIEventListener.Get(go_Send).onClick += OnClick_Buy;
        go_Send.name = i.ToString();

        // The buy button is greyed when nothing is left or the player's level is below the entry's
        // level; OnClick_Buy checks the same two rules.
        if (info.m_limit == 0 || info.m_playerLevel > ItemCheck.GetLevel)
        {
            go_Send.GetComponent<UISprite>().color = buyBtnColor;
        }
        #endregion

        // Rows stack downward: with spacing 100, row 3 sits at y = -300.
        itemTrans.localPosition = new Vector3(0, -(spacing) * i, 0);

        ResourceInfo oneInfo = new ResourceInfo();
        oneInfo.curLabel = go_num.GetComponent<UILabel>();
        oneInfo.restLabel = itemTrans.FindChild("Rest/Value").GetComponent<UILabel>();

        oneInfo.uid = info.m_id;
        oneInfo.uitemId = info.m_itemID;
        oneInfo.limitLevel = info.m_playerLevel;
        oneInfo.maxNum = info.m_limit;
        oneInfo.curNum = 1;

        resourceList.Add(oneInfo);

        oneInfo.curLabel.text = oneInfo.curNum.ToString();
    }

    //单击数值增加按钮
    private void OnClick_Add(GameObject go, bool isPressed)
    {
        SetCurInfo(go);

        if (curInfo != null)
        {
            // curTime marks the press or release time, and ChangeBuyNum measures from it how long
            // the button has been held.
            curTime = Time.time; 
            addIsPress = isPressed;
            if (!isPressed && Time.time - curTime <= 0.5f)
            {
                curInfo.curNum++;

                ShowNum();
            }
        }
    }

    //单击数值减少按钮
    private void OnClick_Minus(GameObject go, bool isPressed)
    {
        SetCurInfo(go);

        if (curInfo != null)
        {
            curTime = Time.time;
            minusIsPress = isPressed;
            if (!isPressed && Time.time - curTime <= 0.5f)
            {
                curInfo.curNum--;

                ShowNum();
            }
        }
    }

    //拖动数值
    private void OnDrag_Num(GameObject go, Vector2 num)
    {
        SetCurInfo(go);

        if (curInfo != null)
        {
            // Adds the horizontal drag delta, cast to int so it truncates toward zero: 3.7 adds 3
            // and -0.9 adds nothing.
            curInfo.curNum += (int)(num.x);

            ShowNum();
        }
    }

    private void SetCurInfo(GameObject go)
    {
        if (resourceList[System.Convert.ToInt32(go.name)] != null)
        {
            curInfo = resourceList[System.Convert.ToInt32(go.name)];
        }
        else
        {
            curInfo = null;
        }
    }

    //设置数值显示
    private void ShowNum()
    {
        // Clamps to the range 1..maxNum, with the lower bound applied last. With maxNum 5, a count
        // of 7 becomes 5 and -2 becomes 1, and a maxNum of 0 still ends at 1.
        curInfo.curNum = (curInfo.curNum <= curInfo.maxNum) ? curInfo.curNum : curInfo.maxNum;
        curInfo.curNum = (curInfo.curNum >= 1) ? curInfo.curNum : 1;

        curInfo.curLabel.text = curInfo.curNum.ToString();
    }

    //长按改变数值
    private void ChangeBuyNum(bool isPress, bool isAdd)
    {
        if (curInfo == null)
        {
            return;
        }

        // Between 0.5 and 1.5 seconds of holding, the count steps once every 0.1 seconds. After
        // 1.5 seconds it steps whenever more than 0.01 seconds have passed, which is nearly every
        // Update.
        if (isPress && Time.time - curTime > 0.5f && Time.time - curTime <= 1.5f && Time.time - this.chanegTime > 0.1f)
        {
            if (isAdd)
            {
                curInfo.curNum += 1;
            }
            else
            {
                curInfo.curNum -= 1;
            }

            ShowNum();
            this.chanegTime = Time.time;
        }

        if (isPress && Time.time - curTime > 1.5f && Time.time - this.chanegTime > 0.01f)
        {
            if (isAdd)
            {
                curInfo.curNum += 1;
            }
            else
            {
                curInfo.curNum -= 1;
            }

            ShowNum();
            this.chanegTime = Time.time;
        }
    }
    //赎回按钮
    private void OnClick_Buy(GameObject go)
    {
        SetCurInfo(go);

        // Sends only when the row has stock and the player's level reaches its limit, with the
        // count sent as a ushort. If either check fails, the shop_limit prompt is shown instead.
        if (curInfo != null && curInfo.maxNum > 0 && ItemCheck.GetLevel >= curInfo.limitLevel)
        {
            U2GS_ResourceExchange req = new U2GS_ResourceExchange();
            req.m_itemCount = (ushort)curInfo.curNum;
            req.m_id = curInfo.uid;
            Network.Networker.Instance.SendMessage(req);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.shop_limit), null, null, 0, MsgPriority.Low, true);
        }
    }


    /// <summary>
    /// Per-row state kept in resourceList at the row's index: the entry ids and level limit, the
    /// two labels it updates, and the chosen count with its upper bound.
    /// </summary>
    private class ResourceInfo
    {
        public uint uid;              //物品uid
        public uint uitemId;          //物品id
        public int limitLevel;        //物品等级限制

        public UILabel curLabel;
        public UILabel restLabel;   //剩余数量
        public int curNum;            //当前统计数量
        public int maxNum;            //当前剩余数量

    }
}
