/*
 * Formats numbers for UI labels: GetAttributrInfo renders attribute values as integers, decimals
 * or percentages, and GetStrNum shortens large counts with a localized unit suffix chosen by the
 * static curNumShowType. Both trim trailing zeros through AdjustStr.
 */
using UnityEngine;

public class UIData
{
    public enum NumShowType
    {
        TenThousand,          //-万
        Thousand              //-千
    }

    public static NumShowType curNumShowType = NumShowType.Thousand;

    /// <summary>
    /// Mode i selects the format: 0 gives a truncated integer, 1 gives up to two decimals, 2 gives
    /// a percentage with up to two decimals, and 3 gives a percentage with one decimal. calcType
    /// forces mode 2, and an unknown mode returns null.
    /// </summary>
    public static string GetAttributrInfo(int i, float value, bool calcType = false)
    {
        string str = null;
        if (calcType)
            i = 2;
        switch (i)
        {
            case 0:
             {
                 return  ((int)value).ToString();
             }
            case 1:
                {
                    // Truncation rather than rounding; the 0.001 nudge lets a product that float
                    // error leaves just under a whole number, such as 28.9999, truncate to 29.
                    value = (int)(value * 100 + 0.001f) / 100f;
                    return UIData.AdjustStr(value.ToString("0.00"));
                }
            case 2:
                {
                    // For example, 0.12345 becomes 1234.5 after scaling, truncates to 1234, and
                    // divides down to 12.34, giving "12.34%".
                    value = (int)(10000 * value + 0.001f) / 100f;
                    str = UIData.AdjustStr(value.ToString("0.00"));
                    return str + "%";
                }
            case 3:
                {
                    value = (int)(10000 * value + 0.001f) / 100f;
                    // The value is cut to two decimals first, then the "0.0" format rounds it to
                    // one; 12.34 gives "12.3%".
                    str = UIData.AdjustStr(value.ToString("0.0"));
                    return str + "%";
                }
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Cuts to maxLength first, then strips trailing zeros and a dangling dot only from strings
    /// that contain a dot. For example, "12.50" becomes "12.5", "3.00" becomes "3", and "123.45"
    /// with maxLength 4 becomes "123." and then "123".
    /// </summary>
    public static string AdjustStr(string str, int maxLength = -1)
    {
        //截取长度
        if (maxLength > 0 && str.Length > maxLength)
            str = str.Substring(0, maxLength);

        //非小数直接返回
        if (!str.Contains("."))
            return str;

        while (true)
        {
            string lastStr = str.Substring(str.Length - 1, 1);
            if (lastStr == "0")
            {
                str = str.Remove(str.Length - 1);
                continue;
            }
            else if (lastStr == ".")
            {
                return str.Remove(str.Length - 1);
            }
            else
            {
                return str;
            }
        }
	}

    /// <summary>
    /// The unit text comes from Locale.TextManager. The number is cut to maxLength characters
    /// before the suffix is added, so 12345678 in Thousand mode gives 12.345678, then "12.35", then
    /// "12.3", and then the million unit.
    /// </summary>
    public static string GetStrNum(ulong num, int maxLength = 4)
    {
        string str = null;
        switch (curNumShowType)
        {
            case NumShowType.TenThousand:
                if (num >= 100000000)
                {
                    float unit = num / 100000000.0f;
                    str = AdjustStr(unit.ToString("0.00"), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.UnitHundredMillion);
                }
                else if (num >= 10000)
                {
                    float unit = num / 10000.0f;
                    str = AdjustStr(unit.ToString("0.00"), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.UnitTenThousand);
                }
                else
                    str = num.ToString();
                break;
            case NumShowType.Thousand:
                // The billion and thousand checks are strict, so exactly 1000 prints as "1000"
                // with no unit.
                if (num > 1000000000)
                {
                    float unit = num / 1000000000.0f;
                    str = AdjustStr(unit.ToString("0.00"), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.UnitBillion);
                }
                else if (num >= 1000000)
                {
                    float unit = num / 1000000.0f;
                    str = AdjustStr(unit.ToString("0.00"), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.UnitMillion);
                }
                else if (num > 1000)
                {
                    float unit = num / 1000.0f;
                    str = AdjustStr(unit.ToString("0.00"), maxLength) + Locale.TextManager.GetText_S(Locale.TextDef.UnitThousand);
                }
                else
                    str = num.ToString();
                break;
        }

        return str;
    }
}
