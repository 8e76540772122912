/*
 * Pops up green system messages by reusing a ring of six label clones, each replaying its label
 * and background tweens when given new text.
 */
using UnityEngine;
using Common;
using Locale;
using Common.CommonHelper;
using Database;
using Goods;

public class SystemInfoPanel:UIScene
{
    private class Info
    {
        public SystemInfoTween labTween;
        public SystemInfoTween bgsprTween;
        public Info(Transform trs)
        {
            lab = trs.GetComponent<UILabel>();
            labTween = trs.GetComponent<SystemInfoTween>();
            bgsprTween = trs.FindChild("BackGround").GetComponent<SystemInfoTween>();
        }
        public UILabel lab;
        public void SetInfo(string str)
        {
            lab.text= str;
            labTween.Play();
            bgsprTween.Play();
        }
    }
    private Transform m_offset;
    const int maxCount = 6;
    Transform cloneTrs;
    private Vector3 endPos = new Vector3(0,150,0);
	int index = 0;
    
    Info[] infos = new Info[maxCount];
	/// <summary>
	/// Returns slots 0 to 5 in turn, cloning the Describe child into a slot the first time it is
	/// used; the seventh message reuses slot 0 and restarts its tweens.
	/// </summary>
	Info GetInfo()
	{
        index = index < maxCount ? index : 0;
        Info ser = infos[index];
        if (ser == null)
        {
            ser = new Info(NGUITools.AddChild(m_offset.gameObject, cloneTrs.gameObject).transform);
            infos[index] = ser;
        }
        index++;
        return ser;
    }
    
    /// <summary>
    /// Must run before SetInfo, which needs m_offset and cloneTrs to create clones.
    /// </summary>
    void Awake()
    {
        m_offset =this.gameObject.transform.FindChild("Anchor/Offset");
        cloneTrs = m_offset.FindChild("Describe");
    }

    public  void SetInfo(string s)
    {
        this.gameObject.SetActive(true);
        Info ser = GetInfo();
        if (ser!=null)
        {
            ser.SetInfo("[00ff00]" + s);
        }
    }
}
