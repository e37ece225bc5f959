namespace Pankapu
{
	/// <summary>
	/// Type tag written as an Int32 before the fields of a serialized action data.
	/// </summary>
	public enum EActionDataType
	{
		BurnInfoChange,
		BurnState,
		ComboMaxChange,
		FeatureMaxValueChange,
		BraveryCrystalDestructor,
		UnlockAegis,
		FeatureChange
	}
}
