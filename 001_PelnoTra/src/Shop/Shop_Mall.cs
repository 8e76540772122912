/*
 * Mall type ids, Push 6 and Growth 7, and a callback given the bought item id and count.
 */
using System;
using System.Diagnostics;
using UICommon;
using UnityEngine;
using Object = System.Object;


namespace Shop
{
    public enum TMallType
    {
        Push = 6,
        Growth = 7,
    }
    public delegate void OnBuyCallback(int itemid, int num);
}
