/*
 * Helpers for guide arrows: FindParentPanel walks up from a control to its enclosing UIScene, and
 * AddArrow uses it to move the arrow shown by SinglePanelMgr onto the UITop layer when that panel
 * is on UITop.
 */
using UnityEngine;
using PelroTo;
using Guide;
using Game;

namespace Guide
{
    public class GuideUtils
    {
        // How a guide step ends (guide table finish type): a click on the button, a timeout or a
        // flick on the skill button.
        public enum GuideFinishType
        {
            ClickBtn = 1,
            OverTime = 2,
            SkillButtonFlick = 3,
        }

        public interface IFindItem
        {
            GameObject FindItem(int id, params string[] paras);
        }

        /// <summary>
        /// Checks the control itself first, then each ancestor; returns null when no UIScene is
        /// found up to the root.
        /// </summary>
        public static GameObject FindParentPanel(GameObject child)
        {
            Transform temp = child.transform;
            UIScene panel = null;
            do
            {
                panel = temp.GetComponent<UIScene>();
                if (panel != null)
                {
                    break;
                }
                temp = temp.parent;
            } while (temp != null);
            return panel != null ? panel.gameObject : null;
        }

        /// <summary>
        /// overTime defaults to 5 and is handed to the arrow panel; GuideManager passes the row's
        /// finish parameter for time-finished guides.
        /// </summary>
        public static ArrowPanel AddArrow(GameObject btn, GuideInfo info, int overTime = 5)
        {
			EventSound.play(EventSound.TEvent.NewMail);
            GameObject uiPanel = FindParentPanel(btn);
            ArrowPanel com =Singleton<SinglePanelMgr>.Instance.SetArrowPanel(btn.transform, info.m_arrDir, info.m_guideStr, overTime);

            if (uiPanel != null && uiPanel.layer == LayerUtils.UITop)
            {
                Common.UnityUtils.SetLayerRecursively(com.gameObject.transform, LayerUtils.UITop);
            }

            return com;
        }
        
    }
}
