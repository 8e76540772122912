/// <summary>
/// 标签选择类型
/// </summary>
public enum TagType
{
	/// <summary>
	/// Undefine is 0, so an unset choice selects no tag.
	/// </summary>
	Undefine = 0,
	Tag = 1,		// 选择角色标签
	Impression = 2,	// 选择印象标签
}
