/*
 * Declares button, label and input fields for a player-deletion confirmation panel; its only
 * behaviour is Start calling UIScene's Start.
 */
using UnityEngine;
using Locale;
using Network;
using Common;
using Database;

/// <summary>
/// Delete player logical panel.
/// </summary>
internal class DeletePlayerPanel : UIScene
{
	private UIButton m_confirmButton;
	private UIButton m_cancelButton;
	private UILabel m_playerName;
	private UILabel m_playerLevel;
	private UILabel m_confirmName;
	private UIInput m_playerInput;

	private void Start(){
		base.Start();
	}
}
