/*
 * Looks up item tuning values and display text by quality, equipment type, career and item type.
 * Qualities 0 to 5 map to a color, a hex string, a localized name and keys into the global setup
 * table. Numeric tuning values all go through GetValue, which reads the first parameter of a
 * GlobalSetup row and falls back to a hard-coded default when the row or its parameters are
 * missing. Text lookups go through Locale.TextManager and return null for unknown equipment types,
 * careers and item types.
 */
using UnityEngine;
using Common.CommonHelper;

namespace Goods
{
    /// <summary>
    /// All members are static; nothing here keeps state between calls beyond what GlobalSetup and
    /// TextManager hold.
    /// </summary>
    public class GoodsValue
    {
        /// <summary>
        /// Kinds of an item attribute (m_propType): the basic value from the item table, a special
        /// (affix) value, or a skill.
        /// </summary>
        public enum AttributeKind
        {
            Basic = 1,
            Special = 2,
            Skill = 4,
        }

        public const int purpleQuality = 3;         //紫装品质（打开装备界面）
        public const int orangeQuality = 4; //橙装品质（世界变量播放音效）
        public const int redQuality = 5;    //红装品质（弹出提示和播特效）

        public const string TimeDesColor = "[ff0000]";//固定颜色


        public static Color GetColor(int quality)
        {
            // Quality 0 and any value outside 1–5 both give white; for example, 3 (purpleQuality)
            // gives (1, 0.35, 1).
            switch (quality)
            {
                case 0: return Color.white;
                case 1: return new Color(0.075f, 0.9f, 0.15f);
                case 2: return new Color(0.2f, 0.45f, 0.95f);
                case 3: return new Color(1f, 0.35f, 1f);
                case 4: return new Color(1f, 0.65f, 0f);
                case 5: return Color.red;
                default: return Color.white;
            }
        }

        /// <summary>
        /// 获取该品质颜色的RGB值
        /// 以字符串形式返回
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public static string GetRGBColor(int quality)
        {
            // The hex strings have no leading '#'; unknown qualities fall back to the same value
            // as quality 0.
            switch (quality)
            {
                case 0: return "fffffb"; //白 RGB(255,255,251)
                case 1: return "13E826"; //绿 RGB(19,232,038)
                case 2: return "4674F9"; //蓝 RGB(070,116,249)
                case 3: return "FF5AFF"; //紫 RGB(255,090,255)
                case 4: return "FFA500"; //橙 RGB(255,165,000)
                case 5: return "d71345"; //红 RGB(215,019,069)

                default: return "fffffb"; //未知  
            }
        }

        /// <summary>
        /// Reads the per-quality price factor and defaults to 1 when the row is absent; for
        /// example, quality 4 reads "charge_orange". A quality outside 0–5 matches no case, so the
        /// lookup runs with key still null.
        /// </summary>
        public static float GetQualityValue(int quality)
        {
            string key = null;

            switch (quality)
            {
                case 0: key = "charge_white"; break;
                case 1: key = "charge_green"; break;
                case 2: key = "charge_blue"; break;
                case 3: key = "charge_purple"; break;
                case 4: key = "charge_orange"; break;
                case 5: key = "charge_red"; break;
            }

            return GetValue<float>(key, 1);
        }

        /// <summary>
        /// The type text comes first, then the career text. A null from either part concatenates as
        /// an empty string, so an unknown career yields just the type name.
        /// </summary>
        public static string GetEquipType(int career, int type)
        {
            return GetEquiptype(type) + GetEquipCareer(career);
        }

