/*
 * Builds a vertical list of buttons, one per EquipmentDisplay row for the player's career.
 * InitPageBtn adds one button per frame through AddPage, which writes the name into the template
 * and copies it under ChangeButton/Offset. Each button passes its row to UpdatePageInfo.
 * ExchangeBtn shows a system prompt when curDbInfo's level is above the player's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ImproveFoece
{
    public class EquipShow : MonoBehaviour
    {
        /// <summary>
        /// Position in the EquipmentDisplay key list. It is never reset, so enabling again
        /// continues from where loading stopped, and a finished list adds nothing more.
        /// </summary>
        private int loadNum;
        private int index;
        private Database.EquipmentDisplay curDbInfo;
        private GameObject btnParent;
        private GameObject btnClone;
        private UILabel btnName;
        private UILabel promptLab;

        private void Awake()
        {
            btnParent = transform.FindChild("ChangeButton/Offset").gameObject;
            Transform clone_trans = btnParent.transform.FindChild("Clone");
            clone_trans.position = HUD.HUDHelper.HUD_Impossible_Position;
            btnClone = clone_trans.gameObject;
            btnName = clone_trans.FindChild("Label").GetComponent<UILabel>();

            promptLab = transform.FindChild("Prompt").GetComponent<UILabel>();
            UIEventListener.Get(transform.FindChild("ExchangeBtn").gameObject).onClick = delegate(GameObject _go)
            {
                // With curDbInfo null the click does nothing.
                if (curDbInfo != null)
                {
                    if (curDbInfo.level > ItemCheck.GetLevel)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.ID_STR_POWER), null);
                    }
                }
            };
        }

        private void OnEnable()
        {
            StartCoroutine(InitPageBtn());
        }

        IEnumerator InitPageBtn()
        {
            List<int> keys = Database.EquipmentDisplay.GetKeys(true);
            while (loadNum < keys.Count)
            {
                var dbInfo = Database.EquipmentDisplay.Get(keys[loadNum]);
                // Rows for other careers are skipped without waiting a frame.
                if (dbInfo == null || dbInfo.Occupation_ID != ItemCheck.GetCareer)
                {
                    loadNum++;
                    continue;
                }
                AddPage(dbInfo);
                yield return new WaitForEndOfFrame();
                loadNum++;
            }
        }

        private void AddPage(Database.EquipmentDisplay dbInfo)
        {
            // Set before copying because AddChild copies the template with its current label text.
            // Buttons are spaced 70 units apart by index.
            btnName.text = dbInfo.name;
            GameObject go = NGUITools.AddChild(btnParent, btnClone);
            if (go != null)
            {
                go.transform.localPosition = new Vector3(0, -70 * index, 0);
                UIEventListener.Get(go.transform.FindChild("Btn").gameObject).onClick = delegate(GameObject _go)
                {
                    UpdatePageInfo(dbInfo);
                };
                index++;
            }
        }

        private void UpdatePageInfo(Database.EquipmentDisplay dbInfo)
        {
            if (dbInfo == null) return;
        }
    }
}
