/*
 * Drives a radial cooldown overlay on an item slot. SetCD loads the cooldown length and the next
 * allowed use time and enables the component. Update then shrinks the sprite fill until that time
 * passes and disables itself, and IsInCd reports that enabled flag.
 */
using UnityEngine;


public class ItemCD : MonoBehaviour
{
    private long m_nextUseTime = new long();//下次使用时间
    private uint m_itemCD = new uint(); //道具cd
    private float m_curTime;
    private float m_waitTime = 0.15f;
    private UISprite m_cdSprite;
    public bool IsInCd
    {
        get { return enabled;}
    }
    private void Awake()
    {
        m_cdSprite = Common.UnityUtils.RequireComponent<UISprite>(gameObject);
        m_cdSprite.fillAmount = 0f;
    }

    private void Update()
    {   
        if (Time.time - m_curTime >= m_waitTime)
        {
            // Checked at most every 0.15 s; Ticks/10000 gives milliseconds, and m_itemCD is
            // treated as seconds. A 10 s cooldown with 4000 ms left gives a fill of 4000/10000 =
            // 0.4.
            long now = System.DateTime.Now.Ticks / 10000;
            if (now < m_nextUseTime)
            {
                m_cdSprite.fillAmount = (m_nextUseTime - now)/(m_itemCD * 1000.0f);
            }
            else
            {
                m_cdSprite.fillAmount = 0;
                this.enabled = false;
            }
            m_curTime = Time.time;
        }
    }

    /// <summary>
    /// 设置Cd
    /// </summary>
    /// <param name="type">道具类型</param>
    public void SetCD(ushort type)
    {
        Database.ItemCDandCount dbItemCd = Database.ItemCDandCount.Get(type);
        if (dbItemCd != null)
        {
            m_itemCD = (uint)(dbItemCd.value);
        }
        m_nextUseTime = Goods.BackpackInfoManager.itemCd[type];
        this.enabled = true;
    }
}
