/*
 * Pet detail container that passes a MAPNode to its skill, attribute, surface and up-props
 * subpanels. It also keeps the attribute list in sync with battle property updates for the pet on
 * display. The surface tab appears only when the panel's parent is named ListPanel, and only
 * preview updates refresh the surface and its UpFlag marker. Two static helpers serve other code:
 * one swaps a model's renderers to normal materials, and the other looks up the level at which a
 * pet skill slot opens.
 */
using System;
using System.Collections.Generic;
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
    public class MAndPInfoBasePanel : MonoBehaviour
    {

        MAndPSkillPanel m_skillPanel;
        MAndPAttributePanel m_attributePanel;
        MAndPSurfacePanel m_surfacePanel;
        PetUpProps m_upProps;
        private UIToggle m_surfaceToggle;

        private Transform m_isUp;       

        MAPNode m_data = null;

        public MAndPInfoBasePanel()
        {

        }

        public void UpdataUI(MAPNode info, bool isPreview)
        {
            // A null node hides the whole panel and keeps the previous m_data.
            gameObject.SetActive(info == null ? false : true);
            if (info != null)
            {
                m_skillPanel.OnUpdatePet(info);
                m_attributePanel.OnUpdatePet(info);
                m_upProps.OnUpdatePet(info);
                if (isPreview)
                {
                    m_surfacePanel.OnUpdatePet(info);
                    int stuffID = 0, stuffValue = 0;
                    Pet setup = Pet.Get(info.ID);
                    if (setup != null && setup.avatar != null)
                    {
                        // Fills stuffID and stuffValue for the next rebirth; both stay 0 when the
                        // pet or its avatar config is missing.
                        MAndPAttributePanel .GetStuffIDAndNumber(setup.avatar, info.reBorn, ref stuffValue, ref stuffID, 1);
                    }
                    int haveValue = Goods.BackpackInfoManager.Instance.GetItemCountInBag(stuffID);
                    // UpFlag shows only when the pet is lit, is below the max rebirth level, and
                    // the bag holds at least the needed amount.
                    m_isUp.gameObject.SetActive(info.IsLight && info.reBorn < MAndPManager.Instance.MaxRebornLevel && stuffValue <= haveValue);
                }
                m_data = info;
            }
        }

        private void NotifyBattleAttribute(MAPNode info)
        {
            // Only the pet currently shown is refreshed; signals for other pets, or any signal
            // before the first UpdataUI, are ignored.
            if (m_data != null && m_data.ID == info.ID)
            {
                m_attributePanel.UpdateAttributeList(info);
            }
        }

        void Awake()
        {
            // Subscribed first and removed again in OnDestroy.
            Sig.MountAndPet.slot_UpdateBattlePetProp += NotifyBattleAttribute;
            m_skillPanel = transform.Find("Content/Skill").GetComponent<MAndPSkillPanel>();
            m_attributePanel = transform.Find("Content/Attribute").GetComponent<MAndPAttributePanel>();
            m_surfacePanel = transform.Find("Content/Surface").GetComponent<MAndPSurfacePanel>();
            m_upProps = transform.Find("Content/Up").GetComponent<PetUpProps>();
            m_skillPanel.gameObject.SetActive(true);
            m_attributePanel.gameObject.SetActive(true);
            m_surfacePanel.gameObject.SetActive(true);
            m_upProps.gameObject.SetActive(true);

            m_surfaceToggle = transform.Find("Option/Surface").GetComponent<UIToggle>();
            m_isUp = transform.Find("Option/Surface/UpFlag");
            if (m_isUp != null)
            {
                m_isUp.gameObject.SetActive(false);
            }

            // Surface visibility depends only on the parent's name at Awake time.
            bool value = transform.parent.name == "ListPanel";
            m_surfacePanel.gameObject.SetActive(value);
            m_surfaceToggle.gameObject.SetActive(value);
        }

        void OnDestroy()
        {
            Sig.MountAndPet.slot_UpdateBattlePetProp -= NotifyBattleAttribute;
        }

        /// <summary>
        /// For each main renderer whose material has a main texture, loads a normal material for
        /// that texture using a suffix taken from the current material, then assigns it. Renderers
        /// without a material or texture keep what they have.
        /// </summary>
        public static void ResetMaterials(Transform model)
        {
            List<Renderer> renders = PelnoTra.RoleLoader.GetMainRenderers(model);
            if (renders != null)
            {
                for (int i = 0; i < renders.Count; i++)
                {
                    Renderer render = renders[i];
                    if (render != null)
                    {
                        Material matOriginal = render.material;
                        if (matOriginal != null)
                        {
                            Texture tex = matOriginal.mainTexture;
                            if (tex != null)
                            {
                                string suffix = PelnoTra.RoleLoader.GetSuffixByOriginMaterial(matOriginal);
                                render.material = PelnoTra.RoleLoader.LoadMaterial_Normal(tex, suffix);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true and sets releaseLevel when the pet's SkillOpenDict contains the slot. When
        /// the key is missing, TryGetValue writes 0 and the method returns false. When the pet or
        /// the dictionary is missing, releaseLevel is left unchanged.
        /// </summary>
        public static bool GetPetSkillReleaseLevel(int petID, int petSkillIndex, ref int releaseLevel)
        {
            Pet setup = Pet.Get(petID);
            if (setup != null)
            {
                Dictionary<int, int> dic = setup.SkillOpenDict;
                if (dic != null)
                {
                    if (dic.TryGetValue(petSkillIndex, out releaseLevel))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
       
    }
}
