/// <summary>
/// Lists actions with Unknown as the zero default, covering store loading, in-app purchases,
/// rating, social login, friends, message sending, story posting, logout and alerts.
/// </summary>
public enum NativeAction
{
    Unknown,
    LoadStore,
    InAppPurchaseGold1,
    InAppPurchaseGold2,
    InAppPurchaseGold3,
    InAppPurchaseSuviveUnlock,
    InAppPurchaseRevive,
    InAppPurchaseGiftPack,
    Rating,
    MoreGame,
    ShowGameCenter,
    Init,
    Authorized,
    Login,
    LoginWebview,
    LocalUser,
    Friends,
    SendMessage,
    SendImageMessage,
    SendInviteImageMessage,
    PostToKakaoStory,
    GetExecuteUrl,
    Logout, 
    Unregister,
    Token,
    ShowAlertMessage
}
