using Common;
using Database;
using UnityEngine;

/// <summary>
/// Shown on entering a cross-server battle map: the map's name and its description from the map
/// table.
/// </summary>
public class CrossServerBattleTipsPanel : UIScene
{
	private UILabel m_nameLab;
	private UILabel m_descLab;

	private void Awake()
	{
		Transform anchor = transform.FindChild("Anchor");
		m_nameLab = anchor.FindChild("Name").GetComponent<UILabel>();
		m_descLab = anchor.FindChild("Desc").GetComponent<UILabel>();

		UIEventListener.Get(anchor.FindChild("ButtonClose").gameObject).onClick += delegate(GameObject _go)
		{
			UIManager.Instance.CloseScene(this);
		};
	}

	/// <summary>
	/// An unknown map id (0 when the goal map is missing) leaves both labels empty.
	/// </summary>
	public void SetMapInfo(int mapId)
	{
		Mapsetting map = Mapsetting.Get(mapId);
		m_nameLab.text = map != null ? map.show_name : string.Empty;
		m_descLab.text = map != null ? map.desc : string.Empty;
	}
}
