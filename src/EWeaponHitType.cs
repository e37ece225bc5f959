namespace Pankapu
{
	/// <summary>
	/// Kind of thing a weapon hits.
	/// </summary>
	public enum EWeaponHitType
	{
		Actor,
		HitableObstacle,
		Obstacle,
		Projectile
	}
}
