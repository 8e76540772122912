/*
 * Shows the pet spirit screen for the level held in MAndPManager's PetSpiriteInfo, with a
 * rotatable 3D model, a point progress bar with the level, a list of stat bonuses and a grid of
 * skill icons, all read from that level's PetFairyLevel row. Awake caches the widgets, switches
 * the UI to the 3D camera, subscribes PetSpirite to the MountAndPet signal and draws once.
 * OnDestroy removes the clones, unloads the model, restores the camera and unsubscribes. Each
 * signal redraws all three parts, and turning on the sibling Spirite toggle sends a query to the
 * server.
 */
using UnityEngine;

namespace MountAndPet
{
    public class PetSpiritePanel : MonoBehaviour
    {
        /// <summary>
        /// Parent under which the loaded preview model is placed; DisplayDiamond destroys all of
        /// its children before each load.
        /// </summary>
        private Transform m_model;
        /// <summary>
        /// Model instance from GameAssetsLoader, kept only when a level row exists; it must be
        /// released through Unload, not Destroy.
        /// </summary>
        private Transform m_loadModel;
        private UISlider m_slider;
        private UILabel m_valueLable;
        private UILabel m_level;
        private Transform m_list;
        /// <summary>
        /// Template row. Its name is "0", so Find("0") returns the template itself and it serves as
        /// the first row, while later rows are clones.
        /// </summary>
        private Transform m_node;
        private Transform m_listSkill;
        private Transform m_nodeSkill;

        void Awake()
        {
            // Transform.Find also reaches inactive children, so the templates are found after they
            // have been hidden.
            m_list = transform.Find("Property/Proper/List");
            m_node = transform.Find("Property/Proper/List/0");
            m_node.gameObject.SetActive(false);

            m_listSkill = transform.Find("Property/Skill/List");
            m_nodeSkill = transform.Find("Property/Skill/List/0");
            m_nodeSkill.gameObject.SetActive(false);

            //关闭场景改为3D相机
            Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);


            UIEventListener.Get(transform.Find("Preview/Colider").gameObject).onDrag = OnDrag;

            m_model         = transform.Find("Preview/Model");
            m_slider        = transform.Find("Preview/Slider").GetComponent<UISlider>();
            m_valueLable    = transform.Find("Preview/Slider/Value").GetComponent<UILabel>();
            m_level         = transform.Find("Preview/Slider/Level/value").GetComponent<UILabel>();
            m_valueLable.text = string.Empty;
            m_level.text = string.Empty;

