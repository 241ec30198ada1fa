/*
 * Holds an app identifier with its list of store item identifiers.
 */
using UnityEngine;

public class StoreProduct 
{
	public string appID;
	public string[] itemID;
}
