/*
 * Computes equipment gold prices and material counts for enhancing, dismantling, selling and
 * recasting. Each price combines the equipment row's slot type and item level with tuning values
 * from GoodsValue. When the equipment id has no row, the table-derived factors stay 0 and the
 * price comes out 0; the sell price is then raised to 1.
 */
using UnityEngine;
using Goods;
using Common;
using Database;
using System;

public  static class PriceMath
{
    /// 强化金币=Eq_charge * part * Math.Pow(2, Intensify_Lv(improLv+1)) * global_out

    public static float CalculateImproPrice(int improLv, int id)
    {
        float ret = 0f;
        float eq_charge = 0;
        float part = 0;        
        float globalThree = 0;
        float intensifyLv = 0;
        Equipment data = Database.Equipment.Get(id);

        if (data != null)
        {
            part = GoodsValue.GetPartValue(data.Type);
            // The base charge comes from the EquipBasePrice row for the equipment's item level.
            eq_charge = EquipBasePrice .Get(data.ItemLevel).eq_charge;
            globalThree = GoodsValue.GlobalOut();
            intensifyLv = GoodsValue.GetIntensify(improLv + 1);
        }

        // With eq_charge 100, part 1.5, intensify value 2 and global_out 0.95, the price is
        // 100×1.5×4×0.95 = 570.
        ret = (float)(eq_charge * part * System.Math.Pow(2, intensifyLv) * globalThree);

        return ret;
    }

    // 强化石=type ==1?value*(quality*0.5 +1)*Pow(2,improLv-1):value*(quality*0.255 +1)
    //type为1表示强化石，2表示宝石碎片
    public static int GetNeedNum(DataTable table, int quality,int improLv)
    {
        int ret = 0;      

        if (table != null)
        {
            // Column 0 is the material type and column 2 its base amount; any other type returns
            // 0.
            int type = table.Get<int>(0);

            if (1 == type)
            {
                // With amount 10, quality 2 and level 3, the count is 10×2×4 = 80; the cast
                // truncates the result.
                ret = (int)(table.Get<int>(2) * (quality * 0.5 + 1) * Math.Pow(2,improLv-1));
            }

            if (2 == type)
            {
                // With amount 10 and quality 2, the count is 10×1.51 = 15.1, truncated to 15.
                ret = (int)(table.Get<int>(2) * (quality * 0.255 + 1));
            }
        }

        return ret;
    }

    ///拆卸价格=Eq_charge * part * Quality_charge* global_out * destroyoff
    public static float CalculateResolvePrice(int quality,int id)
    {
        float ret = 0;

        float globalThree = 0;
        float destroyRed = 0;
        float part = 0;
        float eq_charge = 0;
        float qualityValue = 0;

        globalThree = GoodsValue.GlobalOut();
        destroyRed = GoodsValue.Destroyoff();
        qualityValue = GoodsValue.GetQualityValue(quality);

        Equipment data =Database.Equipment.Get(id);

        if (data != null)
        {
            part = GoodsValue.GetPartValue(data.Type);
            eq_charge = EquipBasePrice.Get(data.ItemLevel).eq_charge;
        }

        ret = eq_charge * part * qualityValue*  globalThree * destroyRed;

        return ret;
    }

    /// 出售价格=(Eq_charge * part * Quality_charge* (Pow(2,  Intensify_Lv+1)-1) )* global_in*  selloff
    public static float CalculateSellPrice(int id,int quality, int improLv = 0)
    {
        float ret = CalculateBasePrice(id, quality, improLv);
        float globalIn = GoodsValue.GlobalIn();
        float selloff = GoodsValue.GetSellOff();

        ret = ret * globalIn * selloff;

        // Any sale is worth at least 1, even when the equipment row is missing.
        ret = ret <1?1:ret;

        return ret;
    }

    private static float CalculateBasePrice(int id, int quality, int improLv)
    {
        float ret = 0;
        float part = 0;
        float eq_charge = 0;
        float purpleGain = GoodsValue.GetQualityValue(quality);
        float intensifyLv = 0;

        Equipment data = Database.Equipment.Get(id);

        if (data != null)
        {
            part = GoodsValue.GetPartValue(data.Type);
            eq_charge = EquipBasePrice.Get(data.ItemLevel).eq_charge;
            // Sell price uses the current level's value, whereas the enhancement price looks up
            // the next level.
            intensifyLv = GoodsValue.GetIntensify(improLv);
        }

        // With an intensify value of 0 the last factor is 2^1 − 1 = 1, so unenhanced gear sells
        // for its plain base.
        ret = (float)(eq_charge * part * purpleGain * (System.Math.Pow(2, intensifyLv + 1)-1 ));

        return ret;
    }

    /// 返还金币=Eq_charge * Quality_charge * equip_enchantmoney
    public static int GetReplaceMoney(int level, int quality, uint replaceTimes)
    {
        // Recast money uses the caller's level directly rather than an equipment row.
        float eq_charge = EquipBasePrice.Get(level).eq_charge;
        return (int)(eq_charge * GoodsValue.GetQualityValue(quality) * GoodsValue.GetValue<int>("equip_enchantmoney", 2));
    }

    /// 返还材料=type ==1?value*(quality*0.5 +1)*(replacetimes*0.125 +1)*0.75:value*quality*0.255
    //type为1表示强化石，2表示宝石碎片 
    public static int GetReplaceMaterial(DataTable table, int quality, uint replaceTimes)
    {
        int ret = 0;       

        if (table != null)
        {
            int type = table.Get<int>(0);

            if (1 == type)
            {
                // With amount 10, quality 2 and 4 recasts, the count is 10×2×1.5×0.75 = 22.5,
                // truncated to 22.
                ret = (int)(table.Get<int>(2) * (quality * 0.5 + 1) * (replaceTimes * 0.125 + 1) * 0.75);
            }

            if (2 == type)
            {
                ret = (int)(table.Get<int>(2) * quality * 0.255);
            }
        }

        return ret;
    }
}
