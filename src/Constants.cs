namespace NSConstants
{
	/// <summary>
	/// Holds nothing; it makes the NSConstants namespace, imported by DarkenManager,
	/// DestroySingleton and FloatingObject, exist.
	/// </summary>
	public static class Constants
	{
	}
}
