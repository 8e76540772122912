/*
 * A two-camp selection panel: it shows the headcount balance, a bonus tip and each camp's player
 * ranking, and lets the player pick a camp. Open finds or creates the scene, then fills the tips
 * and both lists from a single select-camp message. Each side has a ranking list with a template
 * row named "0", a headcount label and a join button. A button press stores 1 or 2 in campSelect
 * and opens a confirm dialog, whose confirm handler sends a select-camp request carrying that
 * value. The display methods depend on the fields Awake looks up by fixed transform paths.
 */
using Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;

using Database;

namespace DarkLand
{
    public class DarkLandGroupPanel: UIScene
    {
        private UILabel tip1;
        private UILabel tip2;
        /// <summary>
        /// Camp picked by the last join press: 1 for the positive side, 2 for the other. It is read
        /// only when the confirm dialog's handler builds the request.
        /// </summary>
        private byte campSelect;

        /// <summary>
        /// Positive side: the row container, its template row "0", the headcount label and the join
        /// button.
        /// </summary>
        private Transform list;
        private Transform node;
        private UILabel number;
        private Transform button;

        /// <summary>
        /// Other side, with the same layout as the positive fields above.
        /// </summary>
        private Transform listOther;
        private Transform nodeOther;
        private UILabel numberOther;
        private Transform buttonOther;

        /// <summary>
        /// An already open instance is reactivated rather than opened twice. In both cases all
        /// three display calls run, so the panel always shows the latest message. Camp 1's ranks
        /// fill the positive list and camp 2's fill the other.
        /// </summary>
        public static DarkLandGroupPanel Open(Network.Messages.GS2U_SelectCamp data)
        {
            DarkLandGroupPanel ui = Singleton<Common.UIManager>.Instance.FindUISceneByType<DarkLandGroupPanel>();
            if(ui == null)
            {
                ui = Singleton<Common.UIManager>.Instance.OpenScene<DarkLandGroupPanel>("UI/Panel/DarkLand/DarkLandGroupPanel", true, true, true);
            }
            else
            {
                ui.gameObject.SetActive(true);
            }

            ui.DisPlayTip(data);
            ui.DisplayPositiveList(data.m_camp1, data.m_cam1Num, data.m_cam2Num);
            ui.DisplayOtherList(data.m_camp2, data.m_cam1Num, data.m_cam2Num);

            return ui;
        }

