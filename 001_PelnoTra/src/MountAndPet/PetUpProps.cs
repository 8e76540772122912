/*
 * Panel for strengthening a pet's stats. It lists each stat against its cap, marks pending changes
 * that are not yet saved with up or down arrows, and sends the one-level, ten-level and save
 * requests to the server. OnUpdatePet stores the pet record and redraws it. While the panel is
 * enabled, the up and save signals redraw it through Reflush with the record they pass. The cost
 * per level comes from the "pet_stronger" setup row and is checked against the player's gold plus
 * bound gold.
 */
using UnityEngine;
using Network.Messages;

namespace MountAndPet
{
    public class PetUpProps : UIScene
    {
        private Transform m_list;
        private Transform m_node;
        /// <summary>
        /// Y of the template row, where row 0 is placed; later rows step down by the collider
        /// height.
        /// </summary>
        private float m_firstNodeY;

        private UILabel m_stuffValue;
        private UISprite m_stuffIcon;

        /// <summary>
        /// Gold plus bound gold, summed as ulong so the two int values cannot overflow when added.
        /// </summary>
        private ulong m_stuffNumberAll;
        /// <summary>
        /// Cost of one level, taken from the second value of the setup entry; it is 0 when that
        /// entry is missing or malformed.
        /// </summary>
        private int m_stuffNumber;
        private int m_stuffID;

        private Transform m_buttonSave;
        private Transform m_buttonUpOne;
        private Transform m_buttonUpTen;

        /// <summary>
        /// Pet record last passed to OnUpdatePet. The button handlers read its ID, so OnUpdatePet
        /// must be called before a click.
        /// </summary>
        private MAPNode m_data;

        void Awake()
        {
            m_list = transform.Find("List");
            m_node = transform.Find("List/0");
            m_firstNodeY = m_node.localPosition.y;

            m_stuffValue = transform.Find("Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = transform.Find("Stuff/Icon").GetComponent<UISprite>();

            m_buttonSave = transform.Find("ButtonSave");
            m_buttonUpOne = transform.Find("ButtonUpOne");
            m_buttonUpTen = transform.Find("ButtonUpTen");

            m_buttonUpOne.Find("Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.UIButtontext_Fast);

            UIEventListener.Get(m_buttonUpOne.gameObject).onClick += OnButtonUpOne;
            UIEventListener.Get(m_buttonUpTen.gameObject).onClick += OnButtonUpTen;
            UIEventListener.Get(m_buttonSave.gameObject).onClick += OnButtonSave;
            UIEventListener.Get(transform.Find("Stuff").gameObject).onClick += OnButtonStuff;
        }

        protected override void OnPreDestroy()
        {
            // Keeps child 0, the template row, and removes the clones.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
        }

        public void OnUpdatePet(MAPNode info)
        {
            m_data = info;
            Reflush(info);
        }
        void OnEnable()
        {
            // Rereads the gold total each time the panel is shown, before any signal arrives.
            if (m_data != null)
            {
                UpdateStuffUI(m_data);
            }
            // These subscriptions are active only while the panel is enabled, so a hidden panel is
            // not redrawn by them.
            Game.Sig.MountAndPet.slot_NoticeUpProps += Reflush;
            Game.Sig.MountAndPet.slot_NoticeSaveUpProps += Reflush;
        }
        void OnDisable()
        {
            Game.Sig.MountAndPet.slot_NoticeUpProps -= Reflush;
            Game.Sig.MountAndPet.slot_NoticeSaveUpProps -= Reflush;
        }
        void Reflush(MAPNode data)
        {
            UpdateList(data);
            UpdateStuffUI(data);
            UpdateButton(data);
        }

        void OnButtonStuff(GameObject go)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(m_stuffID, go);
        }

        void OnButtonUpOne(GameObject go)
        {
            // Enough gold sends a one-level request. Otherwise the item-source panel for the cost
            // item opens.
            if (m_stuffNumberAll >= (ulong)m_stuffNumber)
            {
                // When the shared operation cooldown returns false the click is dropped, so fast
                // repeated clicks send one request.
                if (!OperateCD.OpCdHandle(0, true, 0.5f))
                {
                    return;
                }
                U2GS_PetAddAtta quer = new U2GS_PetAddAtta();
                quer.m_petID = m_data.ID;
                quer.m_num = 1;                                        //一次升一级
                Network.Networker.Instance.SendMessage(quer);
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, Common.UIPanelName.MAndPPanel);
            }
        }

        void OnButtonUpTen(GameObject go)
        {
            // The product is computed as long so it cannot overflow int. With a cost of 200, ten
            // levels need 2000.
            if (m_stuffNumberAll >= (ulong)(10L * m_stuffNumber))
            {
                if (!OperateCD.OpCdHandle(0, true, 0.5f))
                {
                    return;
                }
                U2GS_PetAddAtta quer = new U2GS_PetAddAtta();
                quer.m_petID = m_data.ID;
                quer.m_num = 10;                                        //一次升十级
                Network.Networker.Instance.SendMessage(quer);
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, Common.UIPanelName.MAndPPanel);
            }
        }

        /// <summary>
        /// Sends a save request for the pet's pending changes; UpdateButton leaves this button
        /// clickable only while some exist.
        /// </summary>
        void OnButtonSave(GameObject go)
        {
            if (!OperateCD.OpCdHandle(0, true, 0.5f))
            {
                return;
            }
            U2GS_PetAttaSave quer = new U2GS_PetAttaSave();
            quer.m_petID = m_data.ID;
            Network.Networker.Instance.SendMessage(quer);
        }

