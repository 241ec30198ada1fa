/*
 * Connects Unity game code to an Android Java activity for in-app purchases and banner ads. A
 * purchase starts at static BuyItem, which finds or creates a GameObject named StoreLib, stores
 * the callback and item index on its component, and asks the activity's payWrapper to order the
 * item. The result comes back through the component's public result methods or through a polling
 * coroutine, and each of these clears isWait and invokes the stored callback. The ad methods wrap
 * static Java calls and do nothing in the editor or before InitAd has run.
 */
using UnityEngine;
using System.Collections;

public class StoreLib : MonoBehaviour 
{
	/// <summary>
	/// Receives whether the purchase succeeded and the item index it concerns.
	/// </summary>
	public delegate void OnResultDelegate(bool succeed, int itemIdx);
	
	/// <summary>
	/// Sent to Java only before PlayStore purchases made by the four-argument InAppPurchase.
	/// </summary>
	private static string googleKey = string.Empty;

	//Join AndroidClassName with unity activity class name
	public static string AndroidClassName = "com.zenlerix.Watchtower.CustomUnityPlayerActivity";

	/// <summary>
	/// Per-instance purchase state: isWait stays true from the start of BuyItemAndroid until a
	/// result method or the coroutine clears it.
	/// </summary>
	private OnResultDelegate onResult = null;
	private int itemIdx = 0;
	private bool isWait = false;
	
	private static StoreProduct[] products = null;
	public static void SetProducts(StoreProduct[] products)
	{
		StoreLib.products = products;
	}
	

	//NOTE: Android can only have one instance each time
	public static void BuyItem(int item, OnResultDelegate onResult)
	{
        GameObject storeLib = null;
        if (storeLib == null)
        {
            // Reusing the scene object named StoreLib keeps the pending purchase state on one
            // component; a new object is created only when none exists.
            storeLib = GameObject.Find("StoreLib");
        }

        if (storeLib == null)
        {
            storeLib = new GameObject("StoreLib");
        }

        if (storeLib != null)
        {
            StoreLib lib = storeLib.GetComponent<StoreLib>();
            if (lib == null)
            {
                lib = storeLib.AddComponent<StoreLib>();
            }
            
            // While a purchase is pending, a new request is refused at once with (false, item),
            // and the pending callback stays in place.
            if (lib.isWait)
            {
                onResult(false, item);
                return;
            }
            
            // Stored before ordering so that the later result can be reported to this callback
            // with this index.
            lib.onResult = onResult;
            lib.itemIdx = item;
            lib.BuyItemAndroid(item);
        }
	}
	
	private void BuyItemAndroid(int item)
	{
		// Set before any Java call so that a BuyItem made during the order is refused.
		isWait = true;
        Debug.Log("Item number is " + item);
        bool bGetFree = false;
        
        if (bGetFree)
        {
            if (onResult != null)
            {
                onResult(true, itemIdx);
                isWait = false;
            }
        }
        else
        {
            // Initialization happens once per process; the index is then sent as a decimal string,
            // so item 3 becomes "3".
            InitPlugin();
            InAppPurchase(itemIdx.ToString());
        }
	}
	
	/// <summary>
	/// Typed result entry: clears the wait, then forwards the values unchanged.
	/// </summary>
	public void PayResult(bool succeed, int itemIdx)
	{
		isWait = false;
		if (onResult != null)
		{
			onResult(succeed, itemIdx);
		}
	}
	
	/// <summary>
	/// Success is reported only when the string parses, so "abc" gives (false, 0) and "2" gives
	/// (true, 2).
	/// </summary>
	public void PaySucceed(string strItemIdx)
	{
		bool succeed = false;
		int itemIdx = 0;
		succeed = int.TryParse(strItemIdx, out itemIdx);

        isWait = false;
        
		if (onResult != null)
		{
			onResult(succeed, itemIdx);
		}
	}
	
	/// <summary>
	/// Always reports false; the index comes from the string, or is 0 when the string does not
	/// parse.
	/// </summary>
	public void PayFail(string strItemIdx)
	{
		bool succeed = false;
		int	 itemIdx = 0;
		int.TryParse(strItemIdx, out itemIdx);

        isWait = false;
        
		if (onResult != null)
		{
			onResult(succeed, itemIdx);
		}
	}
	
