/// <summary>
/// Texts that are not TextDef members. ServerListPanle, ManyLanguageTitle, GameMsg and GamePanelHUD
/// name groups of texts numbered within the group (TextManager.GetText(type, id)); the other
/// members each hold one text key and are read like TextDef members (TextManager.GetText_S(type),
/// or cast to TextDef). The values are our own, above every TextDef value, one each.
/// </summary>
public enum TextForMatType
{
    ServerListPanle = 531200,
    ManyLanguageTitle = 531201,
    GameMsg = 531202,
    GamePanelHUD = 531203,
    IDIP_GameResVersion = 531204,
    IDIP_GameVersion = 531205,
    ArenaKingRank_1 = 531206,
    ArenaKingRank_2 = 531207,
    ArenaKingRank_3 = 531208,
    ArenaKingRank_4 = 531209,
    ArenaKingRank_5 = 531210,
}
