namespace Pankapu
{
	/// <summary>
	/// Group of localized texts; the name is the resource asset name.
	/// </summary>
	public enum ELocalizationGroup
	{
		Common,
		Dialog_Chapter1
	}
}
