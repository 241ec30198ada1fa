using UnityEngine;

public class Exit : MonoBehaviour {
	
	public static void ExitGame()
    {
		#if UNITY_ANDROID
        Application.Quit();
        #else
        Application.Quit();
        #endif
    }
}