        public static string GetEquipCareer(int career)
        {
            // The career is cast from int, so only the five listed enum members produce text.
            switch ((Career)career)
            {
                case Career.Knight: return Locale.TextManager.GetText_S(Locale.TextDef.EquipCareer_Knight);  //"轻战";
                case Career.Magician: return Locale.TextManager.GetText_S(Locale.TextDef.EquipCareer_Magician);//"御灵"; 
                case Career.Bravo: return Locale.TextManager.GetText_S(Locale.TextDef.EquipCareer_Bravo);  //"暗行";
                case Career.SoulReaper: return Locale.TextManager.GetText_S(Locale.TextDef.EquipCareer_SoulReaper);  //"教会";
                case Career.Mechanic: return Locale.TextManager.GetText_S(Locale.TextDef.EquipCareer_Mechanic);  //"机工";               
                default: return null;
            }
        }

        /// <summary>
        /// The equipment type int is cast to EquipmentDefine.EquipmentType; the eight listed slots
        /// have text, and any other value returns null.
        /// </summary>
        public static string GetEquiptype(int type)
        {
            switch ((EquipmentDefine.EquipmentType)type)
            {
                case EquipmentDefine.EquipmentType.Weapon: return Locale.TextManager.GetText_S(Locale.TextDef.Weapon);               //"武器"; 
                case EquipmentDefine.EquipmentType.Offhand: return Locale.TextManager.GetText_S(Locale.TextDef.Offhand);              //"副手";
                case EquipmentDefine.EquipmentType.Breastplate: return Locale.TextManager.GetText_S(Locale.TextDef.Breastplate);    //"胸甲"; 
                case EquipmentDefine.EquipmentType.Boot: return Locale.TextManager.GetText_S(Locale.TextDef.Boot);                  //"靴子";
                case EquipmentDefine.EquipmentType.Ring: return Locale.TextManager.GetText_S(Locale.TextDef.Ring);                  //"戒指"; 
                case EquipmentDefine.EquipmentType.Necklace: return Locale.TextManager.GetText_S(Locale.TextDef.Necklace);          //"项链";
                case EquipmentDefine.EquipmentType.Helmet: return Locale.TextManager.GetText_S(Locale.TextDef.Helmet);              //"头盔";
                case EquipmentDefine.EquipmentType.Trousers: return Locale.TextManager.GetText_S(Locale.TextDef.Trousers);          //"裤子";
                default:
                    return null;
            }
        }

