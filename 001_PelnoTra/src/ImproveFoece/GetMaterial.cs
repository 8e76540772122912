/*
 * Lists ways to obtain resources, with one row per Accessresources entry whose related menu is
 * active. Each row shows the owned amount, two descriptions and a button that opens the source
 * menu. UpdatePageInfo walks the keys one per frame. AddPage either builds a row from the
 * off-screen template or, for an id already shown, refreshes only the amount. UpdateAll resets
 * loadNum so a later pass refreshes every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ImproveFoece
{
    public class GetMaterial : MonoBehaviour
    {
        /// <summary>
        /// Position in the key list, kept across enables so loading resumes instead of restarting;
        /// only UpdateAll sets it back to 0.
        /// </summary>
        private int loadNum;
        /// <summary>
        /// Count of created rows; each new row sits 100 units below the previous one.
        /// </summary>
        private int index;

        private int iconHeight;

        private GameObject parent;
        private GameObject clone;
        private UISprite iconSpr;
        private UILabel valueLab;
        private UILabel promptLab;
        private UILabel getWayLab;
        /// <summary>
        /// Created rows keyed by Accessresources id, so refresh passes reuse them instead of adding
        /// more.
        /// </summary>
        private Dictionary<int, Transform> addClone = new Dictionary<int, Transform>();

        private void Awake()
        {
            parent = transform.FindChild("List/Grid").gameObject;
            Transform clone_trans = transform.FindChild("Clone");
            clone_trans.position = HUD.HUDHelper.HUD_Impossible_Position;
            clone = clone_trans.gameObject;
            iconSpr = clone_trans.FindChild("Info/Icon").GetComponent<UISprite>();
            valueLab = clone_trans.FindChild("Info/Value").GetComponent<UILabel>();
            promptLab = clone_trans.FindChild("Prompt").GetComponent<UILabel>();
            getWayLab = clone_trans.FindChild("GetWay").GetComponent<UILabel>();
            iconHeight = iconSpr.height;
        }

        private void OnEnable()
        {
            StartCoroutine(UpdatePageInfo());
        }

        public void UpdateAll()
        {
            loadNum = 0;
            if (gameObject.activeInHierarchy) StartCoroutine(UpdatePageInfo());
        }

        IEnumerator UpdatePageInfo()
        {
            List<int> keys = Database.Accessresources.GetKeys(true);
            while (loadNum < keys.Count)
            {
                var dbInfo = Database.Accessresources.Get(keys[loadNum]);
                // Entries with Relation_UI 22 also need DailyManager.IsDailyActive for
                // Relation_UI_Son. Skipped entries cost no frame.
                if (dbInfo == null || !MainMenuPanel.IsMenuActive((TMenuType)dbInfo.Relation_UI) ||
                    (dbInfo.Relation_UI == 22 && !Singleton<Daily.DailyManager>.Instance.IsDailyActive(dbInfo.Relation_UI_Son)))
                {
                    loadNum++;
                    continue;
                }
                AddPage(dbInfo);
                yield return new WaitForEndOfFrame();
                 loadNum++;
            }
        }

        private void AddPage(Database.Accessresources dbInfo)
        {
            Transform clone_trans;
            if (addClone.TryGetValue(dbInfo.id, out clone_trans))
            {
                // Refresh rewrites only the amount; the prompt, source text, icon and click
                // handler stay as they were created.
                clone_trans.FindChild("Info/Value").GetComponent<UILabel>().text
                    = UIData.GetStrNum((uint)Goods.BackpackInfoManager.GetItemNum(dbInfo.Type, dbInfo.Type_id, false));
            }
            else
            {
                // Number_display 1 shows the backpack count for Type/Type_id; any other value
                // shows a dash.
                valueLab.text = dbInfo.Number_display == 1?
                    UIData.GetStrNum((uint)Goods.BackpackInfoManager.GetItemNum(dbInfo.Type, dbInfo.Type_id, false)):"-";
                promptLab.text = dbInfo.Description_1;
                getWayLab.text = dbInfo.Description_2;
                // Type 1 treats Type_id as a WealthType and uses the money icon. Other types look
                // the id up in the Item table and use an empty icon path when it has no row.
                if (dbInfo.Type == 1)
                {
                    UIResourPath.SetMoneyIcon((WealthType)dbInfo.Type_id, iconSpr);
                }
                else
                {
                    var dbInfo2 = Database.Item.Get(dbInfo.Type_id);
                    UIResourPath.SetAllIcon(ResourceType.Item, iconSpr, dbInfo2 != null ? dbInfo2.iconPath.ToString() : string.Empty);
                }
                GameObject go = NGUITools.AddChild(parent, clone);
                if (go != null)
                {
                    clone_trans = go.transform;
                    addClone[dbInfo.id] = clone_trans;
                    clone_trans.localPosition = new Vector3(0, -100 * index, 0);
                    // Opens the related menu with Relation_UI_Son as the sub-type, which also
                    // hides the panel.
                    UIEventListener.Get(clone_trans.FindChild("Btn").gameObject).onClick
                        = delegate(GameObject _go) { ImproveForcePanel.OpenOtherPanel((TMenuType)dbInfo.Relation_UI, dbInfo.Relation_UI_Son); };
                    index++;
                }
            }
        }
    }
}
