/// <summary>
/// Paths of UI prefabs loaded by name through ResourcesManager.SyncLoadUIAsset.
/// </summary>
public static class ResourceIDDefine
{
    public const string GoodsNode = "UI/Panel/Diamond/GoodsNode";
    public const string SkillContent = "UI/Panel/SkillPanel/SkillContent";
}
