/*
 * Runs the fashion panel, which shows a 3D preview of the local character, three slot buttons for
 * the weapon, off-hand and clothes fashions, and a list of the fashions in the chosen category,
 * with buttons to buy, put on or take off, reset, hide, and view collection bonuses. Role
 * properties from LPersistentData.props feed the slot icons and the preview, and
 * FashionManager.FashionList feeds the list rows. User actions send U2GS_OperateFashion or
 * U2GS_IsDisplayFashion messages, and later changes arrive through the Sig.fashion slots, which
 * refresh the slots, list and buttons. m_curSelected holds either a list row or a slot button, and
 * UpdateButton turns it into m_userState, which OnUse then reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Common.CommonHelper;
using Database;
using Game;
using Goods;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UICommon;
using UnityEngine;


namespace Fashion
{
    /// <summary>
    /// 时装系统主面板
    /// </summary>
    public class FashionPanel : UIScene
    {
        private ButtonInformation m_unloadOp = new ButtonInformation();

        #region 3D
        /// <summary>
        /// Preview model of the local character; it is created in Awake, ticked in Update and
        /// destroyed in OnPreDestroy, and every method that touches it checks it for null.
        /// </summary>
        private RoleSkinUI m_roleSkinUi;
        /// <summary>
        /// Parent transform that the preview model's root is attached to.
        /// </summary>
        private Transform m_roleMode;
        #endregion

        #region 时装
        private Transform m_majorButton;
        private Transform m_minorButton;
        private Transform m_clothesBotton;

        /// <summary>
        /// Category whose rows UpdateList shows; it is set from the name of the active toggle ("6",
        /// "7" or "8") in OnChoiceType.
        /// </summary>
        private FashionType m_curType;

        /// <summary>
        /// Use-button state computed by UpdateButton: 0 disables the button, 1 shows the put-on
        /// label, and 2 or more shows the take-off label. OnUse sends only when it is above 0.
        /// </summary>
        private int m_userState;

        #endregion

        #region 列表
        /// <summary>
        /// 当前选择的物品
        /// </summary>
        private GameObject m_curSelected;

        /// <summary>
        /// Scroll view whose children are the rows, named by their index "0", "1" and so on.
        /// </summary>
        private Transform m_list;
        /// <summary>
        /// Template row, child "0" of the list; UpdateList reuses it as row 0 and clones it for the
        /// other rows.
        /// </summary>
        private Transform m_node;
        /// <summary>
        /// Y position of row 0; each later row sits one collider height lower.
        /// </summary>
        private float m_firstNodeY;
        #endregion

        #region 按钮
        private Transform m_buyButton;
        private Transform m_useButton;
        private Transform m_resetBotton;
        private Transform m_hideButton;
        #endregion

        /// <summary>
        /// 打开面板
        /// </summary>
        /// <returns></returns>
        public static FashionPanel Open()
        {
            // If the panel already exists it is reactivated instead of opening a second instance.
            FashionPanel mainPanel = UIManager.Instance.FindUISceneByType<FashionPanel>();
            if (mainPanel == null)
            {
                mainPanel =UIManager.Instance.OpenScene<FashionPanel>("UI/Panel/Fashion/FashionPanel");
            }
            else
            {
                mainPanel.gameObject.SetActive(true);
            }
            return mainPanel;
        }

        void Awake()
        {
            // Switches on the 3D camera so the character preview is rendered behind the UI.
            UIManager.Instance.OpenCamera(Common.CameraType.ThreeD);
			// 关闭按钮
			UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
			UIEventListener.Get(transform.Find("Anchor/Offset/ButtonReturn").gameObject).onClick += OnClose;
            RolePropertyComponent role = LPersistentData.props;
            m_majorButton = transform.Find("Anchor/Offset/Preview/BagTag/6");
            m_minorButton = transform.Find("Anchor/Offset/Preview/BagTag/7");
            m_clothesBotton = transform.Find("Anchor/Offset/Preview/BagTag/8");

            // All three slot highlights start off; OnSelected turns one on when a slot is clicked.
            m_majorButton.Find("Selected").gameObject.SetActive(false);
            m_minorButton.Find("Selected").gameObject.SetActive(false);
            m_clothesBotton.Find("Selected").gameObject.SetActive(false);

            // These calls run before m_roleSkinUi exists, so they only fill in the slot icons and
            // click handlers, and the preview gets its fashions further down. With no props every
            // slot is treated as empty (0).
            UpdateFashion(RolebaseAttribute._FashionBegin, role == null ? 0 : role.GetBaseProp<int>(RolebaseAttribute._FashionBegin));
            UpdateFashion(RolebaseAttribute.FashionMinorHand, role == null ? 0 : role.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand));
            UpdateFashion(RolebaseAttribute.FashionClothes, role == null ? 0 : role.GetBaseProp<int>(RolebaseAttribute.FashionClothes));
            // Item ids found at dress-container indices 0, 1 and 2 are passed to the RoleSkinUI
            // constructor; an empty index stays 0.
            int[] equips = new int[3];
            Dictionary<byte, GoodsInfoBase> dress = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).m_goodsOfIndex;

            if (dress != null)
            {
                for (byte i = 0; i <= 2; ++i)
                {
                    GoodsInfoBase goods = BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, i);

                    if (goods != null)
                        equips[i] = (int)goods.m_id;
                }
            }

            UIEventListener.Get(transform.Find("Anchor/Offset/Preview/Preview/Drag").gameObject).onDrag = OnDragWhirl;

			m_roleMode = transform.Find("Anchor/Offset/Preview/Preview/Role");
			// Builds the preview from the career and the three dressed items; fashions, wings and
			// enhance level are applied to it afterwards.
			m_roleSkinUi = new RoleSkinUI((Career)role.GetBaseProp<int>(RolebaseAttribute.Career), equips[0], equips[1], equips[2]);
			if (m_roleSkinUi != null && m_roleSkinUi.root != null)
			{
				m_roleSkinUi.SetWingModelId(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.EquipWingModelID));

				bool show = false;

				if (LPersistentData.props != null)
				{
					int fashionFlag = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag);

					// Only bit 0 of FashionFlag is used. When it is set, fashions are hidden and
					// each slot is shown with fashion id 0.
					fashionFlag &= 1;

					show = fashionFlag == 1;
				}

				// Example: with FashionFlag 3, bit 0 is 1, so body, weapon and off-hand all get id
				// 0 whatever fashions are worn.
				m_roleSkinUi.SetFashionId(RoleSkin.EquipType.Body, show ? 0 : role.GetBaseProp<int>(RolebaseAttribute.FashionClothes));
				m_roleSkinUi.SetFashionId(RoleSkin.EquipType.Weapon, show ? 0 : role.GetBaseProp<int>(RolebaseAttribute._FashionBegin));
				m_roleSkinUi.SetFashionId(RoleSkin.EquipType.Offhand, show ? 0 : role.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand));

				m_roleSkinUi.Play("idle", UnityEngine.WrapMode.Loop, true, 0.1f, 1f, 0.0f);

				// The model is parented under m_roleMode and then has its local transform reset by
				// UnityUtils.Reset; Start later moves it to the projected RolePos point.
				m_roleSkinUi.root.parent = m_roleMode;

				UnityUtils.Reset(m_roleSkinUi.root);
			}
			m_roleSkinUi.SetEnhanceLevel(LPersistentData.props.minEnhanceLevel);

            m_list = transform.Find("Anchor/Offset/Package/List");
            m_node = transform.Find("Anchor/Offset/Package/List/0");

            // Saved before any row is added, so row positions in UpdateList do not depend on where
            // the template has moved since.
            m_firstNodeY = m_node.localPosition.y;

            m_buyButton = transform.Find("Anchor/Offset/Package/ButtonTwo/Buy");
            m_resetBotton = transform.Find("Anchor/Offset/Package/ButtonTwo/Reset");
            m_useButton = transform.Find("Anchor/Offset/Package/ButtonTwo/Use");
            m_hideButton = transform.Find("Anchor/Offset/ButtonHide");

            UIEventListener.Get(m_buyButton.gameObject).onClick = OnBuy;
            UIEventListener.Get(m_resetBotton.gameObject).onClick = OnReset;
            UIEventListener.Get(m_useButton.gameObject).onClick = OnUse;
            UIEventListener.Get(m_hideButton.gameObject).onClick = OnHide;
            UIEventListener.Get(transform.FindChild("Anchor/Offset/ShowProperty").gameObject).onClick = OnShowProperty;

            // The three category toggles share one handler, which reads UIToggle.current to tell
            // which toggle changed.
            transform.Find("Anchor/Offset/Package/Option/6").GetComponent<UIToggle>().onChange.Add(new EventDelegate(new EventDelegate.Callback(OnChoiceType)));
            transform.Find("Anchor/Offset/Package/Option/7").GetComponent<UIToggle>().onChange.Add(new EventDelegate(new EventDelegate.Callback(OnChoiceType)));
            transform.Find("Anchor/Offset/Package/Option/8").GetComponent<UIToggle>().onChange.Add(new EventDelegate(new EventDelegate.Callback(OnChoiceType)));
            

            // These subscriptions are removed in OnPreDestroy; without that, signals would reach a
            // destroyed panel.
            Sig.fashion.slot_UpdateFashion += OnUpdateFashionList;
            Sig.fashion.slot_ChangeFashion += OnChangeFashion;
            // Runs with nothing selected, so the use and buy buttons start disabled and grey.
            UpdateButton();
            UpdateHideButton();
        }	

		void Start() 
		{
			// Calls the UIScene Start explicitly, because this method hides it instead of
			// overriding it.
			base.Start();

			if (m_roleSkinUi != null && m_roleSkinUi.root != null)
			{
				GameObject rolePos = UIHelps.GetGameObject(this.transform, "Anchor/Offset/Preview/Preview/RolePos");
				if ( rolePos != null )
				{
					Vector3 pos = rolePos.transform.position;
					// Projects the RolePos marker from the UI camera into the 3D camera's space so
					// the model appears over the preview area; the model stays where it is if the
					// projection returns false.
					if ( UIHelps.GetGameObjectPositionFromUICameraToTagCamera(rolePos, UIManager.Instance.CameraUITop, UIManager.Instance.Camera3D, ref pos, 12) )
					{
						m_roleSkinUi.root.position = pos;
					}
				}
			}

            
            // The texture loads asynchronously, so the panel may already be gone when the callback
            // runs.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak",
                (retObject) =>
            {

                Texture2D tex = retObject as Texture2D;
                if (tex != null )
                {
                    // If the panel still exists, the texture is recorded in the inherited
                    // m_dynaUsedTextures list and assigned to the background widget.
                    if (m_dynaUsedTextures != null && this != null && transform != null )
                    {
                        m_dynaUsedTextures.Add(tex);
                        Transform trans = transform.FindChild("Anchor/Offset/Static/Texture1");
                        if( trans != null )
                        {
                            UITexture clienyTex = trans.GetComponent<UITexture>();
                            if( clienyTex != null )
                            {
                                clienyTex.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        // When the panel no longer exists, the loaded texture is unloaded at once
                        // instead of being kept.
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
        }

        protected override void OnPreDestroy()
        {
            Sig.fashion.slot_ChangeFashion -= OnChangeFashion;
            Sig.fashion.slot_UpdateFashion -= OnUpdateFashionList;
            // Stops at index 1, so the template row that belongs to the prefab is kept and only
            // the cloned rows are destroyed.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Destroy();
            }
        }


        /// <summary>
        /// The preview model does not update itself; it needs this per-frame tick for its state and
        /// animation.
        /// </summary>
        void Update()
        {
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Update();
                m_roleSkinUi.UpdateAnimation();
            }
        }
        private void OnClose(GameObject go)
        {
            //沒有穿时装时 有时装给提示


            RolePropertyComponent role = null;

            if((role = LPersistentData.props) != null )
            {
                // The prompt is considered only when all three slots are empty (0).
                if (role.GetBaseProp<int>(RolebaseAttribute._FashionBegin) == 0 && role.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand) == 0 && role.GetBaseProp<int>(RolebaseAttribute.FashionClothes) == 0 )
                {
                    // At most one prompt is shown: the first fashion with time left (Time above 0)
                    // triggers it and the loop stops.
                    List<FashionData> items = FashionManager.Instance.FashionList;
                    for (int i = 0; i < items.Count; ++i)
                    {
                        if (items[i].Time > 0)
                        {
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_FashionPanel_Message1));

                            break;
                        }

                    }
                }
            }
            UIManager.Instance.CloseScene(this);
            // After closing, the character panel's equipment view, if it exists, is told to leave
            // fashion mode.
            CharacterPanel characterPanel = UIManager.Instance.FindUISceneByType<CharacterPanel>();
            if (characterPanel != null && characterPanel.roleEquipPanel != null)
            {
                characterPanel.roleEquipPanel.QuitFashion();
            }
        }

        /// <summary>
        /// 改变时装
        /// </summary>
        /// <param name="character"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void OnChangeFashion(Character character, RolebaseAttribute type, int value)
        {
            // Signals for other characters are ignored; only the local player's changes refresh
            // this panel.
            if (character != null && character.IsLocal())
            {
                switch (type)
                {
                    case RolebaseAttribute._FashionBegin:
                    case RolebaseAttribute.FashionMinorHand:
                    case RolebaseAttribute.FashionClothes:
                        UpdateFashion(type, value);
                        UpdateButton();
                        break;
                    // A change to the hide flag changes what every slot displays, so all three
                    // slots and the hide button are refreshed together.
                    case RolebaseAttribute.FashionFlag:
                        RolePropertyComponent role = LPersistentData.props;
                        UpdateFashion(RolebaseAttribute._FashionBegin, role == null ? 0 : role.GetBaseProp<int>(RolebaseAttribute._FashionBegin));
                        UpdateFashion(RolebaseAttribute.FashionMinorHand, role == null ? 0 : role.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand));
                        UpdateFashion(RolebaseAttribute.FashionClothes, role == null ? 0 : role.GetBaseProp<int>(RolebaseAttribute.FashionClothes));
                        UpdateHideButton();
                        break;
                }
            }
        }

        /// <summary>
        /// 更新时装外观
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void UpdateFashion(RolebaseAttribute type, int value)
        {

            // The raw value still drives the slot icon and the stored data below; only the preview
            // uses the masked id.
            int fashionID = value;

            if(LPersistentData.props != null )
            {
                int fashionFlag = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag);
                fashionFlag &= 1;

                fashionID = (fashionFlag == 1) ? 0 : value;
            }
            Transform slotButton = null;
            switch (type)
            {
                case RolebaseAttribute._FashionBegin:
                    slotButton = m_majorButton;
                    if (m_roleSkinUi != null)
                    {
                        m_roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Weapon, fashionID);
                        // The enhance level is applied again after each fashion change, once for
                        // every slot that is updated.
                        m_roleSkinUi.SetEnhanceLevel(LPersistentData.props.minEnhanceLevel);
                    }
                    break;
                case RolebaseAttribute.FashionMinorHand:
                    slotButton = m_minorButton;
                    if (m_roleSkinUi != null)
                    {
                        m_roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Offhand, fashionID);
                        m_roleSkinUi.SetEnhanceLevel(LPersistentData.props.minEnhanceLevel);
                    }
                    break;
                case RolebaseAttribute.FashionClothes:
                    slotButton = m_clothesBotton;
                    if (m_roleSkinUi != null)
                    {
                        m_roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Body, fashionID);
                        m_roleSkinUi.SetEnhanceLevel(LPersistentData.props.minEnhanceLevel);
                    }
                    break;
            }

            // Back is shown and Icon cleared first, so a slot with value 0 or an id with no
            // FashionData appears empty.
            Transform back = slotButton.Find("Back");
            back.gameObject.SetActive(true);
            UISprite icon = slotButton.Find("Icon").GetComponent<UISprite>();
            icon.spriteName = string.Empty;
            FashionData fashionData = FashionManager.Instance.GetFashionByID(value);
            if (fashionData != null)
            {
                back.gameObject.SetActive(false);
                // Icons differ by career: IconAry is indexed by the role's Career value.
                UIResourPath.SetAllIcon(ResourceType.Item, icon, fashionData.IconAry[LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career)].ToString());
            }
            // The stored data (null for an empty slot) is what OnSelected, OnUse and UpdateButton
            // read from a slot button.
            UICustomDataHolder.Get(slotButton.gameObject).data = fashionData;
            UIEventListener.Get(slotButton.gameObject).onClick = OnSelected;
        }

        /// <summary>
        /// 拖拽旋转
        /// </summary>
        /// <param name="go"></param>
        /// <param name="m"></param>
        private void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                // Rotates the model about its Y axis by the negative horizontal drag; a drag of 10
                // units in x turns it by -10 degrees.
                m_roleSkinUi.root.transform.Rotate(0, -m.x, 0);
            }

        }

        private void OnHide(GameObject go)
        {
            sbyte flag = 0;
            if (LPersistentData.props != null)
            {
                int showFlag = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag);
                showFlag &= 1;
                // Sends the opposite of bit 0: if it is 1 the message carries 0, otherwise 1. With
                // no props the message carries 0. The panel is updated only when the FashionFlag
                // change comes back through OnChangeFashion.
                flag = (sbyte)((showFlag == 1) ? 0 : 1);
            }

            U2GS_IsDisplayFashion msg = new U2GS_IsDisplayFashion();
            msg.m_flag = flag;
            Network.Networker.Instance.SendMessage(msg);
        }

        private void OnUse(GameObject go)
        {
            // m_userState is the value UpdateButton computed for the current selection; 0 means
            // there is nothing to put on or take off.
            if (m_curSelected != null && m_userState > 0)
            {
                FashionData data = UICustomDataHolder.Get(m_curSelected).data as FashionData;
                if (data != null)
                {
                    U2GS_OperateFashion msg = new U2GS_OperateFashion();
                    msg.m_fashionID = (uint)data.ID;
                    //选中的是背包列表里的
                    if (m_curSelected.transform.parent == m_list)
                    {
                        // For a list row, state 1 (owned but not worn) sends true to put it on,
                        // and state 2 (worn) sends false to take it off.
                        msg.m_flag = m_userState == 1;
                    }
                    else
                    {
                        // A slot button always stands for a worn fashion, so the request is always
                        // to take it off.
                        msg.m_flag = false;
                    }

                    Network.Networker.Instance.SendMessage(msg);
                }
            }
        }

        private void OnReset(GameObject go)
        {
            // Sends one take-off request for each slot that currently holds a non-zero fashion id.
            uint id = (uint)LPersistentData.props.GetBaseProp<int>(RolebaseAttribute._FashionBegin);
            if (id > 0)
            {
                U2GS_OperateFashion msg = new U2GS_OperateFashion();
                msg.m_fashionID = id;
                msg.m_flag = false;

                Network.Networker.Instance.SendMessage(msg);
            }

            id = (uint)LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand);
            if (id > 0)
            {
                U2GS_OperateFashion msg = new U2GS_OperateFashion();
                msg.m_fashionID = id;
                msg.m_flag = false;

                Network.Networker.Instance.SendMessage(msg);
            }

            id = (uint)LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionClothes);
            if (id > 0)
            {
                U2GS_OperateFashion msg = new U2GS_OperateFashion();
                msg.m_fashionID = id;
                msg.m_flag = false;

                Network.Networker.Instance.SendMessage(msg);
            }

            // The preview is cleared at once, whether or not any request was sent.
            m_roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Weapon, 0);
            m_roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Offhand, 0);
            m_roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Body, 0);

            // A selected list row is cleared, which also removes its highlight and refreshes the
            // buttons; a selected slot button stays selected.
            if(m_curSelected != null && m_curSelected.transform.parent == m_list)
            {
                OnSelected(null);
            }
        }

        /// <summary>
        /// 购买时装
        /// </summary>
        /// <param name="go"></param>
        private void OnBuy(GameObject go)
        {
            if (m_curSelected != null)
            {
                FashionData data = UICustomDataHolder.Get(m_curSelected).data as FashionData;
                if (data != null)
                {
                    BuyFashionPanel.Open(data);
                }
            }
        }

        /// <summary>
        /// 属性加成
        /// </summary>
        /// <param name="go"></param>
        private void OnShowProperty(GameObject go)
        {
            // With no owned fashions a prompt is shown instead of the bonus window.
            int ownedCount = FashionManager.Instance.GetHaveFashionNum;
            if (ownedCount > 0)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(string.Format(TextManager.GetText_S(TextDef.common_FashionPanel_Message2), ownedCount));
                TProperty[] properties = FashionManager.GetColPropertyByCareer(ItemCheck.GetCareer);
                if (properties != null)
                {
                    for (int i = 0; i < properties.Length; ++i)
                    {
                        BattlePropInfo info = BattlePropInfo.Get(properties[i].id);
                        if (info != null)
                        {
                            sb.Append(info.desc + "   +");
                            // Each collection bonus is multiplied by the owned count; for example,
                            // a value of 5 with 3 fashions owned is shown as 15.
                            sb.AppendLine(UIData.GetAttributrInfo(info.display, properties[i].value * ownedCount, properties[i].calcType));
                        }

                    }
                }

                ViewPropertiesPanel.Open(TextManager.GetText_S(TextDef.common_FashionPanel_CollectionStutas), sb.ToString());
            }
            else
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_FashionPanel_Message3));
            }
        }


        /// <summary>
        /// 切换分类
        /// </summary>
        private void OnChoiceType()
        {
            // onChange fires for the toggle turning off as well as the one turning on; only the
            // one turning on does any work.
            if (UIToggle.current.value)
            {
                bool newBaseInward = false;
                // The rows are about to be refilled with another category, so a selected row would
                // no longer match what it shows.
                if (m_curSelected != null && m_curSelected.transform.parent == m_list)
                {
                    newBaseInward = true;
                }
                // The toggle's object name is its category number, so it must parse as an int.
                m_curType = (FashionType)int.Parse(UIToggle.current.name);
                FashionManager.Instance.SortFashionList();
                UpdateList();
                if (newBaseInward)
                {
                    // Cleared before the call so the old row's highlight is not touched;
                    // UpdateList has already switched off the highlight on every row it reused.
                    m_curSelected = null;
                    OnSelected(null);
                }

            }

        }

        private void OnUpdateFashionList(FashionData data)
        {
            UpdateList();

            // m_curSelected is cleared before OnSelected so the old object counts as a new
            // selection: the cooldown check and the tips are skipped, and it is highlighted again.
            GameObject go = m_curSelected;
            m_curSelected = null;
            OnSelected(go);

            UpdateButton();
        }
        

        /// <summary>
        /// 更新列表
        /// </summary>
        private void UpdateList()
        {
            List<FashionData> items = FashionManager.Instance.FashionList;

            // The template's collider height is used as the row spacing.
            BoxCollider collider = m_node.GetComponent<BoxCollider>();

            // The template is hidden first. If a row of this category uses it, it is switched back
            // on below; when rowCount stays 0 it remains hidden.
            m_node.gameObject.SetActive(false);
        
            int rowCount = 0;
            // Career is used as an index into Isvalid, IconAry and Name, so every fashion's arrays
            // need an entry for it.
            int career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

            for (int i = 0; i < items.Count; ++i)
            {
                FashionData data = items[i];

                if (data.FashionType != m_curType)
                    continue;

                // Fashions not valid for this career are skipped and do not take a row index.
                if (!data.Isvalid[career])
                    continue;

                // Rows are matched by name, so row 0 is the template itself and later rows reuse
                // clones left from earlier calls.
                Transform trans = m_list.Find(rowCount.ToString());
                if (trans == null)
                {
                    // A clone of the template does not exist yet for this index, so one is made,
                    // renamed to the index and attached to the list.
                    GameObject goTmp = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    trans = goTmp.transform;
                    trans.name = rowCount.ToString();
                    trans.parent = m_list;
                    trans.localScale = Vector3.one;
                }

                // Example: if m_firstNodeY is 100 and the collider is 90 high, row 2 sits at y =
                // 100 - 90 * 2 = -80.
                trans.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - collider.size.y * rowCount, 0);

                trans.gameObject.SetActive(true);
                UICustomDataHolder.Get(trans.gameObject).data = data;
                UIEventListener.Get(trans.gameObject).onClick = OnSelected;

                UISprite icon = trans.Find("GoodsNode/Icon").GetComponent<UISprite>();
                UISprite bak = trans.Find("GoodsNode/Quality").GetComponent<UISprite>();
                UILabel name = trans.Find("Name").GetComponent<UILabel>();
                UILabel des = trans.Find("Des").GetComponent<UILabel>();
                Transform selected = trans.Find("Selected");
                selected.gameObject.SetActive(false);

                UIResourPath.SetAllIcon(ResourceType.Item, icon, data.IconAry[career].ToString());
                bak.spriteName = "Gridbak_" + data.Quality;
                // A fashion with time left shows its time text plainly; otherwise (Time 0 or
                // below) the time text is wrapped in the NGUI red colour tag [ff0000]...[-].
                if (data.Time > 0)
                {
                    name.text = string.Format("{0}<{1}>", data.Name[career], data.TimeDes);
                }
                else
                {
                    name.text = string.Format("{0}[ff0000]<{1}>[-]", data.Name[career], data.TimeDes);
                }

                StringBuilder sb = new StringBuilder();

                // The property line shows the per-fashion bonuses for the current career, without
                // the owned-count multiplier that OnShowProperty applies.
                TProperty[] properties = FashionManager.GetPropertyByCareer(Database.Fashion.Get(data.ID), ItemCheck.GetCareer);
                if (properties != null)
                {
                    for (int p = 0; p < properties.Length; ++p)
                    {
                        BattlePropInfo info = BattlePropInfo.Get(properties[p].id);
                        if (info != null)
                        {
                            sb.Append(info.desc + " +");
                            sb.Append(UIData.GetAttributrInfo(info.display, properties[p].value, properties[p].calcType));
                        }

                    }
                }

                des.text = data.OriginDes;
                trans.Find("Porperty").GetComponent<UILabel>().text = string.Format("【{0}】", sb.ToString());

                rowCount++;
            }
            // Row 0 is the template, so it is shown only if the category produced at least one
            // row.
            m_node.gameObject.SetActive(rowCount > 0 ? true : false);
            // Rows at indices of rowCount and above are left over from a longer list. The bound is at
            // least 1 so the template row is always kept.
            for (int i = m_list.childCount - 1, amount = Math.Max(rowCount, 1); i >= amount; --i)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            UIScrollView view = m_list.GetComponent<UIScrollView>();
            view.ResetPosition();
            
        }

        /// <summary>
        /// 是否已穿时装
        /// </summary>
        /// <param name="fashionID"></param>
        /// <returns></returns>
        private bool IsDress(int fashionID)
        {
            // Id 0 stands for an empty slot, so it never counts as worn.
            if (fashionID == 0)
            {
                return false;
            }
            RolePropertyComponent role = null;
            if ((role = LPersistentData.props) != null)
            {
                if (role.GetBaseProp<int>(RolebaseAttribute._FashionBegin) == fashionID)
                {
                    return true;
                }

                if (role.GetBaseProp<int>(RolebaseAttribute.FashionMinorHand) == fashionID)
                {
                    return true;
                }

                if (role.GetBaseProp<int>(RolebaseAttribute.FashionClothes) == fashionID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="go"></param>
        private void OnSelected(GameObject go)
        {
            // Clicking the current selection again goes on only when OpCdHandle(0, false, 2f)
            // returns true; otherwise the click is ignored. The same applies when go and
            // m_curSelected are both null.
            if (go == m_curSelected && !OperateCD.OpCdHandle(0, false, 2f))
            {
                return;
            }
            // 如果点击的选择则显示tips
            if (m_curSelected != null && go == m_curSelected)
            {
                // Reached only on a repeat click that passed the cooldown; a first click just
                // selects without tips.
                FashionData data = UICustomDataHolder.Get(go).data as FashionData;
                if (data != null)
                {
                    RolePropertyComponent role = LPersistentData.props;
                    Singleton<UICommon.BaseTips>.Instance.FashionTipsShow(go, role.GetBaseProp<int>(RolebaseAttribute.Career), data,true);
                }
            }
            
            // Turns off the old highlight before the new object is stored, so at most one object
            // is highlighted.
            if(m_curSelected != null)
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);

            m_curSelected = go;

            if (m_curSelected != null)
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);

            // Only list rows change the preview; selecting a slot button leaves the model as it
            // is.
            if (m_curSelected != null && m_curSelected.transform.parent == m_list)
            {
                FashionData data = UICustomDataHolder.Get(go).data as FashionData;
                if(data != null && m_roleSkinUi != null )
                {
                    bool show = false;

                    if (LPersistentData.props != null)
                    {
                        int showFlag = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag);
                        showFlag &= 1;
                        show = (showFlag == 1);
                    }

                    // The category is mapped to a preview equipment slot. When bit 0 of
                    // FashionFlag is set the preview gets 0, so hidden fashions stay hidden.
                    m_roleSkinUi.SetFashionId( FashionManager.GetFashionType( (int)data.FashionType ),( show? 0 : data.ID));
                }
            }
            UpdateButton();
        }

        private void UpdateButton()
        {
            // Both states start at 0, so with no selection or no data both buttons end up
            // disabled.
            m_userState = 0;
            int buy = 0;
            if (m_curSelected != null)
            {
                FashionData data = UICustomDataHolder.Get(m_curSelected).data as FashionData;
                if (data != null)
                {
                    if (m_curSelected.transform.parent == m_list)
                    {
                        // A list row is 2 if its fashion is worn in any slot, otherwise 1.
                        m_userState = IsDress(data.ID) ? 2 : 1;

                        // A row with Time 0 or less cannot be put on or taken off, so its use
                        // button is disabled.
                        if (data.Time <= 0)
                        {
                            m_userState = 0;
                        }

                        // Time -1 gives the buy state 2 and any other time gives 1; the two states
                        // only pick different button labels.
                        buy = data.Time == -1 ? 2 : 1;

                        // Once the remaining time reaches foreverDay days (in seconds), buying is
                        // disabled. Example: if SecendsOneDay is 86400 and foreverDay is 100, any
                        // Time of 8640000 or more gives 0.
                        if (data.Time >= FashionManager.SecendsOneDay * FashionManager.Instance.foreverDay)
                        {
                            buy = 0;
                        }
                    }
                    else
                    {
                        // A slot button can only take its fashion off, so its state is 2 and its
                        // buy state stays 0.
                        m_userState = 2;
                    }
                }
            }

            // The collider is switched along with the colour, so a grey button also ignores
            // clicks.
            m_useButton.GetComponent<UISprite>().color = m_userState <= 0 ? Color.gray : Color.white;
            m_useButton.GetComponent<BoxCollider>().enabled = m_userState > 0;
            m_useButton.Find("Name").GetComponent<UILabel>().text = m_userState >= 2 ? TextManager.GetText_S(TextDef.fashion_unLoad) : TextManager.GetText_S(TextDef.fashion_load);

            m_buyButton.GetComponent<UISprite>().color = buy == 0 ? Color.gray : Color.white;
            m_buyButton.GetComponent<BoxCollider>().enabled = buy != 0;
            // Buy state 2 shows the text stored at the given TextDef value, and state 1 shows the
            // renew text.
            m_buyButton.Find("Name").GetComponent<UILabel>().text = buy >= 2 ? TextManager.GetText_S((TextDef)(208258)) : TextManager.GetText_S(TextDef.fashion_continue);
        }

        private void UpdateHideButton()
        {
            // isShow is true when bit 0 of FashionFlag is set; with no props it is false.
            bool isShow = false;
            if (LPersistentData.props != null)
            {
                int showFlag = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag);
                showFlag &= 1;
                isShow = (showFlag == 1);
            }

            Transform hide = m_hideButton.Find("Hide");
            Transform show = m_hideButton.Find("Show");
            if( hide != null )
            {
                // The "Hide" and "Show" children are shown one at a time, according to isShow; a
                // missing child is skipped.
                hide.gameObject.SetActive(!isShow);
            }

            if (show != null)
            {
                show.gameObject.SetActive(isShow);
            }
        }

        
    }
}
