namespace PelnoTra
{
    // Ids of the client data the server keeps for the player (bit switches).
    public enum ClientDataFromServerType
    {
        // Set once the app-store rating reward was taken.
        AppStoreEvalGotten = 200,
    }

    // Ids of the data the server pushes to the client.
    public enum ServerPushToClientDataType
    {
        // Bit field: which stores the rating prompt is offered for.
        CAKEProperty = 20,
    }

    public static class UIDefine
    {
        public enum OpenCAKE_appstore_OR_Android
        {
            OCAA_appstore = 1,
        }
    }

    // Event types of U2GS_RechargeGettingEvent.
    public enum DOT_TABLE_TYPE
    {
        // The reward for rating the app.
        DTT_RateTheApp = 100,
    }
}
