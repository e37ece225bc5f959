/*
 * Defines the gelato enemy, which splits into two gelaths when it despawns unless a bravery
 * explosion killed it. Life points and speed come from its SimpleEnemyData. When a life-points
 * change leaves it dead, one handler records whether the weapon was the explosion; the
 * despawn-start handler reads that flag to decide whether to spawn. Initialize resets the flag for
 * each new life.
 */
namespace Pankapu
{
    public class Gelato : MovableActor
    {
        public LifePointsFeature LifePointsFeature { get; protected set; }
        public bool KilledByExplosion { get; protected set; }
        public SimpleEnemyData Data;

        public Gelato()
        {
        }

        #region Actor Information

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.Gelato; }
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

            KilledByExplosion = false;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // The cause of death is recorded at Indicator priority and read on despawn at
            // Condition priority, so the fatal life change must arrive before the despawn start
            // for the flag to be current.
            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Indicator, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Condition, OnDespawnStartventHandler);
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Indicator, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Condition, OnDespawnStartventHandler);
        }

        #region Event Handler

        private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as LifePointsChangeEvent;

            if (evt.Target == this && IsDead)
            {
                // evt.Weapon is tested first, so a death without a weapon counts as not killed by
                // an explosion.
                KilledByExplosion = evt.Weapon && (evt.Weapon.WeaponID == EWeaponID.BraveryExplosion);
            }
        }
        
        private void OnDespawnStartventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as DespawnStartEvent;

            if (evt.Target == this && !KilledByExplosion)
            {
                // Both gelaths appear at the gelato's position with its facing. Their two spawn
                // types make GelathController launch one with no horizontal speed and the other
                // moving opposite that facing.
                GelathManager.Singleton.Spawn(Position, LookingToTheRight, ESpawnType.FromEnemy1, false);
                GelathManager.Singleton.Spawn(Position, LookingToTheRight, ESpawnType.FromEnemy2, false);
            }
        }

        #endregion
    }
}
