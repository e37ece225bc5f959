/*
 * Defines the zoldate enemy as a movable actor carrying a weapon reference for its animator. Awake
 * creates its life-points feature, and Initialize fills it and the speed from SimpleEnemyData. The
 * actor counts as dead once life points reach zero or below.
 */
using Spine;
using UnityEngine;

namespace Pankapu
{
    public class Zoldate : MovableActor
    {
        public LifePointsFeature LifePointsFeature { get; protected set; }
        public SimpleEnemyData Data;
        public AbstractWeapon Weapon;

        public Zoldate()
        {
        }

        #region Actor Information

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.Zoldate; }
        }
        
        public override bool IsDead
        {
            get { return LifePointsFeature.Value <= 0; }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();
            LifePointsFeature = new LifePointsFeature(this);
        }

        protected override void Initialize()
        {
            Speed = Data.Speed;
            LifePointsFeature.Initialize(Data.LifePoints,int.MinValue, Data.LifePoints);
        }
    }
}
