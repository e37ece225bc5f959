/*
 * Defines the rock gelath enemy, whose rock shields it until the right attack breaks it. Speed and
 * life points come from its SimpleEnemyData. At Modifier priority, every weapon hit on this actor
 * while the rock is intact is marked blocked. The exception is a hit from an air special weapon of
 * the Bravery aegis type, which removes the rock instead. After that, hits pass through unchanged.
 */
namespace Pankapu
{
    public class RockGelath : MovableActor
    {
        public LifePointsFeature LifePointsFeature { get; protected set; }
        public SimpleEnemyData Data;

        public RockGelath()
        {
        }

        #region Actor Information

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.RockGelath; }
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

        protected override void OnEnable()
        {
            base.OnEnable();
        
            // RockGelathAnimator reads evt.IsBlocked in its own Display-priority handler, so it
            // relies on this handler having marked the hit first.
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
        
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);
        }
    
        #region Event Handler

        
        private bool m_hasRock = true;

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as WeaponHitEvent;
            if (evt.Target == this && m_hasRock)
            {
                if (evt.Weapon.AegisType == EAegisType.Bravery &&
                    evt.Weapon.AirWeapon && evt.Weapon.SpecialWeapon)
                {
                    // The hit that breaks the rock is itself left unblocked.
                    m_hasRock = false;
                }
                else
                {
                    evt.IsBlocked = true;
                }
            }
        }
        #endregion
    }
}