	/// <summary>
	/// Polls Java every half second until CheckFinish is true, then reports GetPurchaseSuccess with
	/// the stored itemIdx. A null inApp ends the loop at the first check and reports failure.
	/// </summary>
	System.Collections.IEnumerator CheckForPurchaseResult()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			bool isFinish = CheckIsFinish();
			if (isFinish)
			{
				break;
			}
		}

		bool isSuccess = CheckIsSuccess();
		isWait = false;
		
		if (onResult != null)
		{
			onResult(isSuccess, itemIdx);
		}
	}
	
	/// <summary>
	/// Calls Unity_Init on the activity's static payWrapper once per process, and keeps the player
	/// running while it is not focused.
	/// </summary>
	public static void InitPlugin()
	{
        if (bInit == true)
        {
            return;
        }
		
		Application.runInBackground = true;
		// The using blocks release the Java references after each call.
		using (AndroidJavaClass jc = new AndroidJavaClass(AndroidClassName))
        {
            using (AndroidJavaObject payWrapper = jc.GetStatic<AndroidJavaObject>("payWrapper"))
            {
                payWrapper.Call("Unity_Init");
            }
        }
		
		// Set only after the Java call returns, so an exception leaves it false and a later call
		// tries again.
		bInit = true;
	}



    /// <summary>
    /// Static handle on the activity class, created when StoreLib is first initialized and shared
    /// by the static Java calls below.
    /// </summary>
    private static AndroidJavaClass inApp = new AndroidJavaClass(AndroidClassName);
    private static bool bInit = false;



    /// <summary>
    /// Calls the static Purchase and sets the public key first for PlayStore.
    /// </summary>
    private static void InAppPurchase(int storeIndex, string prodID, string itemID, bool isDebug)
    {
        if (inApp == null)
        {
            return;
        }

        if (storeIndex == (int)StoreType.PlayStore)
        {
            inApp.CallStatic("SetGooglePublicKey", new object[] { googleKey });
        }

        inApp.CallStatic("Purchase", new object[] { storeIndex, prodID, itemID, isDebug });
    }

    /// <summary>
    /// Calls Unity_Order on the payWrapper instance, which is the path BuyItemAndroid uses.
    /// </summary>
    private static void InAppPurchase(string itemID)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(AndroidClassName))
        {
            using (AndroidJavaObject payWrapper = jc.GetStatic<AndroidJavaObject>("payWrapper"))
            {
                payWrapper.Call("Unity_Order", itemID);
            }
        }
    }

    /// <summary>
    /// A null handle counts as finished so that polling can end.
    /// </summary>
    private static bool CheckIsFinish()
    {
        if (inApp == null)
        {
            return true;
        }

        return inApp.CallStatic<bool>("CheckFinish", new object[] { });
    }

    private static bool CheckInitSuccess()
    {
        if (inApp == null)
        {
            return true;
        }

        return inApp.CallStatic<bool>("CheckInitSuccess", new object[] { });
    }

    private static bool CheckIsSuccess()
    {
        if (inApp == null)
        {
            return false;
        }

        return inApp.CallStatic<bool>("GetPurchaseSuccess", new object[] { });
    }

    /// <summary>
    /// curAdPos holds the last position number sent to Java and starts at the enum's default value.
    /// </summary>
    private static bool initAdMob = false;
    private static AdPosition curAdPos;
    private static void InitAdMob(string unitID, int posNo)
    {
        if (initAdMob)
        {
            return;
        }

        inApp.CallStatic("InitAdMob", new object[] {unitID, posNo});
        initAdMob = true;
    }

    private static void ReposAdMob(int posNo)
    {
        inApp.CallStatic("ReposAdMob", new object[] { posNo });
    }

    private static void HideAdMob()
    {
        inApp.CallStatic("HideAdMob", new object[] { });
    }

    private static void ShowAdMob()
    {
        inApp.CallStatic("ShowAdMob", new object[] { });
    }

    public static void SetGooglePublicKey(string key)
    {
        googleKey = key;
    }

    /// <summary>
    /// Returns 0 in the editor, where the Java class cannot be reached.
    /// </summary>
    public static int GetDPI()
    {
        if (Application.isEditor)
        {
            return 0;
        }

        return inApp.CallStatic<int>("GetDPI", new object[] { });
    }

    public static void InitAd(string adID)
    {
        if (Application.isEditor)
        {
            return;
        }

        if (initAdMob)
        {
            return;
        }

        // Uses the remembered position, which is the enum default unless ShowAd(adPos) has already
        // run.
        InitAdMob(adID, (int)curAdPos);
    }

    public static void ShowAd(AdPosition adPos)
    {
        if (Application.isEditor)
        {
            return;
        }

        if (!initAdMob)
        {
            return;
        }

        // Repositions only on a change, so repeated ShowAd calls with the same position just show
        // the ad.
        if (curAdPos != adPos)
        {
            ReposAdMob((int)adPos);
        }
        curAdPos = adPos;
        ShowAdMob();
    }

    /// <summary>
    /// Shows the ad at the last position used.
    /// </summary>
    public static void ShowAd()
    {
        if (Application.isEditor)
        {
            return;
        }

        if (!initAdMob)
        {
            return;
        }

        ShowAdMob();
    }

    public static void HideAd()
    {
        if (Application.isEditor)
        {
            return;
        }

        if (!initAdMob)
        {
            return;
        }

        HideAdMob();
    }

    /// <summary>
    /// Maps an item index to a game item: 0 to 8 become, in order, Money00, GoldBar00, GoldBar01,
    /// GoldBar02, SurvivalUnlock, Revive, GiftPack, Bombing and Nuke. Other numbers do nothing, and
    /// a non-numeric string makes int.Parse throw.
    /// </summary>
    public static void PaySucceedCallBack(string id)
    {
        Debug.Log("got string " + id);
        int thingId = int.Parse(id);
        switch (thingId)
        {
            case 0:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.Money00);
                break;
            case 1:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.GoldBar00);
                break;
            case 2:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.GoldBar01);
                break;
            case 3:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.GoldBar02);
                break;
            case 4:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.SurvivalUnlock);
                break;
            case 5:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.Revive);
                break;
            case 6:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.GiftPack);
                break;
            case 7:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.Bombing);
                break;
            case 8:
                Global.sceneController.PurchaseInAppItemSucceeded(Global.InAppItemTypes.Nuke);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Has the OnResultDelegate signature, so it can be passed to BuyItem. It ignores failures and
    /// turns the index back into a string for PaySucceedCallBack.
    /// </summary>
    public static void OnResultRecharge(bool succeed, int idx)
    {
        if (succeed)
        {
            PaySucceedCallBack(idx.ToString());
        }
    }
}
