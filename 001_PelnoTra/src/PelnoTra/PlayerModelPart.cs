/*
 * Parts of a player model: body, weapon and offhand, numbered from 0.
 */
using PelnoTra;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
	public enum PlayerModelPart
	{
		Body = 0,
		Weapon,
		Offhand,
	}
}
