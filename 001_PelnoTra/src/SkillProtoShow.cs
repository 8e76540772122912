/*
 * Plain field holder for one skill's ID, texts, icon, type, hidden value, level and data.
 */
using Common;
using UnityEngine;

public class SkillProtoShow
{
	public uint m_skillID;

	public string m_skillName;

	public string m_skillDesc;

	public string m_skillIcon;

	public SkillType m_skillType;

	public uint m_hidden;

	public int m_baseLevel;

	public DataTable m_skillData;
}
