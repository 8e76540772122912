using Common;
public class GameFilePathDef
{
    /// <summary>
    /// 登陆加载dll内存映射文件
    /// </summary>
    public static readonly string LoginModule_PlatFormAssetPath = @"file:///" + FileUtils.GetAssetRoot() + @"/";

    /// <summary>
    /// mapinfo xml配置地址
    /// </summary>
    public static readonly string MapInfoData_MapInfoPathName = FileUtils.GetAssetRoot() + @"/MapInfo";

    /// <summary>
    /// 导航点和阻挡点 二进制文件加载地址 和 导出地址
    /// </summary>
    public static readonly string Navigator_OutputPathName = FileUtils.GetAssetRoot() + @"/PathGridRunTime";

    /// <summary>
    /// 小地图大图资源文件夹
    /// </summary>
    public static readonly string MinimapDirPath = FileUtils.GetAssetRoot() + @"/MapInfo/Minimap";

    /// <summary>
    /// 人物模型辅助表资源路径
    /// </summary>
    public static readonly string ModelPathFolder = FileUtils.GetAssetRoot() + @"/MapInfo/ModelPath";

    /// <summary>
    /// 人物模型路径配置文件
    /// </summary>
    public static readonly string ModelDefaultPath = FileUtils.GetAssetRoot() + @"/MapInfo/ModelPath/" + "Default_";

    /// <summary>
    /// Editor asset path prefix; the name is completed by appending to "NpcShow_".
    /// </summary>
    public const string npcImgFolderPath = "Assets/Resources/Textures/Image_npc/NpcShow_";
    /// <summary>
    /// The same prefix relative to a Resources folder, as used for runtime loading.
    /// </summary>
    public const string npcImgResourcesFolderPath = "Textures/Image_npc/NpcShow_";

    /// <summary>
    /// 登陆面板预下载
    /// </summary>
    public static readonly string LoginPreLoadPath = "LoginPreLoad.lua";
}
