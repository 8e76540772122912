/*
 * Shows the reward preview for a rift from its CopyReward record. Open gets the panel from
 * GlobalUI and fills it, and Close closes the panel if GlobalUI has one. SetInfo writes the rift
 * name and builds three reward lines by cloning a label template.
 */
using UnityEngine;

using Common;
using Game;

using Database;
using System;
using Locale;

public class RiftPromptPanel : UIScene
{

	public static void Open(int riftId)
	{
		CopyReward dbDef = CopyReward.Get(riftId);
		// An unknown rift id opens nothing.
		if( dbDef != null )
		{
			RiftPromptPanel panel = GlobalUI.sharedInstance.Get<RiftPromptPanel>(
			GlobalUI.GroupId.Default, 0);
			panel.SetInfo(dbDef);
		}
	}
	
	public static void Close()
	{
		RiftPromptPanel panel = GlobalUI.sharedInstance.TryGet<RiftPromptPanel>(GlobalUI.GroupId.Default, 0);
		if( panel != null )
		{
			// 关闭提示界面
			UIManager.Instance.CloseScene(panel);
		}
	}
	
	public void SetInfo(CopyReward copyReward)
	{
		Transform root = transform.FindChild("Anchor/Offset");
		
		// 副本名称
		UILabel name = root.FindChild("Target/Info").GetComponent<UILabel>();
		name.text = copyReward.name;
		
		// 添加奖励信息
		GameObject parent   = root.FindChild("Reward/Infos").gameObject;
		GameObject template = root.FindChild("Reward/Infos/0").gameObject;
		UILabel       uiLabel = template.GetComponent<UILabel>();
		for(int i=0; i!=3; ++i)
		{
			uiLabel.text = GetDescByReward(i, copyReward);
			// The template's text is set before each clone is made, so each clone carries its own
			// line. Lines step 30 units down, so i = 2 sits at y = -60.
			GameObject go = NGUITools.AddChild(parent, template);
			go.transform.localPosition = new Vector3(0, -30*i, 0);
		}
		// Hides the template's own label so that only the three clones show.
		uiLabel.enabled = false;
		
	}
	
	string GetDescByReward(int index, CopyReward copyReward)
	{
		String reward = string.Empty;
		switch(index)
		{
		 case 0:
				reward = Locale.TextManager.GetText_S(Locale.TextDef.CopyReward_1) + " " + copyReward.exp_reward;
			 break;
		case 1:	
				reward = Locale.TextManager.GetText_S(Locale.TextDef.CopyReward_2) + " " + copyReward.gold_reward;
			 break;
		case 2:
			{
				Database.Item itemDef = Database.Item.Get(copyReward.giftid);
				if( itemDef != null )
				{
					// The item name is wrapped in an NGUI colour tag for its quality. If the item
					// is missing, or for any other index, the line is empty.
					reward = string.Format("[{0}]{1}[-]", Goods.GoodsValue.GetRGBColor(itemDef.quality), itemDef.name);
				}
			}
			 break;
		}
		return reward;
	}
}
