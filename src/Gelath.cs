/*
 * Defines the basic gelath enemy as a movable actor whose speed and life points come from its
 * SimpleEnemyData. Awake creates the life-points feature and Initialize fills it, and the actor
 * counts as dead once life points reach zero or below.
 */
namespace Pankapu
{
    public class Gelath : MovableActor
    {
        public LifePointsFeature LifePointsFeature { get; protected set; }
        public SimpleEnemyData Data;

        public Gelath()
        {
        }

        #region Actor Information

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.Gelath; }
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
