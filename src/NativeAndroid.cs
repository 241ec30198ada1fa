/*
 * Forwards native requests to an Android Java object. The constructor reads the static payWrapper
 * field from a Unity player activity class. Request maps each NativeAction to a Java method call,
 * and purchases are sent as Unity_Order with a product number from 1 to 6. ShowGameCenter opens
 * Unity's Social leaderboard UI instead.
 */
using UnityEngine;


public class NativeAndroid : NativeBase
{
    public AndroidJavaObject _activity;
    bool _isAuth;
    

    public NativeAndroid()
    {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.zenlerix.WolfHunter.CustomUnityPlayerActivity");

        // Request uses this object for every case except ShowGameCenter, so it has to be fetched
        // before any request is made.
        _activity = unityPlayerClass.GetStatic<AndroidJavaObject>("payWrapper");
    }

    public override void Request(NativeParamBase param)
    {
    	Debug.Log("Android Request");
        // Actions with no case here, such as Login or Logout, do nothing.
        switch (param._action)
        {
        case NativeAction.LoadStore:
        	_activity.Call("Unity_Init");
        	break;
        case NativeAction.InAppPurchaseGold1:
            _activity.Call("Unity_Order",1);
            break;
        case NativeAction.InAppPurchaseGold2:
            _activity.Call("Unity_Order",2);
            break;
        case NativeAction.InAppPurchaseGold3:
            _activity.Call("Unity_Order",3);
            break;
        case NativeAction.InAppPurchaseSuviveUnlock:
            _activity.Call("Unity_Order",4);
            break;
        case NativeAction.InAppPurchaseRevive:
            _activity.Call("Unity_Order",5);
            break;
        case NativeAction.InAppPurchaseGiftPack:
            _activity.Call("Unity_Order",6);
            break;
        case NativeAction.MoreGame:
            _activity.Call("MoreGame");
        	break;
        case NativeAction.ShowGameCenter:
            ShowGameCenter();
            break;
        case NativeAction.Rating:
            _activity.Call("Rating");
        	break;
        }   
    }


    private void ShowGameCenter()
    {
        Social.ShowLeaderboardUI();
    }
    private void AuthSocial()
    {
    }

}
