/*
 * Holds a skill ID paired with a newMark value that starts at 1.
 */
using Common;
using UnityEngine;

public class SkillMark
{
	public int skillID;

	public int newMark = 1;
}