        public static string GetItemType(int type)
        {
            // Ten function-like item types share the one "function" label; any value not listed
            // returns null.
            switch ((ItemTypeDefine)type)
            {
                case ItemTypeDefine.Normal: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Normal);                     //"普通"; 
                case ItemTypeDefine.Drug: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Drug);                         //"药剂"; 
                case ItemTypeDefine.Material: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Material);                 //"材料"; 
                case ItemTypeDefine.Gem: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Gem);                           //"宝石";
                case ItemTypeDefine.Task: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Task);                         //"任务";
                case ItemTypeDefine.Fashion: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Fashion);                   //"时装"; 
                case ItemTypeDefine.Mount: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Mount);                       //"坐骑";
                case ItemTypeDefine.Package: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Package);                   //"礼包";
                case ItemTypeDefine.Function:
                case ItemTypeDefine.PowerImpro:
                case ItemTypeDefine.TreasurePic:
                case ItemTypeDefine.TitleCard:
                case ItemTypeDefine.MonthCard:
                case ItemTypeDefine.ModiGuidName:
                case ItemTypeDefine.CallMonster:
                case ItemTypeDefine.UseTargetItem:
                case ItemTypeDefine.DivineCard:
                case ItemTypeDefine.ModiRoleName:
                    return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Function);       //"功能";
                case ItemTypeDefine.Food: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Food);                         //"食物";
                case ItemTypeDefine.PetEgg: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_PetEgg);                     //"宠物蛋";
                case ItemTypeDefine.DiamondCard: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_DiamondCard);          //"钻石卡";                 
                default: return null;
            }
        }

        public static string GetQualityName(int quality)
        {
            // Quality 0 and unknown qualities reuse the "normal" item-type label rather than a
            // dedicated quality name.
            switch (quality)
            {             
                case 0: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Normal); 
                case 1: return Locale.TextManager.GetText_S(Locale.TextDef.Goods_Green); 
                case 2: return Locale.TextManager.GetText_S(Locale.TextDef.Goods_Blue);  
                case 3: return Locale.TextManager.GetText_S(Locale.TextDef.Goods_Purple);
                case 4: return Locale.TextManager.GetText_S(Locale.TextDef.Goods_Orange);
                case 5: return Locale.TextManager.GetText_S(Locale.TextDef.Goods_Red);   
                default: return Locale.TextManager.GetText_S(Locale.TextDef.BagItemType_Normal);
            }
        }

        public static string GetQualityColorName(int quality)
        {
            // Unlike GetQualityName, this returns color words and falls back to white.
            switch (quality)
            {
                case 0: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_White); 
                case 1: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_Green); 
                case 2: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_Blue);  
                case 3: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_Purple);
                case 4: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_Orange);
                case 5: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_Red);   
                default: return Locale.TextManager.GetText_S(Locale.TextDef.GoodsColor_White);
            }
        }

        public static float GetPartValue(int id)
        {
            // The key is built by appending the part id, so id 3 reads "part3"; missing rows give
            // 1.5.
            return GetValue("part" + id, 1.5f);
        }

        public static float GetIntensify(int id)
        {
            // Id 2 reads "intensify_lv2". A missing row gives 0, which PriceMath raises to a
            // factor of 2^0 = 1.
            return GetValue("intensify_lv" + id, 0f);
        }

        // 出售折扣
        public static float GetSellOff()
        {
            return GetValue("selloff", 0.1f);
        }

        // 购入系数
        public static float GlobalIn()
        {
            // Buy-in multiplier; PriceMath applies it in CalculateSellPrice together with the
            // sell-off discount.
            return GetValue("global_in", 1.05f);
        }
        // 售出系数
        public static float GlobalOut()
        {
            // Multiplier used by the enhancement and dismantle prices in PriceMath; 0.95 if
            // absent.
            return GetValue("global_out", 0.95f);
        }
        // 销毁折扣
        public static float Destroyoff()
        {
            // Discount applied only in PriceMath.CalculateResolvePrice; 0.4 if absent.
            return GetValue("destroyoff", 0.4f);
        }
        public static float GetQualityImprove(int quality)
        {
            string key = null;
            
            // Unlike GetQualityValue, out-of-range qualities fall back to "whiteFactor". A missing
            // row gives 0, so without table data the quality bonus drops out of the enhancement
            // formulas.
            switch (quality)
            {
                case 0: key = "whiteFactor"; break;
                case 1: key = "greenFactor"; break;
                case 2: key = "blueFactor"; break;
                case 3: key = "purpleFactor"; break;
                case 4: key = "orangeFactor"; break;
                case 5: key = "redFactor"; break;
                default: key = "whiteFactor"; break;
            }
            
            return GetValue(key, 0f);
        }

        public static float GetImproveValue()
        {
            // Per-level enhancement factor. ImproveAttribute multiplies it by the enhancement
            // level, so a missing row (0) means the level has no effect.
            return GetValue("intensifyFactor", 0f);
        }

        public static float GetEquipReplaceValue()
        {
            return GetValue("equip_enchantmoney", 2f);
        }

        public static int GetDefaultBox()
        {
            return GetValue("default_box", 0);
        }

        public static int GetEquipPromptQuality
        {
            // Read again on every access; with no table row the threshold is purpleQuality (3).
            get { return GetValue("equip_recheck_q", purpleQuality); }
        }

        public static T GetValue<T>(string str, T value)
        {
            Database.GlobalSetup ret = Database.GlobalSetup.Get(str);

            // Only parameter index 0 is read. The fallback is returned unchanged whenever the row
            // or its parameter list is null, so GetValue("selloff", 0.1f) returns 0.1 when there
            // is no "selloff" row.
            return ret != null && ret.setpara != null ? ret.setpara.Get<T>(0) : value;
        }


    }
}
