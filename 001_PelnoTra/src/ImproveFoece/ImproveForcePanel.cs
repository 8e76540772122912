/*
 * Runs the power-improvement scene. It shows the local player's force, hosts the BeStrong,
 * GetMaterial and EquipShow pages, and keeps itself in a static field so those pages can leave for
 * another menu through OpenOtherPanel. OpenOtherPanel hides the panel and remembers the opened
 * panel's name. When the close signal later reports that name, OnClosePanel shows the panel again
 * and refreshes the pages already created. Awake subscribes the signal handlers and opens the 3D
 * camera, and OnPreDestroy must undo both.
 */
using UnityEngine;

namespace ImproveFoece
{
    public class ImproveForcePanel : UIScene
    {
        private string forceDesc;
        /// <summary>
        /// The open instance, used by the static OpenOtherPanel; it is cleared when the panel is
        /// destroyed.
        /// </summary>
        private static ImproveForcePanel thisPanel;
        private Transform offsetTrs;
        private UILabel m_forceLab;
        private BeStrong m_beStrong;
        private EquipShow m_equipShow;
        private GetMaterial m_getMaterial;

        /// <summary>
        /// Name of the panel opened from here; OnClosePanel compares each closing panel's name
        /// against it.
        /// </summary>
        private string openPanelName = string.Empty;

        private void Awake()
        {
            forceDesc = Locale.TextManager.GetText_S(Locale.TextDef.ID_STR_POWER) + ": ";
            thisPanel = this;
            Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
            offsetTrs = transform.FindChild("Anchor/Offset");
            m_forceLab = offsetTrs.FindChild("Force").GetComponent<UILabel>();
            InitButtons();
            InitForce();
            Game.Sig.property.slot_AttributeChange_UInt64 += OnAttributeChange_UInt64;
            Game.Sig.scene.slot_ClosePanel += OnClosePanel;
            // Hides the GetMaterial tab when no Accessresources entry has an active menu.
            HidePageBtn();
        }

        protected override void OnPreDestroy()
        {
            thisPanel = null;
            Singleton<Common.UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
            Game.Sig.property.slot_AttributeChange_UInt64 -= OnAttributeChange_UInt64;
            Game.Sig.scene.slot_ClosePanel -= OnClosePanel;
        }

        private void InitButtons()
        {
            UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = delegate(GameObject _go)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(this);
            };
            Transform btnTrs = offsetTrs.FindChild("SwitchButton");
            Transform contentTrs = offsetTrs.FindChild("Content");
            // BeStrong is attached immediately. The other pages get their component on their first
            // tab click, so m_getMaterial and m_equipShow stay null until then.
            m_beStrong = Common.UnityUtils.RequireComponent<BeStrong>(contentTrs.FindChild("BeStrong").gameObject);
            UIEventListener.Get(btnTrs.FindChild("BeStrong").gameObject).onClick = delegate(GameObject _go)
            {
                if (m_beStrong == null) m_beStrong = Common.UnityUtils.RequireComponent<BeStrong>(contentTrs.FindChild("BeStrong").gameObject);
            };
            UIEventListener.Get(btnTrs.FindChild("GetMaterial").gameObject).onClick = delegate(GameObject _go)
            {
                if (m_getMaterial == null) m_getMaterial = Common.UnityUtils.RequireComponent<GetMaterial>(contentTrs.FindChild("GetMaterial").gameObject);
            };
            UIEventListener.Get(btnTrs.FindChild("EquipShow").gameObject).onClick = delegate(GameObject _go)
            {
                if (m_equipShow == null) m_equipShow = Common.UnityUtils.RequireComponent<EquipShow>(contentTrs.FindChild("EquipShow").gameObject);
            };
        }

        private void InitForce()
        {
            // Shows 0 when there is no active scene or no local player.
            ulong force = 0;
            PelnoTra.Scene _scene = WorldState.activeScene;
            if (_scene != null)
            {
                PelnoTra.LocalPlayer _localPlayer = _scene.GetLocalPlayer();
                if (_localPlayer != null)
                    force = _localPlayer.GetForce();
            }
            m_forceLab.text = forceDesc + force;
        }

        private void OnAttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value)
        {
            // Only player or pet force changes refresh the label, and only for the local player.
            // The force is read again through GetForce rather than taken from value.
            if (type == RolebaseAttribute.PriProp_PlayerForce || type == RolebaseAttribute.PriProp_PetForce)
            {
                PelnoTra.LocalPlayer play = owner as PelnoTra.LocalPlayer;
                if (play != null)
                    m_forceLab.text = forceDesc + play.GetForce();
            }
        }

        private void OnClosePanel(string panelName)
        {
            if (thisPanel != null && thisPanel.openPanelName == panelName)
            {
                // Reactivated first, because UpdateAll starts its refresh only when the page is
                // active in the hierarchy.
                gameObject.SetActive(true);
                if (m_beStrong != null)
                    m_beStrong.UpdateAll();
                if (m_getMaterial != null)
                    m_getMaterial.UpdateAll();
            }
        }

        private void HidePageBtn()
        {
            bool isHasShow = false;
            var keys = Database.Accessresources.GetKeys(true);
            for (int i = 0; i < keys.Count; i++)
            {
                var dbInfo = Database.Accessresources.Get(keys[i]);
                if (dbInfo != null && MainMenuPanel.IsMenuActive((TMenuType)dbInfo.Relation_UI))
                {
                    isHasShow = true;
                    break;
                }
            }
            offsetTrs.FindChild("SwitchButton/GetMaterial").gameObject.SetActive(isHasShow);
        }

        public static void OpenOtherPanel(TMenuType type, int sonType = 0)
        {
            MainMenuPanel.MainMenuFunc(type, sonType);
            if(thisPanel != null)
            {
                // The name is recorded before the panel is hidden, so the matching close signal
                // can bring it back. When no instance exists, the menu still opens.
                thisPanel.openPanelName = MainMenuPanel.GetPanelNameByType(type).ToString();
                thisPanel.gameObject.SetActive(false);
            }
        }
    }
}
