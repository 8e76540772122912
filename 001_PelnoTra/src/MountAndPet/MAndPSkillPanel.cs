/*
 * Lists one pet's skills inside a larger panel and offers an upgrade button. OnUpdatePet stores
 * the pet, rebuilds the list and shows Update only for a lit, non-special pet; the button opens
 * RideablePetSkillUpPanel with the stored pet. Rows are named by index: child "0" is the row that
 * gets cloned and also serves as the first row, later rows are reused or created, call-pet skills
 * are skipped, and rows past the new count are destroyed. Each row shows lock state, quality
 * colour, level, a passive tag, and the icon, name and description from the Skill table.
 */
namespace MountAndPet
{
    using UnityEngine;
    using Network.Messages;
    using Common;
    using Goods;
    using Database;

    public class MAndPSkillPanel : MonoBehaviour
    {
        private MAPNode m_data;

        private Transform m_list;
        private Transform m_node;
        private float m_firstNodeY;

        private Transform m_updateButton;


        public void OnUpdatePet(MAPNode info)
        {
            m_data = info;
            OnUpdateListAll(m_data);

            // A null pet hides the button.
            m_updateButton.gameObject.SetActive(m_data != null && m_data.IsLight && !m_data.IsSpecial);
        }

        void Awake()
        {
            m_list = transform.Find("List");
            m_node = transform.Find("List/0");
            m_firstNodeY = m_node.localPosition.y;

            m_updateButton = transform.Find("Update");

            UIEventListener.Get(m_updateButton.gameObject).onClick += this.OnButtonUpdate;
        }

        void OnDestroy()
        {
            // The loop stops above index 0, so the first child is left for Unity to destroy with
            // the list.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
        }

        private void OnUpdateListAll(MAPNode data)
        {
            int count = 0;
            // The row that gets cloned is hidden first and only reappears if at least one skill is
            // shown, because count 0 finds it again by name.
            m_node.gameObject.SetActive(false);
            BoxCollider collider = m_node.GetComponent<BoxCollider>();

            // A null pet leaves count at 0, so the list ends up empty.
            for (int i = 0; data != null && i < data.SkillList.Count; i++)
            {
                PetSkillBaseInfo info = data.SkillList[i];
                if (info.m_petSkillType == PetSkillType.CallPetType) //召唤技能不在列表
                {
                    continue;
                }
                // count only moves for shown skills, so skipped call-pet skills leave no gap in
                // row names or positions.
                Transform t = m_list.Find(count.ToString());
                if (t == null)
                {
                    GameObject go = Instantiate(m_node.gameObject) as GameObject;
                    t = go.transform;
                    t.name = count.ToString();
                    t.parent = m_list;
                    t.localScale = Vector3.one;
                }

                // Rows stack downward by the collider height; with first y 0 and height 100, the
                // third row (count 2) sits at -200.
                t.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - collider.size.y * count, 0);
                t.gameObject.SetActive(true);


                var   lock_ = t.transform.Find("Lock");
                var lockDes = t.transform.Find("LockDes").GetComponent<UILabel>();

                // Skill index 0 is never shown locked; others show the lock while
                // m_petSkillIsUnlock is 0.
                t.transform.Find("Lock").gameObject.SetActive( info.m_petSkillIsUnlock == 0 && info.m_petSkillIndex > 0);
                lockDes.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TEXT_MOUNT_UNLOCK), info.m_petSkillIndex);
                int reLvl = 0;
                if(MAndPInfoBasePanel.GetPetSkillReleaseLevel(data.ID, info.m_petSkillIndex, ref reLvl))
                {
                    // When a release level is found it replaces the index in the text, halved by
                    // integer division: 10 shows 5, 7 shows 3.
                    lockDes.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TEXT_MOUNT_UNLOCK), reLvl/2);
                }
                lockDes.gameObject.SetActive( info.m_petSkillIsUnlock == 0 && info.m_petSkillIndex > 0);
                // Puts the lock icon to the left of the label, offset by the label's width.
                lock_.localPosition = new Vector3(lockDes.transform.localPosition.x-lockDes.width, lock_.localPosition.y);

                // Quality stays 0 unless this is a normal skill with a PetSkill row.
                int quality = 0;
                if (info.m_petSkillType == PetSkillType.NormalType)
                {
                    PetSkill dataBase = PetSkill.Get((int)info.m_petSkillId);
                    if (dataBase != null)
                    {
                        quality = dataBase.Quality;
                    }
                }

                UISprite back = t.transform.Find("IconBack").GetComponent<UISprite>();
                back.color = GoodsValue.GetColor(quality);

                UILabel level = t.transform.Find("Level").GetComponent<UILabel>();
                level.text = info.m_petSkillLv.ToString();
                // The level label shows only for normal skills above level 0.
                level.gameObject.SetActive(info.m_petSkillType == PetSkillType.NormalType && info.m_petSkillLv != 0);


                var type = t.transform.Find("Type").GetComponent<UILabel>();
                type.gameObject.SetActive( info.m_petSkillType == PetSkillType.PassivityType );
                // Shown only for passive skills; index 0 picks the TEXT_MOUNT_STATE text and any
                // other index picks TEXT_MOUNTANDPET_STATE_3.
                type.text = info.m_petSkillIndex != 0 ?
                    Locale.TextManager.GetText_S( Locale.TextDef.TEXT_MOUNTANDPET_STATE_3)
                    : Locale.TextManager.GetText_S(Locale.TextDef.TEXT_MOUNT_STATE);

                Database.Skill skill = Database.Skill.Get((int)info.m_petSkillId);
                if (skill != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, t.transform.Find("Icon").GetComponent<UISprite>(), skill.SkillIcon.ToString());
                    t.transform.Find("Name").GetComponent<UILabel>().text = skill.SkillName;
                    // A SkillInfo of "0" counts as no description, and the level feeds the value
                    // substitution.
                    t.transform.Find("Des").GetComponent<UILabel>().text = SkillPanelLogic.NewReplaceString(skill.SkillInfo == "0" ? string.Empty : skill.SkillInfo, skill.SkillData, info.m_petSkillLv, 0);
                }
                ++count;
            }

            // Destroys rows from the end down to max(count, 1), so the first row always survives;
            // with 5 rows and count 3, rows 4 and 3 go.
            for (int i = m_list.childCount - 1, iEnd = Mathf.Max(count, 1); i >= iEnd; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }

            UIScrollView scrollView = m_list.GetComponent<UIScrollView>();
            // Puts the scroll view back to its start after rows change.
            scrollView.ResetPosition();
        }
        private void OnButtonUpdate(GameObject go)
        {
            RideablePetSkillUpPanel.Open(m_data);
        }
    }
}
