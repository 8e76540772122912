/*
 * Shows a target panel for a wild boss notice and closes it once the player's hate list is empty.
 * OPen reuses an existing instance or opens a new one, then binds the boss name and a click that
 * selects the target entity in the active scene. Update checks the hate list every five seconds.
 */
using UnityEngine;
using Network;
using Network.Messages;
using PelnoTra;

public class WildBossTarget : UIScene 
{
	float nextUpdateTime=0;
	/// <summary>
	/// Returns null and opens nothing for a null notice. An instance that is already open is
	/// reactivated and bound again.
	/// </summary>
	public static WildBossTarget OPen(GS2U_NoticeWildBossTarget info)
	{
		if (info == null) {
			return null;
		}
		WildBossTarget wildBossTarget = Common.UIManager.Instance.FindUISceneByType<WildBossTarget>();
		if (wildBossTarget == null) {
			wildBossTarget = Common.UIManager.Instance.OpenScene<WildBossTarget> ("UI/Panel/HeadPanel/WildBossTarget");
		} else {
			wildBossTarget.gameObject.SetActive(true);
		}
		wildBossTarget.SetInfos (info);

		return wildBossTarget;
	}

	public static void Close()
	{
		WildBossTarget inFo= Common.UIManager.Instance.FindUISceneByType<WildBossTarget>();
		if (inFo != null) {
			Common.UIManager.Instance.CloseScene(inFo);
		}
	}

	void SetInfos(GS2U_NoticeWildBossTarget info)
	{
		UILabel label = transform.FindChild ("Offset/Name").GetComponent<UILabel> ();
		label.text = info.m_name;
		// Assigning with = replaces the earlier handler, so after reuse only the newest target is
		// selected on click.
		UIEventListener.Get (transform.FindChild ("Offset/BG").gameObject).onClick = delegate(GameObject _go) {
			PelnoTra.Scene scene=WorldState.activeScene;
			if(scene!=null){
				PelroTo.Entity _entity=scene.FindEntity(info.m_targetCode);
				if(_entity!=null){
					LPersistentData.backboard.Write_ObjectSelected(_entity);
				}
			}
		};
	}

	void Update () {
		// Checks at most once every 5 seconds of game time. A missing property component or hate
		// list keeps the panel open.
		if (Time.time>nextUpdateTime) {
			nextUpdateTime=Time.time+5;
			RolePropertyComponent property=PelnoTra.LPersistentData.props;
			if(property!=null&&property.hatelistProp!=null){
				if(property.hatelistProp.Count<=0){
					Common.UIManager.Instance.CloseScene(this);
				}
			}
		}
	}
}
