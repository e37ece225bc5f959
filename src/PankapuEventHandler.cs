namespace Pankapu
{
	/// <summary>
	/// Listener called by EventDispatcher once per priority level of a dispatched event.
	/// </summary>
	public delegate void PankapuEventHandler(PankapuEventArgs args);
}
