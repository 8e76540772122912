/*
 * Converts an equipment attribute between enhancement levels: it divides out the current
 * quality-and-level multiplier, then applies the multiplier for the target level.
 */
using UnityEngine;
using Common;
using Goods;

namespace Goods
{
    public class ImproveAttribute
    {
        //获取基础属性
        public static float GetBaseAttribute(float curValue,int curImproveLv, int quality)
        {
            return curValue / (GoodsValue.GetQualityImprove(quality) + curImproveLv * GoodsValue.GetImproveValue() + 1);
        }

        //根据下阶级强化等级和当前强化增加的属性
        public static float GetImproveAttribute(float curValue, int curImproveLv, int nextImproveLv,int quality)
        {
            float fQualityValue = GoodsValue.GetQualityImprove(quality);
            float fImproveValue = GoodsValue.GetImproveValue();
            float baseAttribute = curValue / (fQualityValue + curImproveLv * fImproveValue + 1);
            // With factors 0.2 and 0.1, a value of 150 at level 3 gives a base of 150/1.5 = 100,
            // which becomes 100×1.7 = 170 at level 5.
            return  baseAttribute * (1 + fQualityValue + nextImproveLv * fImproveValue);

        }
    }
}
