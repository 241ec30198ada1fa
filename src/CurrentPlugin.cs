public class CurrentPlugin
{
	public const StoreType storeType = StoreType.GOOGLE;
	public const bool debugMode = false;
}
