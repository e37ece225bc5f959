namespace Pankapu
{
	/// <summary>
	/// Signature of the events a BaseFX raises while it plays.
	/// </summary>
	public delegate void FXEventHandler(BaseFX sender, BaseFX.FXEventArgs args);
}
