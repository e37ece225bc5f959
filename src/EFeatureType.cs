namespace Pankapu
{
	/// <summary>
	/// Feature of an element changed by a feature action.
	/// </summary>
	public enum EFeatureType
	{
		LifePoints,
		ActionPoints
	}
}
