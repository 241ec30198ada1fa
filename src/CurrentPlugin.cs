/// <summary>
/// Fixed build settings: which store to target and whether debug mode is on.
/// </summary>
public class CurrentPlugin
{
	public const StoreType storeType = StoreType.PlayStore;
	public const bool debugMode = false;
}