        /// <summary>
        /// dif is the absolute headcount difference. The first setpara row whose range [left,
        /// right) contains dif supplies ratio from its third column. Example: counts 12 and 7 give
        /// dif 5; with rows (0,3,1.0) and (3,10,1.5) the second row matches, so ratio is 1.5. With
        /// no match, ratio stays 1.
        /// </summary>
        public void DisPlayTip(Network.Messages.GS2U_SelectCamp Data)
        {
            double ratio = 1;
            uint dif = 0;
            Database.GlobalSetup globalSetup = Database.GlobalSetup.Get("darkness_buff");
            if (globalSetup != null && globalSetup.setpara != null && Data != null)
            {
                // The larger count is always subtracted from the smaller one's partner in the
                // right order, so the unsigned subtraction cannot wrap around.
                if (Data.m_cam1Num > Data.m_cam2Num)
                {
                    dif = Data.m_cam1Num - Data.m_cam2Num;
                }
                else
                {
                    dif = Data.m_cam2Num - Data.m_cam1Num;
                }

                // Every row of setpara is checked, the last one included.
                for (int i = 0; i < globalSetup.setpara.GetArrayCount(); i++)
                {
                    DataTable cfg = globalSetup.setpara.GetTable(i);
                    // Rows with fewer than three entries are skipped, because index 2 is read
                    // below.
                    if (cfg != null && cfg.GetArrayCount() >= 3)
                    {
                        int left = cfg.GetInteger(0);
                        int right = cfg.GetInteger(1);
                        // Lower bound inclusive, upper exclusive, so adjacent rows that share a
                        // bound never both match.
                        if (dif >= left && dif < right)
                        {
                            ratio = cfg.GetNumber(2);
                            break;
                        }
                    }
                }
            }

            // Names the camp with fewer members, using the same texts Awake puts on the side name
            // labels.
            string camp1desc = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_110);
            if (Data != null && Data.m_cam2Num < Data.m_cam1Num)
            {
                camp1desc = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_120);
            }
            // dif is only computed when the setup row and the message exist. Without them dif
            // stays 0, and the equal-counts text shows even if the counts differ.
            if (dif != 0)
            {
                tip1.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_160), camp1desc, ratio);
            }
            else
            {
                tip1.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_92);
            }

            // The format argument is fixed at 2 and does not depend on the message.
            tip2.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_106), 2);
        }

        /// <summary>
        /// The close button, tip labels, both lists and both join buttons are bound by fixed paths
        /// under "Anchor". A missing path throws here.
        /// </summary>
        void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            tip1 = transform.Find("Anchor/Static" + "/" + "Tip1").GetComponent<UILabel>();
            tip2 = transform.Find("Anchor/Static" + "/" + "Tip2").GetComponent<UILabel>();

            list = transform.Find("Anchor/Positive" + "/" + "List");
            // The template is also the row the display methods find under the name "0", so it
            // doubles as the first visible row.
            node = list.Find("0");
            number = transform.Find("Anchor/Positive" + "/" + "Number").GetComponent<UILabel>();
            button = transform.Find("Anchor/Positive" + "/" + "Button");
            UIEventListener.Get(button.gameObject).onClick += OnButtonPositive;

            listOther = transform.Find("Anchor/Negative" + "/" + "List");
            nodeOther = listOther.Find("0");
            numberOther = transform.Find("Anchor/Negative" + "/" + "Number").GetComponent<UILabel>();
            buttonOther = transform.Find("Anchor/Negative" + "/" + "Button");
            UIEventListener.Get(buttonOther.gameObject).onClick += OnButtonOther;

            // The side names use the same two texts that DisPlayTip and the confirm dialogs use.
            transform.Find("Anchor/Positive/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_110);
            transform.Find("Anchor/Negative/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_120);
        }

        /// <summary>
        /// Destroys every child of each list except the one at index 0. Instantiated rows are
        /// reparented after the existing children, so they fall in the destroyed range.
        /// </summary>
        protected override void OnPreDestroy()
        {
            for (int i = list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(list.GetChild(i).gameObject);
            }

            for (int i = listOther.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(listOther.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Loads the background asynchronously. If the panel is gone by the time the callback runs,
        /// the texture is handed back to UnloadTexture instead of being kept.
        /// </summary>
        void Start()
        {
            base.Start();

            // 动态加载背景贴图
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate (UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    // this != null uses Unity's overloaded equality, which turns false once the
                    // panel has been destroyed.
                    if (m_dynaUsedTextures != null && this != null && this.transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        // 赋值贴图给UI
                        Transform textureNode = this.transform.FindChild("Anchor/Static/Texture");
                        if (textureNode != null)
                        {
                            UITexture uiTexture = textureNode.GetComponent<UITexture>();
                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
        }

        void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Both join buttons route their confirm here, so the request carries whichever campSelect
        /// the last press set.
        /// </summary>
        private void ComfirmBuyHandle(GameObject go)
        {
            Network.Messages.U2GS_SelectCamp Data = new Network.Messages.U2GS_SelectCamp();
            Data.m_camp = campSelect;
            Network.Networker.Instance.SendMessage(Data);
        }

        /// <summary>
        /// Rows are reused by their index name and only created when they are missing. Rows left
        /// over from a longer earlier list are hidden.
        /// </summary>
        public void DisplayPositiveList(List<Network.Messages.DarknessPlayerRank> ary, uint camp1Num, uint camp2Num)
        {
            // The template is hidden first. Because row "0" is found by name in the loop, it
            // reappears as the first row when there are entries and stays hidden for an empty or
            // null list.
            node.gameObject.SetActive(false);
            ulong playerRoleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            int index = 0;

            // Rows stack downward from the top of the clip region. Example: clip height 400 and
            // row height 40 give halfClipHeight 200 and startPos 180, so row 2 sits at 180 - 80 =
            // 100.
            float itemHeight = node.GetComponent<BoxCollider>().size.y;
            int halfClipHeight = (int)(list.GetComponent<UIPanel>().baseClipRegion.w / 2);
            float startPos = halfClipHeight - itemHeight / 2;

            for (int i = 0; ary != null && i < ary.Count; ++i)
            {
                Network.Messages.DarknessPlayerRank dt = ary[i];

                GameObject inst = null;
                // Existing rows are reused by name. A clone is made only when the name is missing,
                // and its scale is reset after reparenting.
                Transform child = list.Find(index.ToString());
                if (child == null)
                {
                    inst = Instantiate(node.gameObject) as GameObject;
                    child = inst.transform;
                    child.name = index.ToString();
                    child.parent = list;
                    child.localScale = Vector3.one;
                }

                child.localPosition = new Vector3(node.localPosition.x, startPos - itemHeight * index, 0f);
                child.gameObject.SetActive(true);

                UILabel rank = child.Find("Rank").GetComponent<UILabel>();
                UILabel name = child.Find("Name").GetComponent<UILabel>();
                UILabel value = child.Find("Value").GetComponent<UILabel>();

                // With two or more entries, the last one shows "---" instead of its rank. A single
                // entry keeps its rank.
                rank.text = ary.Count > 1 && i == ary.Count - 1 ? "---" : dt.m_rank.ToString();
                name.text = dt.m_roleName;
                value.text = dt.m_integral.ToString();

                // The local player's row is green and all others are white, matched by role ID.
                rank.color = (playerRoleID != dt.m_roleID) ? Color.white : Color.green;
                name.color = (playerRoleID != dt.m_roleID) ? Color.white : Color.green;
                value.color = (playerRoleID != dt.m_roleID) ? Color.white : Color.green;

                ++index;
            }

            // Hides leftover rows from a longer earlier list, stopping at the first missing name.
            for (int j = index; list.Find(j.ToString()) != null; ++j)
            {
                list.Find(j.ToString()).gameObject.SetActive(false);
            }

            // camp1Num and camp2Num are the two camps' headcounts. Camp 1 is green when it has more
            // members and red when it has fewer.
            if (camp1Num > camp2Num)
            {
                number.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_136);
                number.color = Color.green;
            }
            else if (camp1Num < camp2Num)
            {
                number.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_78);
                number.color = Color.red;
            }
            else
            {
                number.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_17);
                number.color = Color.white;
            }
        }

        /// <summary>
        /// Sets campSelect before the dialog opens. Cancel has no action, so nothing is sent,
        /// though campSelect keeps the value.
        /// </summary>
        private void OnButtonPositive(GameObject go)
        {
            campSelect = 1;

            ButtonInformation sureButton = new ButtonInformation();
            sureButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            sureButton.buttonDelegate = ComfirmBuyHandle;

            ButtonInformation closeButton = new ButtonInformation();
            closeButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            closeButton.buttonFunc = null;

            string desc = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.HardCoded_263923), Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_110));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, desc, sureButton, closeButton, 0, MsgPriority.Low, true);
        }

        /// <summary>
        /// Mirrors DisplayPositiveList for the other side's container and template.
        /// </summary>
        public void DisplayOtherList(List<Network.Messages.DarknessPlayerRank> ary, uint camp1Num, uint camp2Num)
        {
            nodeOther.gameObject.SetActive(false);
            ulong playerRoleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            int index = 0;

            float itemHeight = nodeOther.GetComponent<BoxCollider>().size.y;
            int halfClipHeight = (int)(listOther.GetComponent<UIPanel>().baseClipRegion.w / 2);
            float startPos = halfClipHeight - itemHeight / 2;

            for (int i = 0; ary != null && i < ary.Count; ++i)
            {
                Network.Messages.DarknessPlayerRank dt = ary[i];

                GameObject inst = null;
                Transform child = listOther.Find(index.ToString());
                if (child == null)
                {
                    inst = Instantiate(nodeOther.gameObject) as GameObject;
                    child = inst.transform;
                    child.name = index.ToString();
                    child.parent = listOther;
                    child.localScale = Vector3.one;
                }

                child.localPosition = new Vector3(nodeOther.localPosition.x, startPos - itemHeight * index, 0f);
                child.gameObject.SetActive(true);

                UILabel rank = child.Find("Rank").GetComponent<UILabel>();
                UILabel name = child.Find("Name").GetComponent<UILabel>();
                UILabel value = child.Find("Value").GetComponent<UILabel>();

                rank.text = ary.Count > 1 && i == ary.Count - 1 ? "---" : dt.m_rank.ToString();
                name.text = dt.m_roleName;
                value.text = dt.m_integral.ToString();

                rank.color = (playerRoleID != dt.m_roleID) ? Color.white : Color.green;
                name.color = (playerRoleID != dt.m_roleID) ? Color.white : Color.green;
                value.color = (playerRoleID != dt.m_roleID) ? Color.white : Color.green;

                ++index;
            }

            for (int j = index; listOther.Find(j.ToString()) != null; ++j)
            {
                listOther.Find(j.ToString()).gameObject.SetActive(false);
            }

            // The comparison is reversed from the positive side, so this label is green when camp
            // 2 has more members.
            if (camp1Num < camp2Num)
            {
                numberOther.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_136);
                numberOther.color = Color.green;
            }
            else if (camp1Num > camp2Num)
            {
                numberOther.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_78);
                numberOther.color = Color.red;
            }
            else
            {
                numberOther.text = Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_17);
                numberOther.color = Color.white;
            }
        }

        /// <summary>
        /// Same flow as OnButtonPositive, with camp 2 and the other side's name in the dialog.
        /// </summary>
        private void OnButtonOther(GameObject go)
        {
            campSelect = 2;

            ButtonInformation sureButton = new ButtonInformation();
            sureButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            sureButton.buttonDelegate = ComfirmBuyHandle;

            ButtonInformation closeButton = new ButtonInformation();
            closeButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            closeButton.buttonFunc = null;

            string desc = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.HardCoded_263923), Locale.TextManager.GetText_S(Locale.TextDef.DarkLandGroupPanel_120));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, desc, sureButton, closeButton, 0, MsgPriority.Low, true);
        }
    }
}
