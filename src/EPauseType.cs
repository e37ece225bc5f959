using System;

namespace Pankapu
{
	/// <summary>
	/// Pause types, as bit flags so several pauses can be active together.
	/// </summary>
	[Flags]
	public enum EPauseType
	{
		None = 0,
		Pause = 1,
		Dialog = 2
	}
}
