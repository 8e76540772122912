
/// <summary>
/// Two hit sources, Skill as 0 and Item as 1, so a default value reads as Skill.
/// </summary>
public enum HitTargetReason
{
	Skill = 0,
	Item,
}
