/*
 * A static alert entry point whose only check is for the iPhone player platform.
 */
using UnityEngine;


public class AlertBinding
{
	public static void ShowAlert(string msg)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
	}
}
