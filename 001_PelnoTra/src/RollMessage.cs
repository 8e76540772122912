/*
 * Shows one line of item or equipment text inside a clipped panel and, when the text is wider than
 * the panel, scrolls two copies of it leftward in turn as a marquee. SetShowInfo builds the text
 * and calls SetTextLoop, which places the labels and arms the loop; Update then drives StartLoop
 * each frame once the start delay has passed. The two labels hand off through the playOne and
 * playTwo flags, so one copy enters from the right edge while the other is still leaving.
 */
using UnityEngine;
using CommonTools;

public class RollMessage : MonoBehaviour
{

	public     UIPanel     m_panel;
	public     UILabel     m_descOne;
	public     UILabel     m_descTwo;

    //速度
    private float speed = 100f;
    //等待时间
    private float waitTime = 3f;
    //面板宽度
    private float panelWidth = 0f;
    //文字横坐标
    private float oneX = 0f;
    private float twoX = 0f;
    //文字横越的长度
    private float minX = 0f;
    //循环间隔
    private float loopTime = 0;
    private bool  isLoop  = false;
    //时候播放第一段 或者 第二段文本
    private bool  playOne = false;
    private bool  playTwo = false;
	/// <summary>
	/// Scrolling begins only after loopTime, which SetTextLoop sets to waitTime seconds after the
	/// text is set.
	/// </summary>
	void Update ()
    {
        if (isLoop)
        {
            if (Time.time>loopTime)
            {
                StartLoop();
            }
        }
    }

    /// <summary>
    /// Each copy moves left at speed units per second. Once a copy passes minX the other copy
    /// starts moving from the right edge; once it is a further panel width beyond minX it is parked
    /// back at the right edge and stops until the other copy passes minX.
    /// </summary>
    private void StartLoop()
    {
        if (playOne)
        {
            oneX -= Time.deltaTime * speed ;
            m_descOne.transform.localPosition = new Vector3(oneX , 0, 0);
            if (oneX < minX)
            {
                playTwo = true;
            }
            if (oneX < (minX - panelWidth))
            {
                oneX = panelWidth / 2;
                m_descOne.transform.localPosition = new Vector3(oneX, 0, 0);
                playOne = false;
            }
        }
        if (playTwo)
        {
            twoX -= Time.deltaTime * speed ;
            m_descTwo.transform.localPosition = new Vector3(twoX, 0, 0);
            if (twoX < minX)
            {
                playOne = true;
            }
            if (twoX < (minX - panelWidth))
            {
                twoX = panelWidth / 2;
                m_descTwo.transform.localPosition = new Vector3(twoX, 0, 0);
                playTwo = false;
            }
        }
    }

    /// <summary>
    /// Equipment gives level, quality-coloured name and force, plus the difference from
    /// BackpackInfoManager.equipForce for the same equipment type: 1200 against 1000 appends a
    /// green "(+200)", 900 against 1000 a red "(-100)", and an equal value appends nothing. Items
    /// give coloured name and description; any other goods or a missing table row passes null on.
    /// </summary>
    public void SetShowInfo(Goods.GoodsInfoBase good)
    {
        string str = null;
        Goods.EquipInfo equip = good as Goods.EquipInfo;
        Goods.ItemInfo item = good as Goods.ItemInfo;

        if (equip != null)
        {
            Database.Equipment tbl_equip = Database.Equipment.Get((int)equip.m_id);
            if (tbl_equip != null)
            {
                str = string.Format("Lv.{0}  [{1}]{2}[-]  {3}:{4}", tbl_equip.EquipLevel, Goods.GoodsValue.GetRGBColor(equip.m_quality),
                    tbl_equip.Name, Locale.TextManager.GetText_S(Locale.TextDef.force), equip.equipForce);
                int force = equip.equipForce - Goods.BackpackInfoManager.equipForce[tbl_equip.Type];
                if (force != 0)
                {
                    str = string.Format("{0}([{1}]{2}[-])", str, NGUIText.EncodeColor(force <= 0 ? Color.red : Color.green), (force <= 0 ? force.ToString() : "+" + force));
                }

            }
        }
        else if (item != null)
        {
            Database.Item tbl_item = Database.Item.Get((int)item.m_id);
            if (tbl_item != null)
            {
                str = string.Format("[{0}]{1}[-]   {2}", Goods.GoodsValue.GetRGBColor(tbl_item.quality), tbl_item.name, tbl_item.desc);
            }
        }
        SetShowInfo(str);
    }


    public void SetShowInfo(string str=null)
    {
        if (m_panel ==null || m_descOne == null || m_descTwo ==null)
        {
            Common.ULogFile.sharedInstance.LogError("Roll Message Set Error");
            return;
        }
        //强制转换成一行
        if (!string.IsNullOrEmpty(str))
        {
            str = str.Replace("\n", " ");
        }
        // panelWidth must be read before SetTextLoop, which derives every position from it.
        panelWidth = m_panel.width;
        m_descOne.text = str;
        SetTextLoop();
        
    }

    /// <summary>
    /// Example: a panel 300 wide and text 500 wide gives minX = 150 - 500 - 70 = -420, with the
    /// first copy starting at -145; text no wider than the panel minus 5 stays still and the second
    /// copy is hidden.
    /// </summary>
    private void SetTextLoop()
    {
        oneX = (-panelWidth / 2) + 5;
        m_descOne.transform.localPosition = new Vector3(oneX, 0, 0);
        if (m_descOne.width > panelWidth - 5)
        {
            m_descTwo.text = m_descOne.text;
            twoX = panelWidth /2;
            m_descTwo.transform.localPosition = new Vector3(twoX, 0, 0);
            m_descTwo.enabled = true;
            minX = panelWidth / 2 - m_descOne.width - 70;
            loopTime = Time.time + waitTime;
            isLoop = true;
            playOne = true;
            playTwo = false;
        }
        else
        {
            isLoop = false;
            m_descTwo.enabled = false;
        }
    }

    /// <summary>
    /// Values between -0.0001 and 0.0001, and NaN, give an uncoloured "0%"; only positive or
    /// negative infinity pass the MaxValue and MinValue checks and become a fixed 100% or -100%.
    /// </summary>
    private string GetDamSur(float value)
    {
        if (value >= 0.0001)
        {
            if (value > float.MaxValue)
            {
                return SetDamSurColor("100%", ColorName.Green);
            }
            return SetDamSurColor("+" + UIData.GetAttributrInfo(2, value, false), ColorName.Green);
        }
        else if (value <= -0.0001)
        {
            if (value < float.MinValue)
            {
                return SetDamSurColor("-100%", ColorName.Red);
            }
            return SetDamSurColor(UIData.GetAttributrInfo(2, value, false), ColorName.Red);
        }
        return "0%";
    }

    private string SetDamSurColor(string str,ColorName color)
    {
        string orgStr="[{0}]{1}[-]";
        string finalStr=string.Format(orgStr, UIColor.GetRGBColor(color), str);
        return finalStr;
    }
}
