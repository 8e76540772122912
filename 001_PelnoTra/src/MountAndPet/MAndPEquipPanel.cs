/*
 * Lists the pet's equipment, shows the selected piece's current and next-level properties and the
 * material it needs, and sends level-up requests to the server. Awake builds the rows by cloning a
 * template row and selects the first row, which fills the attribute and material sections.
 * Level-ups go out as U2GS_PetStr in Normal or AKey mode. The reply arrives through the
 * slot_PetStrAck signal, whose handler refreshes that row, the attributes, the material, the
 * upgrade marks, and plays an effect on the row. m_curEquip and the m_stuff fields are shared
 * state: both buttons read them to choose between sending a request and opening the item jump
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Database;
using Locale;
using UICommon;
using Game;

namespace MountAndPet
{
    public class MAndPEquipPanel : MonoBehaviour
    {
        /// <summary>
        /// Mode byte sent in U2GS_PetStr.m_type. By declaration order, Normal is 0 and AKey is 1.
        /// </summary>
        public enum PetUpdateType
        {
            Normal,
            AKey,
        }

        /// <summary>
        /// Effect resource that PlayVFX plays on the row that was just levelled.
        /// </summary>
        public static string EffectPath = "ui/g_27";
        /// <summary>
        /// Created lazily by PlayVFX and stopped in OnDestroy.
        /// </summary>
        PelroTo.VFX.BindVFXContainer m_vfxCont;

        private Transform m_listEquip;
        private Transform m_nodeEquip;
        /// <summary>
        /// Y position of the template row, used as the top from which the rows are stacked
        /// downward.
        /// </summary>
        private float m_firstNodeEquipY;
        private GameObject m_curSelectedEquip = null;
        /// <summary>
        /// The selected equipment, read by the attribute, material and button code; it stays null
        /// until a row is selected.
        /// </summary>
        private PetEquipInfo m_curEquip = null;
        private Transform m_list;
        private Transform m_node;
        private float m_firstNodeY;
        private Transform m_buttonUp;
        private Transform m_buttonUpAKey;

        private Transform m_stuff;
        private UILabel m_stuffValue;
        private UISprite m_stuffIcon;
        /// <summary>
        /// Owned count of the required material in the bag, compared against m_stuffNumber to
        /// choose between upgrading and jumping to item sources.
        /// </summary>
        private int m_stuffNumberAll;
        /// <summary>
        /// Material count needed for the next level.
        /// </summary>
        private int m_stuffNumber;
        /// <summary>
        /// Material item id; it stays 0 when the next level has no cost entry.
        /// </summary>
        private int m_stuffID;

        void Awake()
        {
            m_listEquip = transform.Find("Equip");
            m_nodeEquip = transform.Find("Equip/0");
            m_firstNodeEquipY = m_nodeEquip.localPosition.y;
            m_list = transform.Find("Content/Attribute/List");
            m_node = transform.Find("Content/Attribute/List/0");
            m_firstNodeY = m_node.localPosition.y;
            m_stuff = transform.Find("Content/Attribute/Stuff");
            m_stuffValue = m_stuff.Find("Value").GetComponent<UILabel>();
            m_stuffIcon = m_stuff.Find("Icon").GetComponent<UISprite>();
            m_buttonUp = transform.Find("Content/Attribute/ButtonUpdate");
            m_buttonUpAKey = transform.Find("Content/Attribute/ButtonUpdateAKey");
            UIEventListener.Get(m_buttonUp.gameObject).onClick += OnButtonUpdate;
            UIEventListener.Get(m_buttonUpAKey.gameObject).onClick += OnButtonUpdateAKey;
            // Stays hidden until OnSelectedEquip selects a row.
            m_buttonUp.gameObject.SetActive(false);

            // The order matters. DisplayEquip selects the first row, which sets m_curEquip, so the
            // DisplayAttribute and DisplayStuffUI calls that follow work on that selection.
            FillString();
            DisplayEquip();
            DisplayAttribute();
            DisplayStuffUI();

            // Subscribed here and removed in OnDestroy, so the signal stops calling into this
            // panel once it is gone.
            Sig.MountAndPet.slot_PetStrAck += NotifyPetStrAck;
        }

        void FillString()
        {
            m_buttonUpAKey.Find("Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.MAndPEquipPanel_1);
        }

        void OnDestroy()
        {
            // Both loops stop above index 0, so the template row at child 0 survives and only the
            // cloned rows are destroyed.
            for (int i = m_listEquip.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_listEquip.GetChild(i).gameObject);
            }
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
                m_vfxCont = null;
            }
            Sig.MountAndPet.slot_PetStrAck -= NotifyPetStrAck;
        }

        /// <summary>
        /// Refreshes the material count each time the panel is shown again, because bag contents
        /// may have changed while it was hidden.
        /// </summary>
        void OnEnable()
        {
            DisplayStuffUI();
        }

        private void DisplayEquip()
        {
            List<PetEquipInfo> equipList = MAndPManager.Instance.EquipList;
            int trueIndex = 0;
            m_nodeEquip.gameObject.SetActive(false);
            // Row spacing comes from the height of the template's BoxCollider.
            BoxCollider node = m_nodeEquip.GetComponent<BoxCollider>();//防止填充UI尺寸
            for (int i = 0; equipList != null && i < equipList.Count; i++)
            {
                PetEquipInfo data = equipList[i];
                // Rows are named by their index. A row with that name is reused, and a new one is
                // cloned only when missing. The template itself is named 0, so it serves as the
                // first row.
                Transform child = m_listEquip.Find(trueIndex.ToString());
                if (child == null)
                {
                    GameObject temp = GameObject.Instantiate(m_nodeEquip.gameObject) as GameObject;
                    child = temp.transform;
                    child.name = trueIndex.ToString();
                    child.parent = m_listEquip;
                    child.localScale = Vector3.one;
                }
                // For example, with the first row at y 100 and a collider height of 80, the rows
                // sit at 100, 20 and -60.
                child.localPosition = new Vector3(m_nodeEquip.localPosition.x, m_firstNodeEquipY - i * node.size.y, 0f);
                child.gameObject.SetActive(true);
                // Each row stores its PetEquipInfo so that OnSelectedEquip and CheckLevelUp can
                // read it back from the GameObject.
                UICustomDataHolder.Get(child.gameObject).data = data;
                UIEventListener.Get(child.gameObject).onClick = OnSelectedEquip;
                child.Find("Selected").gameObject.SetActive(false);
                UpdateEquipOne(data, child);
                trueIndex++;
            }

            // Selects the first row after filling the list, which also fills the attribute and
            // material sections.
            OnSelectedEquip(m_listEquip.GetChild(0).gameObject);

            CheckLevelUp();
        }

        private void UpdateEquipOne(PetEquipInfo data, Transform node)
        {
            node.Find("Level/Label").GetComponent<UILabel>().text = data.m_equipLv.ToString();
            PetEquipment setup = PetEquipment.Get(data.m_equipID);
            if (setup != null)
            {
                // The quality number picks the frame sprite; for example, quality 3 gives
                // Gridbak_3.
                UIResourPath.SetAllSprite(ResourceType.Public, node.Find("Quality").GetComponent<UISprite>(), "Gridbak_" + setup.quality.ToString());
                UIResourPath.SetAllIcon(ResourceType.Item, node.Find("Icon").GetComponent<UISprite>(), setup.Icon.ToString());
                UILabel name = node.Find("Right/Name/Label").GetComponent<UILabel>();
                name.color = Goods.GoodsValue.GetColor(setup.quality);
                name.text = setup.Name;
                name.effectStyle = UILabel.Effect.Shadow;
                UILabel des = node.Find("Right/Desc/Label").GetComponent<UILabel>();
                des.text = setup.info;
                des.effectStyle = UILabel.Effect.Shadow;
            }
        }

        /// <summary>
        /// Handles clicks on equipment rows as well as the first selection made by DisplayEquip. It
        /// moves the Selected highlight to the clicked row and shows the upgrade button.
        /// </summary>
        private void OnSelectedEquip(GameObject go)
        {
            // The data sections are rebuilt only when the selection changes. Clicking the current
            // row again only refreshes the highlight, the button and the material visibility.
            if (m_curSelectedEquip == null || go != m_curSelectedEquip)
            {
                m_curEquip = UICustomDataHolder.Get(go).data as PetEquipInfo;
                DisplayAttribute();
                DisplayStuffUI();
            }
            if (m_curSelectedEquip != null)
            {
                m_curSelectedEquip.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelectedEquip = go;
            if (m_curSelectedEquip != null)
            {
                m_curSelectedEquip.transform.Find("Selected").gameObject.SetActive(true);
            }
            m_buttonUp.gameObject.SetActive(m_curSelectedEquip != null);

            CheckStuffShow();
        }

        /// <summary>
        /// Lists the selected item's properties in rows cloned like the equipment rows, with the
        /// current value in From and the next-level value in To.
        /// </summary>
        private void DisplayAttribute()
        {
            List<PropsDefine> curProps = new List<PropsDefine>();
            List<PropsDefine> nextProps = new List<PropsDefine>();
            if (m_curEquip != null)
            {
                MAndPManager.Instance.CalcEquipPros(curProps, m_curEquip.m_equipID, m_curEquip.m_equipLv);
                // Next-level values come from the same calculation one level higher.
                MAndPManager.Instance.CalcEquipPros(nextProps, m_curEquip.m_equipID, m_curEquip.m_equipLv + 1);
            }
            int trueIndex = 0;
            m_node.gameObject.SetActive(false);
            BoxCollider node = m_node.GetComponent<BoxCollider>();//防止填充UI尺寸
            for (int i = 0; i < curProps.Count; i++)
            {
                PropsDefine temp = curProps[i];
                BattlePropInfo setup = BattlePropInfo.Get(temp.key);
                // A property with no BattlePropInfo entry is skipped and takes no row, so
                // trueIndex can fall behind i.
                if (setup == null)
                    continue;
                Transform child = m_list.Find(trueIndex.ToString());
                if (child == null)
                {
                    GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    child = go.transform;
                    child.name = trueIndex.ToString();
                    child.parent = m_list;
                    child.localScale = Vector3.one;
                }
                child.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - node.size.y * trueIndex, 0);
                child.gameObject.SetActive(true);
                // The combat power key shows a localized label instead of the config description.
                child.Find("Label").GetComponent<UILabel>().text = temp.key == (int)NBattlePropType.BATTLE ? TextManager.GetText_S(TextDef.BackPack_ZhanDouLi) : setup.desc;
                child.Find("From").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)temp.value);
                // At max level the To column shows MAX instead of a next value.
                if (m_curEquip.m_equipLv < PetEquipmentLevel.maxLevel)
                {
                    child.Find("To").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)nextProps[i].value);
                }
                else
                {
                    child.Find("To").GetComponent<UILabel>().text = "MAX";
                }
                trueIndex++;
            }
            // Removes rows left over from an item that had more properties. At least child 0, the
            // template, is always kept, even when no property was shown. For example, with 5
            // children and 3 rows shown, children 4 and 3 are destroyed.
            for (int i = m_list.childCount - 1, count = Math.Max(trueIndex, 1); i >= count; i--)//可能毫无显示
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
            UIScrollView view = m_list.GetComponent<UIScrollView>();
            // Scrolls the list back to its start after its contents change.
            view.ResetPosition();
        }

        /// <summary>
        /// Shows each row's Mark when the bag holds enough of the next-level material. Rows at max
        /// level hide the mark without a cost check.
        /// </summary>
        private void CheckLevelUp()
        {
            for (int i = 0; i < m_listEquip.childCount; i++)
            {
                PetEquipInfo data = UICustomDataHolder.Get(m_listEquip.GetChild(i).gameObject).data as PetEquipInfo;
                if (data != null)
                {
                    Transform mark = m_listEquip.GetChild(i).Find("Mark");
                    if (mark != null)
                    {
                        if (data.m_equipLv >= PetEquipmentLevel.maxLevel)
                        {
                            mark.gameObject.SetActive(false);
                            continue;
                        }
                        int needValue = 0;
                        int haveValue = 0;
                        int tempID = 0;
                        CalNeedAndOwnStuff(data, out needValue, out haveValue, out tempID);
                        // For example, needing 10 with 12 in the bag shows the mark, while needing
                        // 10 with 9 hides it.
                        mark.gameObject.SetActive(haveValue >= needValue);
                    }
                }
            }
        }

        private void CheckStuffShow()
        {
            if (m_curEquip != null)
            {
                // Max-level items have no next cost, so the material section is hidden for them.
                m_stuff.gameObject.SetActive(m_curEquip.m_equipLv < PetEquipmentLevel.maxLevel);
            }
        }

        /// <summary>
        /// Reads the material from the first pair of item id and count in the cost entry for the
        /// next level. The outputs stay 0 when that entry or pair is missing or malformed, and the
        /// bag count is still looked up with the resulting id.
        /// </summary>
        private void CalNeedAndOwnStuff(PetEquipInfo equipInfo, out int needStuff, out int ownStuff, out int stuffID)
        {
            needStuff = 0;
            ownStuff = 0;
            stuffID = 0;
            if (equipInfo != null)
            {

                // Cost is keyed by the target level; for example, an item at level 4 uses the
                // level-5 entry.
                PetEquipmentLevel setupLevel = PetEquipmentLevel.Get(equipInfo.m_equipLv + 1);
                if (setupLevel != null && setupLevel.item != null && setupLevel.item.GetArrayCount() > 0)
                {
                    DataTable table = setupLevel.item.GetTable(0);
                    if (table != null && table.GetArrayCount() == 2)
                    {
                        stuffID = table.GetInteger(0);
                        needStuff = table.GetInteger(1);
                    }
                }
                ownStuff = Goods.BackpackInfoManager.Instance.GetItemCountInBag(stuffID);
            }
        }

        private void OnButtonStuff(GameObject go)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(m_stuffID, go, true);
        }

        /// <summary>
        /// With enough material this sends a Normal level-up for the selected item; otherwise it
        /// opens the item jump panel for the material, passing this panel's name.
        /// </summary>
        private void OnButtonUpdate(GameObject go)
        {
            if (m_stuffNumberAll >= m_stuffNumber)
            {
                if (m_curEquip != null)
                {
                    // Gated by OperateCD under the PetStrAck key; when the check fails, nothing is
                    // sent.
                    if (!OperateCD.OpCdHandle(OpCdKeys.OpCdKeys_PetStrAck, true, 0.5f))
                    {
                        return;
                    }
                    U2GS_PetStr msg = new U2GS_PetStr();
                    msg.m_equipID = m_curEquip.m_equipID;
                    msg.m_type = (byte)PetUpdateType.Normal;
                    Networker.Instance.SendMessage(msg);
                }
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, new UIPanelName[] { UIPanelName.MAndPPanel});
            }
        }

        /// <summary>
        /// Uses the same material check as OnButtonUpdate, but AKey mode first asks for
        /// confirmation, naming the item in its quality colour.
        /// </summary>
        private void OnButtonUpdateAKey(GameObject go)
        {
            if (m_stuffNumberAll >= m_stuffNumber)
            {
                if (m_curEquip != null)
                {
                    PetEquipment setup = PetEquipment.Get(m_curEquip.m_equipID);
                    if (setup != null)
                    {
                        ButtonInformation btn1 = new ButtonInformation();
                        btn1.buttonName = TextManager.Instance.GetTextCancel();
                        btn1.buttonFunc = null;
                        ButtonInformation btn2 = new ButtonInformation();
                        btn2.buttonName = TextManager.Instance.GetTextConfirm();
                        // The handler reads m_curEquip only when it is clicked, so it sends for
                        // whichever item is selected at that moment.
                        btn2.buttonDelegate += delegate(GameObject btn)
                        {
                            if (m_curEquip != null)
                            {
                                if (!OperateCD.OpCdHandle(OpCdKeys.OpCdKeys_PetStrAck, true, 0.5f))
                                {
                                    return;
                                }
                                U2GS_PetStr msg = new U2GS_PetStr();
                                msg.m_equipID = m_curEquip.m_equipID;
                                msg.m_type = (byte)PetUpdateType.AKey;
                                Networker.Instance.SendMessage(msg);
                            }
                        };
                        // btn2, the confirm button, is passed before the cancel button.
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, String.Format(TextManager.GetText_S(TextDef.MAndPEquipPanel_3), Goods.GoodsValue.GetRGBColor(setup.quality), setup.Name), btn2, btn1);
                    }
                }
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, new UIPanelName[] { UIPanelName.MAndPPanel});
            }
        }

        /// <summary>
        /// Reuses one container, rebinding it to the given row before playing EffectPath.
        /// </summary>
        private void PlayVFX(Transform trans)
        {
            if (trans != null)
            {
                if (m_vfxCont == null)
                {
                    m_vfxCont = new PelroTo.VFX.BindVFXContainer();
                }
                m_vfxCont.Bind(trans);
                m_vfxCont.Play(EffectPath, true, null, null, PelroTo.LayerUtils.UITop, 1f, 1f, null, true);
            }
        }

        /// <summary>
        /// index is a position in EquipList. It matches the row's child index because DisplayEquip
        /// creates and names rows in that order. The handler then refreshes every section that
        /// depends on the levelled item.
        /// </summary>
        private void NotifyPetStrAck(int index)
        {
            PetEquipInfo data = MAndPManager.Instance.EquipList[index];
            UpdateEquipOne(data, m_listEquip.GetChild(index));
            DisplayAttribute();
            DisplayStuffUI();
            CheckLevelUp();
            CheckStuffShow();
            PlayVFX(m_listEquip.GetChild(index));
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it recomputes the needed and owned counts,
        /// sets the icon and count label, and binds a tap on the material to show its tips.
        /// </summary>
        private void DisplayStuffUI()
        {
            if (m_curEquip != null)
            {
                m_stuffID = 0;
                m_stuffNumber = 0;
                m_stuffNumberAll = 0;
                CalNeedAndOwnStuff(m_curEquip, out m_stuffNumber, out m_stuffNumberAll, out m_stuffID);
                UISprite icon = m_stuffIcon;
                Item setup = Item.Get(m_stuffID);
                if (setup != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, setup.iconPath.ToString());
                }
                UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);
                // Assigned with = rather than +=, so there is only one handler even though this
                // runs on every refresh.
                UIEventListener.Get(transform.Find("Content/Attribute/Stuff").gameObject).onClick = OnButtonStuff;
            }
        }
    }
}
