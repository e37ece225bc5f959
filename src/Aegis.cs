/*
 * Holds one aegis of a player: up to four weapons plus the resistance and damage features built
 * from its AegisData. Initialize needs Data and Owner assigned; it creates both features, hands
 * the damage feature to every assigned weapon, and pushes the data's max combo into the base
 * weapon. OnEnable uses the resistance feature created there, so Initialize must run first;
 * enabling turns resistance on and copies platform-breaking and air-jump limits into the owner,
 * and disabling turns resistance off. The attack methods forward to the matching weapon.
 * CreateActionsFromData starts actions granted by caught animyths and by every level reached.
 */
using UnityEngine;

namespace Pankapu
{
    public class Aegis : GameElement
    {
        public AegisData Data = null;
        /// <summary>
        /// Reads through Data, so it fails while Data is unassigned.
        /// </summary>
        public EAegisType AegisType { get { return Data.AegisType; } }

        public Player Owner = null;
        public int Level { get; set; }
        private int m_maxCombo = 0;
        public ComboWeapon BaseWeapon = null;
        public AbstractWeapon SpecialWeapon = null;
        public AbstractWeapon ChargedSpecialWeapon = null;
        public AbstractWeapon SpecialAirWeapon = null;
        public bool IsUnlocked = false;
        public ResistancePointsFeature ResistancePointsFeature { get; protected set; }
        public DamagePointsFeature DamagePointsFeature { get; protected set; }
        /// <summary>
        /// The setter copies each new value into BaseWeapon when one is assigned, so the aegis and
        /// its combo weapon stay in step; only this class and subclasses can set it.
        /// </summary>
        public int MaxCombo { 
            get { return m_maxCombo; } 
            protected set {
                m_maxCombo = value;
                // Unity's implicit bool conversion is false for a null or destroyed object, so
                // missing weapon slots are skipped.
                if (BaseWeapon)
                {
                    BaseWeapon.MaxCombo = value;
                }
            } 
        }

        /// <summary>
        /// Write-only: the value is copied into each assigned weapon and not stored here.
        /// </summary>
        public bool BraveryCrystalDestructor 
        {
            set
            {
                if (BaseWeapon) BaseWeapon.BraveryCrystalDestructor = value;
                if (SpecialWeapon) SpecialWeapon.BraveryCrystalDestructor = value;
                if (ChargedSpecialWeapon) ChargedSpecialWeapon.BraveryCrystalDestructor = value;
                if (SpecialAirWeapon) SpecialAirWeapon.BraveryCrystalDestructor = value;
            } 
        }

        public void Initialize()
        {
            ResistancePointsFeature = new ResistancePointsFeature(this, Owner);
            ResistancePointsFeature.Initialize(Data.Resistance);
            // Resistance stays off until OnEnable turns it on, so a freshly initialized but
            // inactive aegis does not apply it.
            ResistancePointsFeature.ResistanceEnabled = false;
            DamagePointsFeature = new DamagePointsFeature(this);
            DamagePointsFeature.Initialize(Data.Damages);
            if (BaseWeapon) BaseWeapon.RelativeDamagesSource = DamagePointsFeature;
            if (SpecialWeapon) SpecialWeapon.RelativeDamagesSource = DamagePointsFeature;
            if (ChargedSpecialWeapon) ChargedSpecialWeapon.RelativeDamagesSource = DamagePointsFeature;
            if (SpecialAirWeapon) SpecialAirWeapon.RelativeDamagesSource = DamagePointsFeature;
            // Set last, through the property, so the value also reaches BaseWeapon.
            MaxCombo = Data.MaxCombo;
        }

        /// <summary>
        /// Actions are created for Owner and started at once: first those of every animyth that
        /// GameDataManager reports as caught, then those of each level from 0 through Level
        /// inclusive; for example Level 2 starts the actions of levels 0, 1 and 2, so Data.Levels
        /// must hold more than Level entries.
        /// </summary>
        public void CreateActionsFromData()
        {
            foreach (AnimythData animyth in Data.Animyths)
            {
                if (GameDataManager.Singleton.HasCaughtAnimyth(animyth.ID))
                {
                    for (int i = 0; i < animyth.Actions.Length; i++)
                    {
                        IAbstractAction a = animyth.Actions[i].CreateAction(Owner);
                        a.Start();
                    }
                }
            }
            for (int i = 0; i <= Level; i++)
            {
                AegisLevelData aegisLevelData = Data.Levels[i];
                for (int j = 0; j < aegisLevelData.ActionList.Length; j++)
                {
                    IAbstractAction a = aegisLevelData.ActionList[j].CreateAction(Owner);
                    a.Start();
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            ResistancePointsFeature.ResistanceEnabled = true;
            // These owner values are written on every enable and are not restored on disable.
            Owner.InstantBreakPlatform = Data.InstantBreakPlatform;
            Owner.MaxAirJump = Data.MaxAirJump;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            ResistancePointsFeature.ResistanceEnabled = false;
        }

        /// <summary>
        /// The attack methods below call their weapon without a null check, so each must only be
        /// used when that weapon slot is assigned.
        /// </summary>
        public void BaseAttack()
        {
            BaseWeapon.Use();
        }

        public void EndBaseAttack()
        {
            BaseWeapon.EndAttack();
        }

        public void EndBaseAttackById(int ID)
        {
            BaseWeapon.EndAttackById(ID);
        }

        public void SpecialAttack()
        {
            SpecialWeapon.Use();
        }

        public void EndSpecialAttack()
        {
            SpecialWeapon.EndAttack();
        }

        public void EndSpecialAttackById(int ID)
        {
            SpecialWeapon.EndAttackById(ID);
        }

        public void StartSpecialAttackPreparation()
        {
            ChargedSpecialWeapon.Use();
        }

        public void CancelSpecialAttackPreparation()
        {
            ChargedSpecialWeapon.CancelAttackPreparation();
        }

        public void EndChargedSpecialAttack()
        {
            ChargedSpecialWeapon.EndAttack();
        }

        public void EndChargedSpecialAttackById(int ID)
        {
            ChargedSpecialWeapon.EndAttackById(ID);
        }

        public void SpecialAirAttack()
        {
            SpecialAirWeapon.Use();
        }

        #region EventHandler
        /// <summary>
        /// Acts only at Indicator priority. After applying the change it rewrites the event as a
        /// relative Add: with MaxCombo 3, a Set of 5 gives MaxCombo 5 and the event becomes Add 2;
        /// an Add of 1 gives 4 and stays Add 1.
        /// </summary>
        public void OnMaxComboChangeEventHandler(PankapuEventArgs args, MaxComboChangeEvent e)
        {
            int prevValue;
            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Indicator:
                    prevValue = MaxCombo;
                    switch (e.Operation)
                    {
                        case EOperationType.Add:
                            MaxCombo += e.Modifier;
                            break;
                        case EOperationType.Set:
                            MaxCombo = e.Modifier;
                            break;
                    }
                    // Other operation values leave MaxCombo untouched, and the event then ends as
                    // Add 0.
                    e.Operation = EOperationType.Add;
                    e.Modifier = MaxCombo - prevValue;
                    break;
            }
        }
        #endregion
    }
}
