/*
 * Main window of the pet activity, with tabs for the PvE chapters and the PvP cities. Open reuses
 * an existing instance or loads the prefab, then selects a tab. The PvP tab is shown only while
 * the PetLand menu is active. Destroying the window also closes the buy-power, stand-order and PvP
 * battle panels opened from it.
 */
using Common;
using UnityEngine;
using Locale;
using UICommon;

namespace MountAndPet
{
    public class PetActivityPanel : UIScene
    {
        /// <summary>
        /// Finds an open instance or creates one, then selects the tab given by isOpenPVP. PvE is
        /// the default.
        /// </summary>
        public static PetActivityPanel Open(bool isOpenPVP=false)
        {
            PetActivityPanel sceneComp = Singleton<Common.UIManager>.Instance.FindUISceneByType<PetActivityPanel>();
            if (sceneComp == null)
            {
                sceneComp = Singleton<Common.UIManager>.Instance.OpenScene<PetActivityPanel>(
                   "UI/Panel/MountAndPet/PetActivityPanel", true, true, true);
            }
            else
            {
                sceneComp.gameObject.SetActive(true);
            }
            sceneComp.OpenPVPToggle(isOpenPVP);
            return sceneComp;
        }

        private void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            Transform op = transform.Find("Anchor/Option/PVE");
            if (op != null)
            {
                op.GetComponent<UIToggle>().value = true;
            }
            // The PvP tab shows or hides according to the PetLand menu state, checked once when
            // the window is created.
            op = transform.Find("Anchor/Option/PVP");
            if (op != null)
            {
                op.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.PetLand));
            }
        }

        /// <summary>
        /// Closes the child panels together with this one. The UIManager check keeps this step from
        /// running when there is no manager.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (Singleton<Common.UIManager>.Instance != null)
            {
                MAndPBuyPowerPanel buy = Singleton<Common.UIManager>.Instance.FindUISceneByType<MAndPBuyPowerPanel>();
                if (buy != null)
                {
                    Singleton<Common.UIManager>.Instance.CloseScene(buy);
                }
                MAndPStandSortPanel sort = Singleton<Common.UIManager>.Instance.FindUISceneByType<MAndPStandSortPanel>();
                if (sort != null)
                {
                    Singleton<Common.UIManager>.Instance.CloseScene(sort);
                }
                PetPVPBattlePanel pvp = Singleton<Common.UIManager>.Instance.FindUISceneByType<PetPVPBattlePanel>();
                if (pvp != null)
                {
                    Singleton<Common.UIManager>.Instance.CloseScene(pvp);
                }
            }
        }

        /// <summary>
        /// Turning one toggle on selects that tab.
        /// </summary>
        public void OpenPVPToggle(bool isOpenPVP)
        {
            if (isOpenPVP)
            {
                UIToggle PVP = transform.Find("Anchor/Option/PVP").GetComponent<UIToggle>();
                if (PVP != null)
                {
                    PVP.value = true;
                }

            }
            else
            {
                UIToggle PVE = transform.Find("Anchor/Option/PVE").GetComponent<UIToggle>();
                if (PVE != null)
                {
                    PVE.value = true;
                }
            }
        }

        private void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }
    }
}
