/*
 * Plain data holder for an item tip; itemNum defaults to one.
 */
using UnityEngine;

public class ItemTipsModel
{
    public Database.Item item;

    public int itemNum = 1;

    public bool isBind;

    public string timeDesc;

    public GameObject clickObj;
}