            // Registered on a sibling of this panel's parent, so the toggle's owner must already
            // exist when Awake runs.
            transform.parent.Find("Option/Spirite").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChangeToggle));

            // Balanced by the removal in OnDestroy; without it the signal would keep calling into
            // a destroyed panel.
            Game.Sig.MountAndPet.slot_PetSpirite += PetSpirite;

            PetSpirite();
        }

        void OnDestroy()
        {
            // Stops at index 1 so that child 0, the template, is kept.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            for (int i = m_listSkill.childCount - 1; i > 0; i--)
            {
                Destroy(m_listSkill.GetChild(i).gameObject);
            }
            if (m_loadModel != null)
            {
                PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
            }
            //关闭场景改为2D相机
            Singleton<Common.UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);

            Game.Sig.MountAndPet.slot_PetSpirite -= PetSpirite;
        }


        //打开时检查是否需要请求服务器
        void OnChangeToggle()
        {
            // UIToggle.current is the toggle raising the event; the query is sent only when it
            // turns on, not when it turns off.
            if (UIToggle.current.value)
            {
                var query = new Network.Messages.U2GS_QueryPetFairyInfo();
                Network.Networker.Instance.SendMessage(query);
            }
        }


        void PetSpirite()
        {
            DisplayAttribute();
            DisplaySkill();
            DisplayDiamond();
        }

        /// <summary>
        /// Lists the stat bonuses of the current level, with level 0 when no spirit info exists
        /// yet.
        /// </summary>
        void DisplayAttribute()
        {
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)
            {
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }
            Common.DataTable bouns = null;
            Database.PetFairyLevel infoModel = Database.PetFairyLevel.Get(level);
            if (infoModel != null)
            {
                bouns = infoModel.Bouns;
            }

            m_node.gameObject.SetActive(false);

            // Rows are spaced by the template collider's height and start at the top of the clip
            // region. With a clip height of 300 and a row of 50, row 0 sits at y=125, row 1 at 75
            // and row 2 at 25.
            float nodeH = m_node.GetComponent<BoxCollider>().size.y;
            Vector4 rect = m_list.GetComponent<UIPanel>().baseClipRegion;
            float drawPosY = (rect.w - nodeH) / 2f;

            int attributeNumber = 0;
            for (int i = 0; bouns != null && i < bouns.GetArrayCount(); i++)
            {
                var propAttribute = bouns.GetTable(i);
                // Each bonus entry needs at least three values: battle prop id, amount, and a
                // third value that is passed as true only when it equals 1. Shorter entries and
                // unknown prop ids are skipped without using up a row index.
                if (propAttribute == null || propAttribute.GetArrayCount() < 3) continue;

                Database.BattlePropInfo props = Database.BattlePropInfo.Get(propAttribute.GetInteger(0));
                if (props == null) continue;

                Transform node = m_list.Find(attributeNumber.ToString());
                if (node == null)
                {
                    var go = Instantiate(m_node.gameObject) as GameObject;
                    node = go.transform;
                    node.name = attributeNumber.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }
                node.localPosition = new Vector3(m_node.localPosition.x, drawPosY - nodeH * attributeNumber, 0f);
                node.gameObject.SetActive(true);

                node.Find("Label").GetComponent<UILabel>().text = props.desc;
                node.Find("Value").GetComponent<UILabel>().text = UIData.GetAttributrInfo(props.display, (float)propAttribute.GetNumber(1), propAttribute.GetNumber(2) == 1);
                attributeNumber++;
            }

            // Removes rows left over from a longer earlier list. It keeps at least child 0, the
            // template, which stays hidden when no row was drawn.
            for (int i = m_list.childCount - 1, count = Mathf.Max(attributeNumber, 1); i >= count; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }


            UIScrollView scrollView = m_list.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Fills the skill grid. Skills from the "skill" column come first, then those from
        /// "skill1", and both share one running index, so the second group continues the grid.
        /// </summary>
        void DisplaySkill()
        {
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)
            {
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }
            Common.DataTable skills = null;
            Common.DataTable skillsOther = null;
            Database.PetFairyLevel infoModel = Database.PetFairyLevel.Get(level);
            if (infoModel != null)
            {
                skills = infoModel.skill;
                skillsOther = infoModel.skill1;
            }
            int skillNumber = 0;

            m_nodeSkill.gameObject.SetActive(false);
            Vector3 size = m_nodeSkill.GetComponent<BoxCollider>().size;
            Vector4 rect = m_listSkill.GetComponent<UIPanel>().baseClipRegion;
            float width = size.x;
            float height = size.y;
            // drawX puts column 0 at the left edge of the clip region. With a clip width of 500
            // and cells of 100, columns fall at -200, -100, 0, 100 and 200.
            float drawX = (width - rect.z) / 2f, drawY = (rect.w - height) / 2f;

            for (int i = 0; skills != null && i < skills.GetArrayCount(); i++)
            {
                SkillNode s = new SkillNode();
                s.SkillID = skills.GetInteger(i);
                // The opening level is set to the current level, so these skills always count as
                // open and their Hide overlay stays off.
                s.OpenLv = level;

                Transform node = m_listSkill.Find(skillNumber.ToString());
                if (node == null)
                {
                    var go = Instantiate(m_nodeSkill.gameObject) as GameObject;
                    node = go.transform;
                    node.name = skillNumber.ToString();
                    node.parent = m_listSkill;
                    node.localScale = Vector3.one;
                }
                // Five cells per row. Index 7 goes to column 2 of row 1, that is x = drawX +
                // 2*width and y = drawY - height.
                node.localPosition = new Vector3(drawX + (skillNumber % 5) * width, drawY - (skillNumber / 5) * height, 0f);
                node.gameObject.SetActive(true);

                node.FindChild("Hide").gameObject.SetActive(level < s.OpenLv);
                Database.Skill skill = Database.Skill.Get(s.SkillID);
                if (skill != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, node.FindChild("Icon").GetComponent<UISprite>(), skill.SkillIcon.ToString());
                }
                // Stores the SkillNode on the cell so OnSelected can read back its id and opening
                // level.
                Common.UICustomDataHolder.Get(node.gameObject).data = s;
                UIEventListener.Get(node.gameObject).onClick = OnSelected;
                skillNumber++;
            }

            for (int i = 0; skillsOther != null && i < skillsOther.GetArrayCount(); i++)
            {
                var table = skillsOther.GetTable(i);
                SkillNode s = new SkillNode();
                // Each skill1 entry is a pair of skill id and opening level. An entry with fewer
                // than two values still gets a cell, with both fields left at 0.
                if (table != null && table.GetArrayCount() >= 2)
                {
                    s.SkillID = table.GetInteger(0);
                    s.OpenLv = table.GetInteger(1);
                }

                Transform node = m_listSkill.Find(skillNumber.ToString());
                if (node == null)
                {
                    var go = Instantiate(m_nodeSkill.gameObject) as GameObject;
                    node = go.transform;
                    node.name = skillNumber.ToString();
                    node.parent = m_listSkill;
                    node.localScale = Vector3.one;
                }
                node.localPosition = new Vector3(drawX + (skillNumber % 5) * width, drawY - (skillNumber / 5) * height, 0f);
                node.gameObject.SetActive(true);

                // The Hide overlay marks skills whose opening level is above the current level.
                node.FindChild("Hide").gameObject.SetActive(level < s.OpenLv);
                Database.Skill skill = Database.Skill.Get(s.SkillID);
                if (skill != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, node.FindChild("Icon").GetComponent<UISprite>(), skill.SkillIcon.ToString());
                }
                Common.UICustomDataHolder.Get(node.gameObject).data = s;
                UIEventListener.Get(node.gameObject).onClick = OnSelected;
                skillNumber++;
            }
            
            for (int i = m_listSkill.childCount - 1, count = Mathf.Max(skillNumber, 1); i >= count; i--)
            {
                Destroy(m_listSkill.GetChild(i).gameObject);
            }

            UIScrollView scrollView = m_listSkill.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Draws the point bar and the level, then reloads the preview model for the current level.
        /// </summary>
        void DisplayDiamond()
        {
            int point = 0;
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)
            {
                point = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_point;
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }

            Database.PetFairyLevel infoModel = Database.PetFairyLevel.Get(level);
            Database.PetFairyLevel infoModelNext = Database.PetFairyLevel.Get(level + 1);
            // At the last level no next row exists, so the bar falls back to the current level's
            // requirement. With 30 points against 60 needed, the label shows both numbers and the
            // slider is 0.5.
            if (infoModelNext == null) infoModelNext = infoModel;

            int pointNeed = 0;
            if (infoModelNext != null) pointNeed = infoModelNext.point;
            m_valueLable.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.PetFairyNextSlider), point, pointNeed);
            m_slider.value = (float)point / (float)pointNeed;
            m_level.text = level.ToString();


            //模型
            if(m_loadModel != null)
            {
                PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
            }
            m_loadModel = null;
            // Clears anything else left under the model parent, including a model that was loaded
            // but not kept.
            for (int i = m_model.childCount - 1; i >= 0; i--)
            {
                Destroy(m_model.GetChild(i).gameObject);
            }

            // D1 pads to at least one digit, so Model_G 3 gives "elf_3". With no level row, index
            // 0 is used.
            string path = string.Format("Prefab/role/elf/elf_{0:D1}", (infoModel == null ? 0 : infoModel.Model_G));
            var unit = PelroTo.GameAssetsLoader.LoadModelFromFile(path);
            // The loaded unit is set up only when a level row exists, because its scale and height
            // come from that row.
            if (unit && infoModel != null)
            {
                m_loadModel = (Transform)unit;
                Xft.XffectComponent[] asArray = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < asArray.Length; ++i)
                {
                    if (asArray[i] != null)
                        asArray[i].MyCamera = Singleton<Common.UIManager>.Instance.Camera3D;
                }


                m_loadModel.parent = m_model;
                // Scale comes from the row's effects_G times a fixed factor, and height from
                // modelY. The model is turned 180 degrees about Y.
                float scale = 384f * infoModel.effects_G;
                m_loadModel.localPosition = new Vector3(0, infoModel.modelY, 0);
                m_loadModel.localScale = scale * Vector3.one;
                m_loadModel.localRotation = Quaternion.Euler(0, 180, 0);
                // The UIRole layer and the reset materials make the model render in the UI
                // camera's view.
                NGUITools.SetLayer(m_loadModel.gameObject, PelroTo.LayerUtils.UIRole);
                MAndPInfoBasePanel.ResetMaterials(m_loadModel);

                var anim = m_loadModel.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("move");
                }
            }
        }

        /// <summary>
        /// Data attached to each skill cell: the skill id and the level at which it opens.
        /// </summary>
        public class SkillNode
        {
            public int SkillID;
            public int OpenLv;
        }

        void OnSelected(GameObject go)
        {
            int level = 0;
            if (Singleton<MAndPManager>.Instance.PetSpiriteInfo != null)
            {
                level = Singleton<MAndPManager>.Instance.PetSpiriteInfo.m_level;
            }

            SkillNode node = Common.UICustomDataHolder.Get(go).data as SkillNode;
            if (node != null)
            {
                // Skills whose opening level is at or below the current level get the active text.
                // The others get the opening-level text filled with that level.
                string text = (node.OpenLv <= level) ? Locale.TextManager.GetText_S(Locale.TextDef.PetFairy_Active) : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.PetFairyDetail_OpenLv), node.OpenLv);
                SkillDetailPanel.Open(node.SkillID, text, go, 0);
            }
        }

        void OnDrag(GameObject go, Vector2 delta)
        {
            if (m_loadModel != null)
            {
                // Half a degree per pixel, against the drag direction. A 40-pixel drag to the
                // right turns the model by -20 degrees.
                m_loadModel.Rotate(0, -delta.x / 2f, 0);
            }
        }
    }
}
