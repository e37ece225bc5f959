namespace Pankapu
{
	/// <summary>
	/// Language of the texts; the lower-case name is the resource folder.
	/// </summary>
	public enum ELanguage
	{
		en,
		fr
	}
}
