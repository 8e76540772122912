/*
 * Item counterpart of the equipment crafting list: it takes ItemTinker recipes whose product id is
 * below 30000 and that pass the career check, and it names each row from Database.Item instead of
 * Database.Equipment. Rows come from editing and cloning one hidden template. Each row is named
 * with its recipe id so MakeResTemp.UpdateAllItemPrompt can find it again. Clicking a row passes
 * its ItemTinker, stored as the listener parameter, to UpdateDetail.
 */
using UnityEngine;
using System.Collections.Generic;
using Locale;
using Network;
using Database;

public class MakeItemsPanel : MakeResTemp
{
    protected override void InitItemList()
    {
        List<int> itemIdList = Database.ItemTinker.GetKeys();
        Transform containerTrans = transform.FindChild("ItemList/Panel");
        m_itemListParent = containerTrans.FindChild("List");
        GameObject curItem = containerTrans.FindChild("List/Item").gameObject;
        // The template is only scaled to zero, not removed, so it stays a child of List. Its name
        // "Item" is not numeric, which lets later id parsing skip it.
        curItem.transform.localScale = Vector3.zero;

        UILabel nameLabel = curItem.transform.FindChild("Name").GetComponent<UILabel>();
        Transform canMakeTrans = curItem.transform.FindChild("CanMake");

        List<int> noEnoughIds = null;
        int rowIndex = 0;
        if (itemIdList != null)
        {
            for (int i = 0; i < itemIdList.Count; i++)
            {
                ItemTinker info = ItemTinker.Get(itemIdList[i]);
                if (info != null && ItemCheck.CheckEquipCareer(info.Occupation) && info.itemid < 30000)
                {
                    var item = Database.Item.Get(info.itemid);
                    // Text and CanMake scale are written on the template just before cloning. A
                    // missing Item record leaves the name empty rather than keeping the previous
                    // row's name.
                    nameLabel.text = item != null ? item.name : string.Empty;
                    if (ResourceMakeManager.GetNoEnoughMaterialId(info.NeedItem, out noEnoughIds))
                    {
                        canMakeTrans.localScale = Vector3.one;
                    }
                    else
                    {
                        canMakeTrans.localScale = Vector3.zero;
                    }

                    GameObject curObj = NGUITools.AddChild(m_itemListParent.gameObject, curItem);
                    // Only the first accepted recipe fills the detail view and has its toggle set,
                    // which gives the panel an initial selection.
                    if (rowIndex == 0)
                    {
                        UpdateDetail(info);
                        if (curObj != null)
                        {
                            curObj.GetComponent<UIToggle>().SetValue(true);
                        }
                    }
                    if (curObj != null)
                    {
                        curObj.name = info.id.ToString();
                        curObj.transform.localPosition = new Vector3(0, -75 * rowIndex, 0);
                        rowIndex++;
                        UIEventListener uiEvent = UIEventListener.Get(curObj);
                        uiEvent.parameter = info;
                        uiEvent.onClick += UpdateDetail;
                    }
                }
            }
        }
        // Resetting the scroll view after all rows are added brings the list back to its start.
        containerTrans.GetComponent<UIScrollView>().ResetPosition();
    }
}
