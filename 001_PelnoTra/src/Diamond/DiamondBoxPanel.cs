/*
 * Panel page showing the combined effect of the player's equipped gems: a sorted property list, a
 * 3D model chosen by the total gem value with a slider toward the next level, and the skills
 * unlocked at the current or next level. Turning on the sibling "Option/box" toggle runs
 * OnChangeToggle, which collects properties and total value, fills the attribute list, loads the
 * model (setting m_curLevel) and last fills the skill row that reads m_curLevel. Dragging rotates
 * the model, and clicking a skill opens its detail panel. Rows are cloned from a template child
 * named "0" and reused by name on later refreshes.
 */
using Common;
using Database;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;


namespace Diamond
{
    public class DiamondBoxPanel : MonoBehaviour
    {
        private Transform m_list;
        private Transform m_node;
        /// <summary>
        /// Y of the template row; row n sits n collider heights below it.
        /// </summary>
        private float m_firsetNodeY;

        private Transform m_prosBack;   //背景

        private Transform m_model; //模型    
        /// <summary>
        /// Loaded model instance, unloaded through GameAssetsLoader before a new load and on
        /// destroy.
        /// </summary>
        private Transform m_loadModel; //加载模型

        private UISlider m_slider; //滑动条
        private UILabel m_valueLable;   //滑动条的数据
        private UILabel m_level;      //等级

        private Transform m_listSkill;
        private Transform m_nodeSkill;
        /// <summary>
        /// X of the template skill node; node n sits n collider widths to its right.
        /// </summary>
        private float m_firstNodeSkillX;

        private UIToggle m_nextToggle;
        private UIToggle m_curToggle;
        /// <summary>
        /// Format taken from the value label's authored text, filled with the current total and the
        /// target value.
        /// </summary>
        private string m_valueStr = string.Empty;

        private List<GemProperty> m_propertyAry = new List<GemProperty>();  //将宝石 分解后的属性集合

        /// <summary>
        /// Sum of per-gem values from GorgeousAry, which decides the model level.
        /// </summary>
        private int m_diamondValue = 0; //宝石总的价值

        /// <summary>
        /// Index into ModelInfoAry set by DisplayDiamond and read by DisplaySkill and OnSelected.
        /// </summary>
        private int m_curLevel = 0;

        void Awake()
        {
            // The page refreshes on this toggle's changes, and OnChangeToggle acts only when it
            // turns on.
            transform.parent.Find("Option/box").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChangeToggle));

            m_list = transform.Find("Property/Proper/List");
            m_node = transform.Find("Property/Proper/List/0");
            m_firsetNodeY = m_node.localPosition.y;
            m_prosBack = transform.Find("Property/Proper/bg");

            m_listSkill = transform.Find("Property/Skill/List");
            m_nodeSkill = transform.Find("Property/Skill/List/0");
            m_firstNodeSkillX = m_nodeSkill.localPosition.x;

            m_nextToggle = transform.Find("Property/Skill/Option/Next").GetComponent<UIToggle>();
            m_curToggle = transform.Find("Property/Skill/Option/Cur").GetComponent<UIToggle>();
            UIEventListener.Get(m_curToggle.gameObject).onClick = DisplaySkill;
            UIEventListener.Get(m_nextToggle.gameObject).onClick = DisplaySkill;

            // Opens the 3D camera for the model preview, which OnDestroy closes again.
            Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
            UIEventListener.Get(transform.Find("Preview/Colider").gameObject).onDrag = OnDrag;
            m_model = transform.Find("Preview/Model");

            m_slider = transform.Find("Preview/Slider").GetComponent<UISlider>();
            m_valueLable = transform.Find("Preview/Slider/Value").GetComponent<UILabel>();
            m_level = transform.Find("Preview/Slider/Level/value").GetComponent<UILabel>();

