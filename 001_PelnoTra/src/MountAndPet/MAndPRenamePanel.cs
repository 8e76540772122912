/*
 * Shows a rename dialog for one pet, charging an item amount read from the "pet_name" global
 * setup. Open stores the pet in m_data and fills the input with its current name, and OnComfirm
 * reads m_data, so the panel is meant to be shown through Open. Awake reads the cost, sets the
 * cost icon and shows owned/required counts. Confirm checks the new name, sends a PetReName
 * message with the pet ID and closes. A click on the background closes the dialog only when it
 * lands outside the background sprite's rectangle.
 */
namespace MountAndPet
{
    using UnityEngine;
    using Common;
    using Network;
    using Goods;
    using Network.Messages;
    using UICommon;

    public class MAndPReNamePanel : UIScene
    {
        private int m_costItemID;
        private int m_costItemNum;
        private UISprite m_costIcon;
        private UILabel m_costNum;
        private UILabel m_inputName;
        /// <summary>
        /// The pet being renamed; Open sets it, and OnComfirm and SetDefaultName read its Name and
        /// ID.
        /// </summary>
        public MAPNode m_data;

        private UISprite m_back;

        public static MAndPReNamePanel Open(MAPNode info)
        {
            MAndPReNamePanel scene = Singleton<UIManager>.Instance.FindUISceneByType<MAndPReNamePanel>();

            if (scene == null)
            {
                scene = Singleton<UIManager>.Instance.OpenScene<MAndPReNamePanel>("UI/Panel/MountAndPet/MAndPReNamePanel", false, true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            scene.m_data = info;
            scene.SetDefaultName();
            return scene;
        }

        private void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonConfirm").gameObject).onClick += OnComfirm;
            // Assigned with = rather than +=, so this replaces any earlier click handler on the
            // background.
            UIEventListener.Get(transform.Find("Anchor/Offset/BackGround").gameObject).onClick = OnScreenClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/Close").gameObject).onClick += OnClose;

            m_costIcon = transform.Find("Anchor/Offset/Cost/Icon").GetComponent<UISprite>();
            m_costNum = transform.Find("Anchor/Offset/Cost/Num").GetComponent<UILabel>();
            m_back = transform.Find("Anchor/Offset/BackGround").GetComponent<UISprite>();

            m_inputName = transform.Find("Anchor/Offset/InputName/Label").GetComponent<UILabel>();

            // Parameter 0 is the cost item ID and parameter 1 its required count; without this
            // setup both stay 0.
            Database.GlobalSetup setup = Database.GlobalSetup.Get("pet_name");
            if (setup != null)
            {
                m_costItemID = setup.setpara.Get<int>(0);
                m_costItemNum = setup.setpara.Get<int>(1);
            }

            var database = Database.Item.Get(m_costItemID);

            if (m_costIcon != null)
            {
                // If no item matches the ID, the icon is set with an empty path.
                UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon,(database!=null)? database.iconPath.ToString():string.Empty);
                UIEventListener listener = UIEventListener.Get(m_costIcon.gameObject);
                listener.onClick = OnClickItem;
            }

            UpdateCostNum();
        }
        private void UpdateCostNum()
        {
            int hasNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_costItemID);
            if (m_costNum)
            {
                m_costNum.text = m_costItemNum + "/" + hasNum;
                // NGUI colour tags paint the owned count red when short; owning 1 of 3 gives
                // "[ff0000]1[-]/3", owning 5 gives "5/3".
                m_costNum.text = string.Format(hasNum < m_costItemNum ? "[ff0000]{0}[-]/{1}" : "{0}/{1}", hasNum, m_costItemNum);
            }
        }
        private void OnComfirm(GameObject go)
        {
            string name = m_inputName.text;

            // An empty name, or one equal to the current name, is rejected before any other check.
            if (name.Length == 0 || name == m_data.Name)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_inputName_Message));
                return;
            }
            // The name is passed by ref, so the value this call leaves in name is the one that is
            // filtered and sent.
            if (!StringUtils.ValidStringLength(ref name, 1, 12))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_rename_lenght_limit));
                return;
            }
            if (WordFilter.IsContainsSensitiveWord(name))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_rename_has_invalid_word));
                return;
            }

            PetReName res = new PetReName();
            res.m_petID = m_data.ID;
            res.m_name = name;
            Networker.Instance.SendMessage(res);

            Singleton<UIManager>.Instance.CloseScene(this, true);
        }
        /// <summary>
        /// Shows item tips for the cost item anchored on the clicked icon.
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(m_costItemID, go, false);
        }
        private void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }
        /// <summary>
        /// Turns the touch into an offset from the background's screen position in UI units, then
        /// compares twice that offset with the sprite size. With width 400, a touch 250 units right
        /// gives 500 &gt; 400 and closes; one 150 units right gives 300 and keeps the dialog open.
        /// </summary>
        private void OnScreenClose(GameObject go)
        {
            Vector3 pos = (Vector3) UICamera.currentTouch.pos;
            pos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
            pos *= UIRoot.GetPixelSizeAdjustment(gameObject);
            if (Mathf.Abs(pos.x*2) > m_back.width || Mathf.Abs(pos.y*2) > m_back.height)
            {
                OnClose(go);
            }
        }
        /// <summary>
        /// Needs m_inputName from Awake and m_data from Open.
        /// </summary>
        public void SetDefaultName()
        {
            m_inputName.text = m_data.Name;
        }
    }
}
