/*
 * Keeps a client-side list of every fashion entry from the Fashion table and updates ownership
 * times from server messages. Initialize registers handlers for GS2U_FashionList and
 * GS2U_FashionResult, hooks the fashion change signal and builds the list once through Init;
 * Uninitialize undoes the hooks and clears the list, which is what lets Init build it again. Each
 * FashionData holds per-career arrays indexed by the Career value, plus a Time in seconds where -1
 * means not owned and a server stamp used to work out time remaining. The change handler applies
 * fashion ids to a character's skin, honouring a hide flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;
using Network;
using Network.Messages;
using PelnoTra;

namespace Fashion
{
    public class FashionData
    {
        public int ID;
        /// <summary>
        /// Per-career arrays are sized 6 and filled by Init at each Career value's index; readers
        /// index them with the player's Career prop.
        /// </summary>
        public int[] IconAry = new int[6];
        public string[] Name = new string[6];
        public string[] Descrip = new string[6];
        public FashionType FashionType = FashionType.WeaponType;
        public int Quality = 1;
        public string OriginDes = string.Empty;
        public string TimeDes = string.Empty;
        public int DayCost = 0;

        public string[] Path = new string[6];

        /// <summary>
        /// Seconds of ownership as last reported; -1 means not owned, and GenTimeDes shows 0 as
        /// forever.
        /// </summary>
        public int Time = -1;
        /// <summary>
        /// BuyFashionPanel subtracts this stamp from the current server time to get the seconds
        /// elapsed since Time was set.
        /// </summary>
        public ulong GetDataTime;//获取数据的时间
        /// <summary>
        /// True where the table's BUY column for that career equals 1.
        /// </summary>
        public bool[] Isvalid = new bool[6];
    }

    public class FashionManager : Singleton<FashionManager>
    {
        /// <summary>
        /// Every day count in this code is converted to seconds through this value.
        /// </summary>
        public static int SecendsOneDay = 86400;
        //--需要协议提供数据--//
        NetMessageReg m_msgReg;
        List<FashionData> m_fashionList = new List<FashionData>();
        /// <summary>
        /// Days at which owned time counts as a buyout; stays 360 unless the fashion_forever global
        /// setup row supplies its first parameter.
        /// </summary>
        public int foreverDay = 360;
        FashionDataComparer m_comparer = new FashionDataComparer();

        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]{
                NetMessageReg.Bind<GS2U_FashionResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_FashionList>(OnNetMessage),
            });

            Game.Sig.fashion.slot_ChangeFashion += OnFashionChange;
            Init();
        }
        public override void Uninitialize()
        {
            Game.Sig.fashion.slot_ChangeFashion -= OnFashionChange;
            m_fashionList.Clear();

            if (null != m_msgReg)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        void Init()
        {
            // Guard so repeated calls do not rebuild; GetFashionModelName relies on it to load
            // lazily.
            if (m_fashionList.Count > 0)
            {
                return;
            }
            Database.GlobalSetup gl = Database.GlobalSetup.Get("fashion_forever");
            if (gl != null && gl.setpara != null)
            {
                foreverDay = gl.setpara.Get<int>(0);
            }
            m_fashionList.Clear();
            List<int> list = Database.Fashion.GetKeys();
            for (int i = 0; i < list.Count; i++)
            {
                Database.Fashion ft = Database.Fashion.Get(list[i]);
                FashionData data = new FashionData();
                data.ID = ft.id;
                data.FashionType = (FashionType)ft.SubType;
                data.Quality = ft.Quality;
                data.OriginDes = ft.DescriptionGain;
                data.DayCost = ft.DayCost;
                // Time is still -1 here, so every entry starts with the not-owned text.
                data.TimeDes = GenTimeDes(data.Time);
                data.IconAry[(int)Career.Knight] = ft.IconID.Get<int>(0);
                data.IconAry[(int)Career.Magician] = ft.IconID.Get<int>(1);
                data.IconAry[(int)Career.Bravo] = ft.IconID.Get<int>(2);
                data.IconAry[(int)Career.SoulReaper] = ft.IconID.Get<int>(3);
                data.IconAry[(int)Career.Mechanic] = ft.IconID.Get<int>(4);
                data.Name[(int)Career.Knight] = ft.PartName1;
                data.Name[(int)Career.Magician] = ft.PartName2;
                data.Name[(int)Career.Bravo] = ft.PartName3;
                data.Name[(int)Career.SoulReaper] = ft.PartName4;
                data.Name[(int)Career.Mechanic] = ft.PartName5;
                data.Descrip[(int)Career.Knight] = ft.Description1;
                data.Descrip[(int)Career.Magician] = ft.Description2;
                data.Descrip[(int)Career.Bravo] = ft.Description3;
                data.Descrip[(int)Career.SoulReaper] = ft.Description4;
                data.Descrip[(int)Career.Mechanic] = ft.Description5;
                data.Path[(int)Career.Knight] = ft.Model1;
                data.Path[(int)Career.Magician] = ft.Model2;
                data.Path[(int)Career.Bravo] = ft.Model3;
                data.Path[(int)Career.SoulReaper] = ft.Model4;
                data.Path[(int)Career.Mechanic] = ft.Model5;
                data.Isvalid[(int)Career.Knight] = ft.BUY1 == 1;
                data.Isvalid[(int)Career.Magician] = ft.BUY2 == 1;
                data.Isvalid[(int)Career.Bravo] = ft.BUY3 == 1;
                data.Isvalid[(int)Career.SoulReaper] = ft.BUY4 == 1;
                data.Isvalid[(int)Career.Mechanic] = ft.BUY5 == 1;
                m_fashionList.Add(data);
            }
        }

        /// <summary>
        /// Linear search by ID; returns null when nothing matches, including before the list is
        /// built.
        /// </summary>
        public FashionData GetFashionByID(int id)
        {
            for (int i = 0; i < m_fashionList.Count; i++)
            {
                if (m_fashionList[i].ID == id)
                {
                    return m_fashionList[i];
                }
            }
            return null;
        }

        public string GetFashionModelName(int id, Career career)
        {
            // Builds the list on demand, so model lookups work even if called before Initialize.
            if (m_fashionList.Count == 0)
            {
                Init();
            }

            FashionData data = GetFashionByID(id);
            if (data != null)
            {
                return data.Path[(int)career];
            }

            return string.Empty;

        }

        public void SortFashionList()
        {
            m_fashionList.Sort(m_comparer);
        }

        void OnFashionChange(Character character, RolebaseAttribute type, int value)
        {
            // Bit 0 of FashionFlag hides fashion: when set, id 0 is applied to the slot instead of
            // the fashion id.
            int isHide = character.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 1;
            RoleSkin skin = character.roleSkin;
            if (skin != null)
            {
                switch (type)
                {
                    case RolebaseAttribute.FashionClothes:
                        {
                            skin.SetFashionId(RoleSkin.EquipType.Body, isHide != 0 ? 0 : value);
                            break;
                        }
                    case RolebaseAttribute._FashionBegin:
                        {
                            skin.SetFashionId(RoleSkin.EquipType.Weapon, isHide != 0 ? 0 : value);
                            break;
                        }
                    case RolebaseAttribute.FashionMinorHand:
                        {
                            skin.SetFashionId(RoleSkin.EquipType.Offhand, isHide != 0 ? 0 : value);
                            break;
                        }
                    // A change to the flag itself reapplies all three slots from the current
                    // props, so toggling the hide bit shows or clears every fashion at once.
                    case RolebaseAttribute.FashionFlag:
                        {
                            if (character != null && character.props != null)
                            {
                                skin.SetFashionId(RoleSkin.EquipType.Body, isHide != 0 ? 0 : character.props.GetBaseProp<int>(RolebaseAttribute.FashionClothes));
                                skin.SetFashionId(RoleSkin.EquipType.Weapon, isHide != 0 ? 0 : character.props.GetBaseProp<int>(RolebaseAttribute._FashionBegin));
                                skin.SetFashionId(RoleSkin.EquipType.Offhand, isHide != 0 ? 0 : character.props.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand));
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        //服务器请求刷新时间上同步返回最后数据
        void OnNetMessage(GS2U_FashionList msg)
        {
            // Entries absent from the message keep their previous Time and stamp, but every
            // entry's TimeDes is regenerated; a null m_datas only refreshes the texts.
            for (int i = 0; i < m_fashionList.Count; i++)
            {
                FashionData localData = m_fashionList[i];
                for (int j = 0; msg.m_datas != null && j < msg.m_datas.Count; j++)
                {
                    FashionInfo netData = msg.m_datas[j];
                    if ((int)netData.m_fashionID == localData.ID)
                    {
                        localData.Time = (int)netData.m_time;
                        // Stamped with the current server time so remaining time can later be
                        // computed from elapsed seconds.
                        localData.GetDataTime = GameTime.GetCurServeTime;
                        break;
                    }
                }
                localData.TimeDes = GenTimeDes(localData.Time);
            }
        }

        void OnNetMessage(GS2U_FashionResult msg)
        {
            // Results with a zero value are ignored, as is any ID not in the list.
            if (msg.m_value > 0)
            {
                FashionData localData = null;
                for (int i = 0; i < m_fashionList.Count; i++)
                {
                    if (m_fashionList[i].ID == (int)msg.m_fashionID)
                    {
                        localData = m_fashionList[i];
                        break;
                    }
                }
                if (localData != null)
                {
                    switch (msg.m_type)
                    {
                        case 0:
                            {
                                // -1 is reset to 0 before adding, so a first purchase of 2592000
                                // seconds stores exactly 2592000 rather than one second less.
                                if (localData.Time == -1)
                                {//由修改的改成添加
                                    localData.Time = 0;
                                }
                                localData.Time += (int)msg.m_value;
                                localData.GetDataTime = GameTime.GetCurServeTime;
                                localData.TimeDes = GenTimeDes(localData.Time);
                                break;
                            }
                        case 1:
                            {
                                break;
                            }
                        case 2: //临时还有这个类型，暂时兼容
                            {
                                break;
                            }
                    }
                    // Emitted for every type once the entry is found, including types 1 and 2,
                    // which change nothing locally.
                    Game.Sig.fashion.emit_UpdateFashion(localData);
                }
            }
        }

        /// <summary>
        /// Turns stored seconds into display text: -1 gives the not-owned text, 0 one forever text,
        /// under one day the overdue text, at least foreverDay days another forever text, and
        /// otherwise whole days plus a suffix. Example: 435600 seconds shows 5 followed by the
        /// suffix. The overdue and day texts carry a color tag prefix.
        /// </summary>
        string GenTimeDes(int time)
        {
            switch (time)
            {
                case -1:
                    {
                        return TextManager.GetText_S(TextDef.Fashion_noHave);
                    }
                case 0:
                    return TextManager.GetText_S(TextDef.Fashion_forever);
            }

            if (time < FashionManager.SecendsOneDay)
            {
                return "[ff0000]" + TextManager.GetText_S(TextDef.Fashion_overDue);
            }
            else if (time >= FashionManager.Instance.foreverDay * FashionManager.SecendsOneDay)
            {
                return TextManager.GetText_S(TextDef.Fashion_Forever);
            }
            return "[ff0000]" + (time / FashionManager.SecendsOneDay).ToString() + TextManager.GetText_S(TextDef.Fashion_noDay);
        }

        /// <summary>
        /// Counts only entries whose Time reaches foreverDay days; an entry with Time 0 is not
        /// counted.
        /// </summary>
        public int GetHaveFashionNum
        {
            get
            {
                int ownedCount = 0;
                if (m_fashionList != null)
                {
                    for (int i = 0; i < m_fashionList.Count; i++)
                    {
                        if (m_fashionList[i].Time >= FashionManager.Instance.foreverDay * FashionManager.SecendsOneDay)
                        {
                            ownedCount++;
                        }
                    }
                }
                return ownedCount;
            }
        }

        /// <summary>
        /// Returns the manager's own list, so SortFashionList reorders what callers see.
        /// </summary>
        public List<FashionData> FashionList
        {
            get
            {
                return m_fashionList;
            }
        }

        /// <summary>
        /// Values matching none of the three fashion types give EquipType.Unknown.
        /// </summary>
        public static RoleSkin.EquipType GetFashionType(int fashionType)
        {
            RoleSkin.EquipType type = RoleSkin.EquipType.Unknown;
            switch (fashionType)
            {
                case (int)FashionType.WeaponType:
                    {
                        type = RoleSkin.EquipType.Weapon;
                        break;
                    }
                case (int)FashionType.OffHandType:
                    {
                        type = RoleSkin.EquipType.Offhand;
                        break;
                    }
                case (int)FashionType.ClothesType:
                    {
                        type = RoleSkin.EquipType.Body;
                        break;
                    }
            }
            return type;
        }

        /// <summary>
        /// Returns null when fashion is null or career is not one of the five handled values.
        /// </summary>
        public static Database.TProperty[] GetPropertyByCareer(Database.Fashion fashion, int career)
        {
            Database.TProperty[] list = null;
            if (fashion != null)
            {
                switch ((Career)career)
                {
                    case Career.Knight:
                        {
                            list = fashion.KnightProperty;
                            break;
                        }
                    case Career.Magician:
                        {
                            list = fashion.MagicianProperty;
                            break;
                        }
                    case Career.Bravo:
                        {
                            list = fashion.BravoProperty;
                            break;
                        }
                    case Career.SoulReaper:
                        {
                            list = fashion.SoulReaperProperty;
                            break;
                        }
                    case Career.Mechanic:
                        {
                            list = fashion.MechanicProperty;
                            break;
                        }
                    default:
                        break;
                }
            }

            return list;
        }

        public static Database.TProperty[] GetColPropertyByCareer(int career)
        {
            Database.TProperty[] list = null;
            // Collection properties always come from row 1 of FashionCollection; null is returned
            // if that row is missing or the career is unmatched.
            Database.FashionCollection collection = Database.FashionCollection.Get(1);
            if (collection != null)
            {
                switch ((Career)career)
                {
                    case Career.Knight:
                        {
                            list = collection.KnightProperty;
                            break;
                        }
                    case Career.Magician:
                        {
                            list = collection.MagicianProperty;
                            break;
                        }
                    case Career.Bravo:
                        {
                            list = collection.BravoProperty;
                            break;
                        }
                    case Career.SoulReaper:
                        {
                            list = collection.SoulReaperProperty;
                            break;
                        }
                    case Career.Mechanic:
                        {
                            list = collection.MechanicProperty;
                            break;
                        }
                    default:
                        break;
                }
            }

            return list;
        }
    }

    /// <summary>
    /// Orders entries with positive Time ahead of those with Time 0 or -1, and by descending ID
    /// within each group. Example: x.Time 86400 and y.Time -1 give -86401, so x sorts first; two
    /// owned entries with IDs 5 and 9 give 4 for x=5, so 9 comes first.
    /// </summary>
    public class FashionDataComparer : IComparer<FashionData>
    {
        public int Compare(FashionData x, FashionData y)
        {
            if (x.Time > 0 && y.Time > 0)
            {
                return (y.ID - x.ID);
            }
            else if (x.Time <= 0 && y.Time <= 0)
            {
                return (y.ID - x.ID);
            }

            return y.Time - x.Time;
        }
    }
}
