/*
 * A moving enemy actor takes its speed and life points from a FlyingGelathData asset and holds the
 * throwing weapon that its controller and animator use. Life points are created in Awake, filled
 * in Initialize, and the actor counts as dead at zero or below.
 */
using UnityEngine;

namespace Pankapu
{
    public class FlyingGelath : MovableActor
    {
        public FlyingGelathData Data;
        public FlyingGelathThrowingWeapon Weapon;

        public LifePointsFeature LifePointsFeature { get; protected set; }

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.FlyingGelath; }
        }

        public override bool IsDead
        {
            get { return LifePointsFeature.Value <= 0; }
        }

        protected override void Awake()
        {
            base.Awake();
            LifePointsFeature = new LifePointsFeature(this);
        }

        protected override void Initialize()
        {
            Speed = Data.Speed;
            // A minimum of int.MinValue lets life points go negative without clamping at zero.
            LifePointsFeature.Initialize(Data.LifePoints, int.MinValue, Data.LifePoints);
        }
    }
}
