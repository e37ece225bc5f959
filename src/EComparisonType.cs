namespace Pankapu
{
	/// <summary>
	/// Comparison applied by Helper.Comparison.
	/// </summary>
	public enum EComparisonType
	{
		Lower,
		LowerEqual,
		Equal,
		NotEqual,
		Higher,
		HigherEqual
	}
}
