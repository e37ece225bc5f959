/*
 * A stationary enemy actor has a throwing weapon and life points set from a serialized field. Life
 * points are created in Awake and filled in Initialize, and the actor is dead at zero or below.
 */
using Pankapu.Helper;
using UnityEngine;

namespace Pankapu
{
    public class Soush : Actor
    {
        public SoushThrowingWeapon Weapon;
        public int LifePoints = 100;

        public LifePointsFeature LifePointsFeature { get; protected set; }

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.Soush; }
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
            // The minimum of int.MinValue lets life points go negative without clamping.
            LifePointsFeature.Initialize(LifePoints, int.MinValue, LifePoints);
        }
    }
}
