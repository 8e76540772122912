namespace Common
{
    /// <summary>
    /// Server-set switches the client reads by id through GameSettingData (ids in the
    /// GlobalBitVarReadOnly range of GameSettingType; a switch the server never sent reads as off).
    /// </summary>
    public enum EnumServerID : uint
    {
        /// <summary>
        /// On: a map whose scene asset is missing may still be entered.
        /// </summary>
        POSSIBLE_ENTER_GAME_WITHOUT_SCENE = 1705599,
    }
}
