namespace Pankapu
{
	/// <summary>
	/// Kind of in-game dialog; indexes InGameDialogManager.Prefabs.
	/// </summary>
	public enum EInGameDialogType
	{
		Bubble
	}
}
