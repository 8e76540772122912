/// <summary>
/// Used as the key for upgrading resources; changing it changes which resource key is used.
/// </summary>
public class AppVersionForLocalVersion
{
	/// <summary>
	/// 设置游戏版本号,升级资源KEY用
	/// </summary>
	public const string APP_VERSION = "3.2.0";
}