            // Keeps the authored text as a format and blanks the label until data is shown.
            m_valueStr = m_valueLable.text;
            m_valueLable.text = string.Empty;
            m_level.text = string.Empty;
        }

        void OnDestroy()
        {
            m_propertyAry.Clear();
            // Stops above index 0, so child 0 is kept and only the children after it are
            // destroyed.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            for (int i = m_listSkill.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_listSkill.GetChild(i).gameObject);
            }

            if (m_loadModel != null)
            {
                PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
            }

            Singleton<UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
        }

        void OnChangeToggle()
        {
            if (UIToggle.current.value)
            {
                // Order matters: DisplaySkill reads m_curLevel, which DisplayDiamond sets from the
                // total that GetDiamondPropety builds.
                GetDiamondPropety();
                DisplayAttribute();
                DisplayDiamond();
                DisplaySkill(null);
            }
        }

        void GetDiamondPropety()
        {
            m_propertyAry.Clear();
            m_diamondValue = 0;
            var ary = Singleton<DiamondManager>.Instance.DiamondAry;
            int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

            for (int j = 0; j < ary.Count; ++j)
            {
                var diamond = ary[j];
                // Entries with UID 0 are skipped, as are those whose ID has no Item record.
                if (diamond.UID == 0)
                    continue;

                Database.Item item = Database.Item.Get((int)diamond.ID);
                if (item == null)
                    continue;


                DiamondManager.SetDiamondProperty(m_propertyAry, diamond.Index, item.useParam3, career);

                // useParam3 from 1 to 10 indexes GorgeousAry at useParam3 - 1, so 3 adds
                // GorgeousAry[2], while values above 10 add nothing to the total.
                if (item.useParam3 <= 10)
                {
                    m_diamondValue += Singleton<DiamondManager>.Instance.GorgeousAry[item.useParam3 - 1];
                }
            }

            m_propertyAry.Sort(new DiamondManager.DiamondComparer());

        }

        /// <summary>
        /// 显示属性
        /// </summary>
        void DisplayAttribute()
        {
            int index = 0;
            // The template is also row "0": it is hidden first and shown again only if at least
            // one property gets a row.
            m_node.gameObject.SetActive(false);
            BoxCollider boxCollider = m_node.GetComponent<BoxCollider>();
            for (int i = 0; i < m_propertyAry.Count; i++)
            {
                var diamService = m_propertyAry[i];
                // Zero values and properties without a BattlePropInfo record get no row and do not
                // advance index.
                if (diamService.m_value == 0)
                    continue;
                Database.BattlePropInfo battleProp = Database.BattlePropInfo.Get(diamService.m_property);
                if (battleProp == null)
                    continue;

                Transform trans = m_list.Find(index.ToString());
                if (trans == null)
                {
                    GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    trans = go.transform;
                    trans.name = index.ToString();
                    trans.parent = m_list;
                    trans.localScale = Vector3.one;
                }
                // Row n is placed n collider heights below the first, so a height of 30 puts row 2
                // at firstY - 60.
                trans.localPosition = new Vector3(m_node.localPosition.x, m_firsetNodeY - boxCollider.size.y * index, 0);
                trans.gameObject.SetActive(true);
                // m_target 1 shows the description alone, and any other target prefixes it with
                // the Bag_Text_1 text.
                trans.Find("Label").GetComponent<UILabel>().text = (diamService.m_target == 1 ? string.Empty : Locale.TextManager.GetText_S(Locale.TextDef.Bag_Text_1)) + battleProp.desc;
                // The last argument passes the inverse of m_isPlus.
                trans.Find("Value").GetComponent<UILabel>().text = UIData.GetAttributrInfo(battleProp.display, diamService.m_value, !diamService.m_isPlus);
                index++;
            }

            // Removes rows left from an earlier, longer list, and the bound Max(index, 1) never
            // destroys child 0, even when nothing is shown.
            for (int i = m_list.childCount - 1; i >= System.Math.Max(index, 1); i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
            // The background appears only when no row was filled.
            m_prosBack.gameObject.SetActive(index <= 0);

            UIScrollView scrollView = m_list.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
        }

        void DisplaySkill(GameObject go)
        {
            // Next level index clamped to the last ModelInfoAry entry; at the top level cur equals
            // m_curLevel and the Next toggle is hidden.
            int cur = m_curLevel + 1;
            cur = System.Math.Min(cur, Singleton<DiamondManager>.Instance.ModelInfoAry.Count - 1);
            m_nextToggle.gameObject.SetActive(cur != m_curLevel);
            bool _isCurrent = true;
            int _level = m_curLevel;

            // Only a click on the object named "Next" shows the next level; a null go from
            // OnChangeToggle or a Cur click shows the current one.
            if (go != null && go.name == "Next" && cur != m_curLevel)
            {
                _isCurrent = false;
                _level = cur;
            }

            m_curToggle.value = _isCurrent;
            var list = Singleton<DiamondManager>.Instance.AllSkills;
            ModelInfo modelInfo = Singleton<DiamondManager>.Instance.ModelInfoAry[_level];
            int index = 0;
            m_nodeSkill.gameObject.SetActive(false);
            BoxCollider boxCollider = m_nodeSkill.GetComponent<BoxCollider>();
            for (int i = 0; i < list.Count; i++)
            {
                var diamService = list[i];

                // Skills are matched to the level by comparing openLv with the model's m_id, not
                // its list index.
                if (diamService.openLv != modelInfo.m_id)
                    continue;

                int id = diamService.skillId;

                Transform trans = m_listSkill.Find(index.ToString());
                if (trans == null)
                {
                    GameObject skillNode = GameObject.Instantiate(m_nodeSkill.gameObject) as GameObject;
                    trans = skillNode.transform;
                    trans.name = index.ToString();
                    trans.parent = m_listSkill;
                    trans.localScale = Vector3.one;
                }
                // Node n sits n collider widths to the right of the first on the same row.
                trans.localPosition = new Vector3(m_firstNodeSkillX + index * boxCollider.size.x, m_nodeSkill.localPosition.y, 0);
                trans.gameObject.SetActive(true);
                trans.FindChild("Hide").gameObject.SetActive(false);
                Database.Skill skill = Skill.Get(id);
                if (skill != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, trans.FindChild("Icon").GetComponent<UISprite>(), skill.SkillIcon.ToString());
                }

                UIEventListener listener = UIEventListener.Get(trans.gameObject);
                // The skill record rides on the listener so OnSelected can read it back from the
                // clicked object.
                listener.parameter = diamService;
                UIEventListener.Get(trans.gameObject).onClick = OnSelected;
                index++;
            }

            for (int i = m_listSkill.childCount - 1; i >= System.Math.Max(index, 1); i--)
            {
                GameObject.Destroy(m_listSkill.GetChild(i).gameObject);
            }

            UIScrollView scrollView = m_listSkill.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// 选中一个宝石技能
        /// </summary>
        void OnSelected(GameObject go)
        {
            UIEventListener listener = go.GetComponent<UIEventListener>();
            DiamondSkill skill = listener.parameter as DiamondSkill;
            if (skill != null)
            {
                ModelInfo cur = Singleton<DiamondManager>.Instance.ModelInfoAry[m_curLevel];
                // A skill of the current level gets Diamond_Text_10; one of another level shows
                // "Lv", its openLv and Diamond_Text_12.
                string str = (cur.m_id == skill.openLv ? Locale.TextManager.GetText_S(Locale.TextDef.Diamond_Text_10) : ("Lv" + skill.openLv + Locale.TextManager.GetText_S(Locale.TextDef.Diamond_Text_12)));
                SkillDetailPanel.Open(skill.skillId, str, go, 0);
            }
        }

        /// <summary>
        /// 显示宝石模型
        /// </summary>
        private void DisplayDiamond()
        {
            ModelInfo modelinfo = null;
            var list = Singleton<DiamondManager>.Instance.ModelInfoAry;
            // Walks the levels in order, keeps the last one whose m_value the total reaches and
            // stops at the first it does not: with thresholds 0, 100, 300 and a total of 150,
            // m_curLevel becomes 1.
            m_curLevel = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (m_diamondValue >= list[i].m_value)
                {
                    m_curLevel = i;
                    modelinfo = list[i];
                }
                else
                {
                    break;
                }
            }

            // No level reached makes the value count as the first level.
            if (modelinfo == null)
            {
                m_curLevel = 0;
                modelinfo = list[m_curLevel];
            }
            int targetValue = 0;

            // The target is the next level's value, or the last level's at the top: level 1 with
            // thresholds 0, 100, 300 gives 300 and a slider of 150 / 300 = 0.5.
            targetValue = list[(m_curLevel + 1 <= list.Count - 1) ? m_curLevel + 1 : list.Count - 1].m_value;
            m_valueLable.text = string.Format(m_valueStr, m_diamondValue, targetValue);
            m_slider.value = (float)m_diamondValue / (float)targetValue;
            m_level.text = modelinfo.m_id.ToString();
            if (m_loadModel != null)
            {
                PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
            }
            m_loadModel = null;

            // Clears anything still under the model parent before the new load.
            for (int i = m_model.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_model.GetChild(i).gameObject);
            }

            // {0:D1} writes the model index as a decimal of at least one digit.
            string name = string.Format("Prefab/role/elf/elf_{0:D1}", modelinfo.m_modelIndex);

            PelroTo.ResHolder holder = PelroTo.GameAssetsLoader.LoadModelFromFile(name);
            // If the holder tests false, no model is placed and the preview stays empty.
            if (holder)
            {
                this.m_loadModel = (Transform)holder;
                Xft.XffectComponent[] xffectCmpArr = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < xffectCmpArr.Length; i++)
                {
                    if (xffectCmpArr[i] != null)
                    {
                        // Points each effect at the 3D UI camera used for the preview.
                        xffectCmpArr[i].MyCamera = Singleton<UIManager>.Instance.Camera3D;
                    }
                }
                this.m_loadModel.parent = m_model;
                // Scale is m_scale times 384, so 0.5 gives 192 on each axis.
                float scale = 384f * modelinfo.m_scale;
                this.m_loadModel.localPosition = new Vector3(0, modelinfo.m_height, 0);
                this.m_loadModel.localScale = scale * Vector3.one;

                this.m_loadModel.localRotation = Quaternion.Euler(0, 180f, 0);

                // The model goes onto the UIRole layer and gets its materials reset through the
                // mount-and-pet panel helper.
                NGUITools.SetLayer(m_loadModel.gameObject, LayerUtils.UIRole);
                MountAndPet.MAndPInfoBasePanel.ResetMaterials(m_loadModel);

                UnityEngine.Animation animation = m_loadModel.GetComponent<UnityEngine.Animation>();
                if (animation != null)
                {
                    animation.wrapMode = WrapMode.Loop;
                    animation.Play("move");
                }
            }
        }

        //拖动旋转
        void OnDrag(GameObject go, Vector2 delta)
        {
            if (m_loadModel != null)
            {
                // A horizontal drag turns the model about Y by half the delta in the opposite
                // direction, so dragging 20 units right turns it -10 degrees.
                m_loadModel.Rotate(0, -delta.x / 2f, 0);
            }
        }
    }
}
