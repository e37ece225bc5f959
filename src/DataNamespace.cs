namespace Pankapu.Data
{
	/// <summary>
	/// Holds nothing; it makes the Pankapu.Data namespace, imported by Story and StoryPlayMaker,
	/// exist.
	/// </summary>
	public static class DataNamespace
	{
	}
}
