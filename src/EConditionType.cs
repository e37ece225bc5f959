namespace Pankapu
{
	/// <summary>
	/// Type of a condition.
	/// </summary>
	public enum EConditionType
	{
		ConditionGroup,
		FeatureChanged,
		IsAttacking,
		IsPreparingAttack,
		Loot
	}
}
