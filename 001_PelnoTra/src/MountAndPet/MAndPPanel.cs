/*
 * Drives the mount-and-pet window, whose tabs depend on whether there is a current battle pet.
 * Open reuses a live instance or loads the prefab. Awake turns on the 3D camera, caches the five
 * tab toggles, subscribes ChangePet to the change-pet signal and applies it once to the manager's
 * CurBattleInfo. ChangePet shows or hides tabs and slides the Preview toggle into a free slot.
 * Start fills a background texture asynchronously, and OnPreDestroy undoes the camera and signal
 * work and closes the skill-up, up-star and rename panels if they are open.
 */
namespace MountAndPet
{
    using UnityEngine;
    using Network.Messages;
    using Network;
    using Common;
    using UICommon;
    using Database;

    public class MAndPPanel : UIScene
    {
        private UIToggle m_infoToggle;
        private UIToggle m_previewToggle;
        private UIToggle m_equipToggle;
        private UIToggle m_assistToggle;
        private UIToggle m_spiriteToggle;
        /// <summary>
        /// Preview's x position as laid out in the prefab, kept so ChangePet can move Preview back
        /// after shifting it left.
        /// </summary>
        private float m_previewToggleX;

        /// <summary>
        /// An already open instance is only reactivated, not reinitialised; ChangePet keeps it
        /// current through the signal.
        /// </summary>
        public static MAndPPanel Open()
        {
            MAndPPanel scene = Singleton<UIManager>.Instance.FindUISceneByType<MAndPPanel>();

            if (scene == null)
            {
                scene = Singleton<UIManager>.Instance.OpenScene<MAndPPanel>("UI/Panel/MountAndPet/MAndPPanel", true, true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }

            return scene;
        }

        private void Awake()
        {
            Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);

            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;

            m_infoToggle = transform.Find("Anchor/Offset/Option/Info").GetComponent<UIToggle>();
            m_previewToggle = transform.Find("Anchor/Offset/Option/Preview").GetComponent<UIToggle>();
            m_equipToggle = transform.Find("Anchor/Offset/Option/Equip").GetComponent<UIToggle>();
            m_assistToggle = transform.Find("Anchor/Offset/Option/Assist").GetComponent<UIToggle>();
            m_spiriteToggle = transform.Find("Anchor/Offset/Option/Spirite").GetComponent<UIToggle>();

            // Must be read before the ChangePet call below, which may move the Preview toggle.
            m_previewToggleX = m_previewToggle.transform.localPosition.x;

            // Subscribing first and then applying the current value makes the tabs correct at open
            // and after every later pet change.
            Game.Sig.MountAndPet.slot_ChangePet += ChangePet;
            ChangePet(Singleton<MAndPManager>.Instance.CurBattleInfo);
        }

        protected override void OnPreDestroy()
        {
            Singleton<UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);

            // The signal delegate keeps a reference to this panel, so without removing it a later
            // pet change would call ChangePet on destroyed toggles.
            Game.Sig.MountAndPet.slot_ChangePet -= ChangePet;

            // These panels are closed here so none of them stays open once this window is gone.
            RideablePetSkillUpPanel skillUpPanel = Singleton<UIManager>.Instance.FindUISceneByType<RideablePetSkillUpPanel>();
            if (skillUpPanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(skillUpPanel, true);
            }

            MAndPUpStarPanel upStarPanel = Singleton<UIManager>.Instance.FindUISceneByType<MAndPUpStarPanel>();
            if (upStarPanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(upStarPanel, true);
            }

            MAndPReNamePanel reNamePanel = Singleton<UIManager>.Instance.FindUISceneByType<MAndPReNamePanel>();
            if (reNamePanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(reNamePanel, true);
            }
        }

        void Start()
        {
            base.Start();

            var path = "Textures/UI/Mount_bak";
            // The callback may run after the panel has closed, so the texture is only kept and
            // shown while the panel still exists.
            TextureLoader.AsyncLoadTexture(path, retObject =>
            {
                Texture2D retTexture = retObject as Texture2D;
                if (retTexture != null)
                {
                    // this != null uses Unity's overloaded equality, which is false for a
                    // destroyed component even when the reference is not null.
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(retTexture);

                        Transform tran = transform.FindChild("Anchor/Offset/Static/Texture1");
                        if (tran != null)
                        {
                            UITexture tex = tran.GetComponent<UITexture>();
                            if (tex != null)
                            {
                                tex.mainTexture = retTexture;
                            }
                        }
                    }
                    else
                    {
                        // With no live panel to hold the texture, it is unloaded here so it
                        // doesn't stay loaded with no owner.
                        TextureLoader.UnloadTexture(ref retTexture);
                    }
                }
            });
        }

        private void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// With no pet only the preview is usable; otherwise Info, Assist and Spirite show, and
        /// Equip also shows when the PetEquip menu is active.
        /// </summary>
        private void ChangePet(MAPNode to)
        {
            if (to == null)
            {
                // Selecting Preview before the other toggles are hidden keeps a visible tab
                // selected.
                m_previewToggle.value = true;

                m_infoToggle.gameObject.SetActive(false);
                m_assistToggle.gameObject.SetActive(false);
                m_equipToggle.gameObject.SetActive(false);
                m_spiriteToggle.gameObject.SetActive(false);

                // Preview takes the hidden Info toggle's x so it doesn't leave a gap.
                m_previewToggle.transform.localPosition = new Vector3(m_infoToggle.transform.localPosition.x, m_previewToggle.transform.localPosition.y, 0);
            }
            else
            {
                m_infoToggle.gameObject.SetActive(true);
                m_assistToggle.gameObject.SetActive(true);
                m_spiriteToggle.gameObject.SetActive(true);

                if (MainMenuPanel.IsMenuActive(TMenuType.PetEquip))
                {
                    m_equipToggle.gameObject.SetActive(true);
                    // With Equip visible, Preview goes back to its saved x, undoing any earlier
                    // shift.
                    m_previewToggle.transform.localPosition = new Vector3(m_previewToggleX, m_previewToggle.transform.localPosition.y, 0);
                }
                else
                {
                    m_equipToggle.gameObject.SetActive(false);
                    // With Equip hidden, Preview takes Equip's x and fills its slot.
                    m_previewToggle.transform.localPosition = new Vector3(m_equipToggle.transform.localPosition.x, m_previewToggle.transform.localPosition.y, 0);
                }
            }
        }
    }
}
