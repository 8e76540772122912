/*
 * Shows a short-lived popup of reward icons from the daily-task row that matches the local
 * player's level. Open either finds the panel through the UI manager or opens a new one, so
 * callers always get one instance back. Awake caches the reward container and fills it, and
 * reopening refills it through InitPanel. Both Awake and Open set m_initTime. Update then closes
 * the panel once m_waitTime seconds have passed since that time.
 */
using UnityEngine;
using Database;
namespace NewMission
{
    public class GetRewardPanel : UIScene
    {
        float m_waitTime = 3f;
        float m_initTime;
        public GetRewardPanel()
        {

        }
        public static GetRewardPanel Open()
        {
            // Reuses an existing instance and reactivates it with a fresh timer and rewards, so at
            // most one reward popup is found or opened through the UI manager.
            GetRewardPanel spanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<GetRewardPanel>();
            if (spanel == null)
            {
                spanel = Singleton<Common.UIManager>.Instance.OpenScene<GetRewardPanel>("UI/Panel/MissionPanel/GetRewardPanel", false, true, true);
            }
            else
            {
                spanel.gameObject.SetActive(true);
                spanel.m_initTime = Time.time;
                spanel.InitPanel();
            }

            return spanel;
        }
        private Transform m_Offset;
        private Transform m_rewardItem;
        private void Awake()
        {
            // The auto-close timer counts from Awake; Open restarts it when an existing instance
            // is reactivated.
            m_initTime = Time.time;
            m_Offset = gameObject.transform.FindChild("Anchor/Offset");
            m_rewardItem = m_Offset.FindChild("rewardItem");
            // InitPanel reads m_rewardItem, so both lookups above must run first.
            InitPanel();
        }
        private void InitPanel()
        {
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
                // The player's Level base property selects the Dailytask row. If there is no row,
                // the slots are not cleared and keep whatever icons they already had.
                int userLevel = player.props.GetBaseProp<int>(RolebaseAttribute.Level);
                Dailytask dailyTask = Database.Dailytask.Get(userLevel);
                if (dailyTask != null)
                {
                    // Each child of rewardItem is one slot, and its index also indexes
                    // ShowItemList, so the list needs at least one entry per slot.
                    for (int childIndex = 0; childIndex < m_rewardItem.childCount; childIndex++)
                    {
                        Transform child = m_rewardItem.GetChild(childIndex);
                        int ci = 0;
                        // Unity's Destroy takes effect at the end of the frame, so childCount
                        // stays fixed while this loop runs and every old icon is reached by index.
                        for (; ci < child.childCount; ci++)
                        {
                            GameObject.Destroy(child.GetChild(ci).gameObject);
                        }
                        Item iteminfo = null;
                        GoodGrid goods = null;
                        // An id of 30000 or more, or one that Item.Get does not resolve, leaves
                        // goods null. That slot is skipped and stays empty after the clearing
                        // above.
                        bool showIcon = dailyTask.ShowItemList[childIndex] < 30000;
                        if (showIcon)
                        {
                            iteminfo = Item.Get(dailyTask.ShowItemList[childIndex]);
                        }
                        if (showIcon && iteminfo != null)
                        {
                            goods = GoodGrid.Create(iteminfo, 1);
                        }
                        if (goods == null)
                        {
                            continue;
                        }
                        goods.gameObject.name = dailyTask.ShowItemList[childIndex].ToString();
                        // In NGUI a higher depth draws on top, so the icon at 10 renders over its
                        // background at 9.
                        goods.transform.Find("Icon").GetComponent<UISprite>().depth = 10;
                        goods.transform.Find("BG").GetComponent<UISprite>().depth = 9;
                        Transform gt = goods.transform;
                        // Reparenting under the slot and resetting the local transform puts the
                        // icon at the slot's origin and scale. Copying the layer keeps it rendered
                        // by the same camera as the slot.
                        gt.parent = child;
                        gt.localPosition = Vector3.zero;
                        gt.localRotation = Quaternion.identity;
                        gt.localScale = Vector3.one;
                        goods.gameObject.layer = child.gameObject.layer;
                    }
                }
            }
        }
        private void Update()
        {
            // Closes itself three seconds (m_waitTime) after Awake or a reopening Open, with no
            // player input.
            if (Time.time - m_initTime >= m_waitTime)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(this, true);
            }
        }
    }
}
