/*
 * Mail kinds and coin kinds; CoinType.Undefine is 0, so real coins start at 1.
 */
using UICommon;
using UnityEngine;

namespace Mail
{
	public enum MailType
	{
		PlayerMail = 0,
		SystemMail,
	}

	public enum CoinType
	{
		Undefine = 0x00,
		Gold,
		Sliver,
		RedSoul,
		BlueSoul,
		Prestige,
		Honor,
		UnionContrib,
	}
}