        void UpdateList(MAPNode data)
        {
            int number = 0;
            m_node.gameObject.SetActive(false);
            BoxCollider o_size = m_node.GetComponent<BoxCollider>();
            for (int i = 0; i < data.UpPropsList.Count; i++)
            {
                var p = data.UpPropsList[i];
                AddProp t = null;
                // Finds the first pending change whose prop key matches this stat; t stays null
                // when there is none.
                for (int j = 0; data.UpTempList != null && j < data.UpTempList.Count; j++)
                {
                    if (data.UpTempList[j].m_prop == p.Key)
                    {
                        t = data.UpTempList[j];
                        break;
                    }
                }
                Database.BattlePropInfo props = Database.BattlePropInfo.Get((int)p.Key);
                // Stats with no BattlePropInfo row are skipped without using up a row index, so
                // the rows stay contiguous.
                if (props == null)
                    continue;

                // Find("0") returns the template itself, so it becomes row 0 and only later rows
                // are cloned.
                Transform node = m_list.Find(number.ToString());
                if (node == null)
                {
                    var go = Instantiate(m_node.gameObject) as GameObject;
                    node = go.transform;
                    node.name = number.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }
                node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - o_size.size.y * number, 0f);
                node.gameObject.SetActive(true);

                UILabel attribute = node.Find("Label").GetComponent<UILabel>();
                if (p.Key == (int)RoleAttribute.RA_LEVEL_RATION) //幸运值特殊处理
                {
                    attribute.text = Locale.TextManager.GetText_S(Locale.TextDef.Lucky);
                }
                else
                {
                    attribute.text = props.desc;
                }
                UILabel value = node.Find("Value").GetComponent<UILabel>();
                UIWidget up = node.Find("Up").GetComponent<UISprite>();
                UIWidget down = node.Find("Down").GetComponent<UISprite>();
                // A pending change of zero is treated as no change, which hides the value and both
                // arrows. Its absolute value is shown, green for a gain and red for a loss.
                bool add = t != null && t.m_value != 0f;
                value.gameObject.SetActive(add);
                up.gameObject.SetActive(add && t.m_value > 0);
                down.gameObject.SetActive(add && t.m_value < 0);

                if (add)
                {
                    value.text = UIData.GetAttributrInfo(props.display, Mathf.Abs(t.m_value), false);
                    value.color = t.m_value <= 0 ? Color.red : Color.green;
                }

                UISlider slider = node.Find("Slider").GetComponent<UISlider>();
                UILabel slider_value = node.Find("Slider/Value").GetComponent<UILabel>();


                // The cap is MaxValue scaled by the pet's StrongRate. MaxValue 100 with rate 1.5
                // gives 150, so a value of 60 sets the slider to 0.4 and shows "60/150" in the
                // stat's format. With a cap of 0 the slider keeps its previous value.
                float v = (float)(p.MaxValue * data.StrongRate);
                if (v != 0)
                    slider.value = p.Value / v;
                slider_value.text = string.Format("{0}/{1}",
                    UIData.GetAttributrInfo(props.display, p.Value, false),
                    UIData.GetAttributrInfo(props.display, v, false));



                number++;
            }

            // Removes rows left over from a longer earlier list, always keeping child 0, the
            // template.
            for (int i = m_list.childCount - 1, count = Mathf.Max(number, 1); i >= count; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            UIScrollView scrollView = m_list.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
        }

        void UpdateStuffUI(MAPNode info)
        {

            m_stuffID = 0;
            m_stuffNumber = 0;

            // Gold and bound gold together form the balance that the up buttons compare against
            // the cost.
            m_stuffNumberAll = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) + (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold);

            Database.GlobalSetup infoModel = Database.GlobalSetup.Get("pet_stronger");
            if (infoModel != null && infoModel.setpara != null)
            {
                var item = infoModel.setpara.GetTable(0);
                // The first setpara entry must hold exactly two values, the item id and the cost
                // per level. Otherwise both stay 0.
                if (item != null && item.GetArrayCount() == 2)
                {
                    m_stuffID = item.GetInteger(0);
                    m_stuffNumber = item.GetInteger(1);
                }
            }

            UIResourPath.SetMoneyIcon(WealthType.BindGold, m_stuffIcon);
            UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);
            // For a pet that is not lit, the cost label is replaced with "-/-".
            if (!info.IsLight) m_stuffValue.text = "-/-";
        }

        void UpdateButton(MAPNode info)
        {
            bool value;
            // Save is grayed out and its collider disabled unless there are pending changes.
            // Turning off the collider is what blocks the clicks.
            value = info.UpTempList != null && info.UpTempList.Count > 0;
            m_buttonSave.GetComponent<UISprite>().color = value ? Color.white : Color.gray;
            m_buttonSave.GetComponent<BoxCollider>().enabled = value;

            // The up buttons work only for a lit pet that is not special.
            value = info.IsLight && !info.IsSpecial;
            m_buttonUpOne.GetComponent<UISprite>().color = value ? Color.white : Color.gray;
            m_buttonUpOne.GetComponent<BoxCollider>().enabled = value;
            m_buttonUpTen.GetComponent<UISprite>().color = value ? Color.white : Color.gray;
            m_buttonUpTen.GetComponent<BoxCollider>().enabled = value;
        }
    }
}
