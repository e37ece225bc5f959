/*
 * Drives the playable character. It sets up life points, action points and the aegis set at
 * startup, routes attack input to the current aegis, and reacts to dispatcher events for spawning,
 * death, level end, hits and aegis changes. Aegis switching goes through one reused
 * AegisChangeAction: SelectAegis starts it, the Validator pass can cancel the start, and
 * CurrentAegis changes only when the AegisChangeApply event arrives. Each Run pass checks the body
 * box for overlapping enemy colliders and loot. Every handler registered in Awake is removed in
 * OnDestroy with the same event type and priority.
 */
using UnityEngine;

namespace Pankapu
{
	public class Player : MovableActor
	{		

		public override EActorType ActorType { get { return EActorType.Player; } }
		public override EActorID ActorID { get { return EActorID.Pankapu; } }
		/// <summary>
		/// Index of CurrentAegis in AegisCollection; SetCurrentAegis keeps the two in step, and
		/// next or previous selection starts from it.
		/// </summary>
		public int CurrentAegisIndex { get; protected set;}
		public Aegis CurrentAegis { get; protected set;}

		//player data
		public PankapuData Data;
		
		public ActionPointsFeature ActionPointsFeature { get; protected set; }
		public LifePointsFeature LifePointsFeature { get; protected set; }
		//END player data

		
		public float InvulnerabilityAfterHitDuration = 0.6f;
		
		//=============================
		// Fields
		//=============================
		
		public Aegis[] AegisCollection;
		private AegisChangeAction m_aegisChangeAction;
		/// <summary>
		/// Reused overlap buffer for Run: the non-allocating query stores at most 10 colliders per
		/// pass, and further overlaps are not returned.
		/// </summary>
		private Collider2D[] m_collisionResults = new Collider2D[10];
		
		//=============================
		// Properties
		//=============================
		
		public override bool IsDead { get { return LifePointsFeature.Value <= 0; } }



		//=============================
		// Engine Methods
		//=============================
		
		protected override void Awake()
		{
			base.Awake();
	

			// Registers this instance as the game's player before the rest of setup.
			UnitySingleton<GameManager>.Singleton.Player = this;
			
			// Initialise speed
			Speed = Data.Speed;
			
			// Initialise aegis collection
			for(int i=0; i<AegisCollection.Length; ++i)
			{
				// Each aegis is initialized before SetCurrentAegis picks one; their actions are
				// created later, in Start.
				AegisCollection[i].Initialize();
			}
			
			// Current Aegis
			SetCurrentAegis(GameDataManager.Singleton.CurrentData.SelectedAegis);
			
			// LifePoints
			LifePointsFeature = new LifePointsFeature(this);
			LifePointsFeature.Unit = 25;
			// Starts from the saved life points, capped at the maximum from Data; a value of 0 or
			// less makes IsDead true.
			LifePointsFeature.Initialize(GameDataManager.Singleton.CurrentData.LifePoints, 
			                             int.MinValue, 
			                             Data.LifePoints);
			
			// ActionPoints
			ActionPointsFeature = new ActionPointsFeature(this);
			// Action points start full from Data, while life points come from saved data.
			ActionPointsFeature.Initialize(Data.ActionPoints, 
			                               int.MinValue, 
			                               Data.ActionPoints);
			
			// Single change action shared by every aegis switch; while it runs, SelectAegis
			// ignores new requests.
			m_aegisChangeAction = new AegisChangeAction(new Actor[]{this});
			m_aegisChangeAction.Duration = 0.35f;
			m_aegisChangeAction.ApplyAt = 0.1f;
			
			// The same handler is registered at Validator and Indicator priority and tells the two
			// apart through args.Priority.
			EventDispatcher.Singleton.addEventHandler(
				EEventType.AegisChangeStart, 
				EventDispatcher.EPriority.Validator, 
				OnAegisChangeStartEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.AegisChangeStart, 
				EventDispatcher.EPriority.Indicator,
				OnAegisChangeStartEventHandler);	

			EventDispatcher.Singleton.addEventHandler(
				EEventType.AegisChangeApply, 
				EventDispatcher.EPriority.Indicator, 
				OnAegisChangeApplyEventHandler);	

			EventDispatcher.Singleton.addEventHandler(
				EEventType.AegisUnlock, 
				EventDispatcher.EPriority.Indicator, 
				OnAegisUnlockEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.BraveryCrystalDestructor, 
				EventDispatcher.EPriority.Indicator, 
				OnBraveryCrystalDestructorEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.DizzinessStart,
				EventDispatcher.EPriority.Condition,
				OnDizzinessStartEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.SpawnEnd,
				EventDispatcher.EPriority.Condition,
				OnSpawnEndEventHandler);	

			EventDispatcher.Singleton.addEventHandler(
				EEventType.DespawnEnd,
				EventDispatcher.EPriority.Condition,
				OnDespawnEndEventHandler);	

			EventDispatcher.Singleton.addEventHandler(
				EEventType.LevelStart,
				EventDispatcher.EPriority.Condition,
				OnLevelStartEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.LevelEnd,
				EventDispatcher.EPriority.Condition,
				OnLevelEndEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.LifePointsChange,
				EventDispatcher.EPriority.Condition,
				OnLifePointsChangeEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.MaxComboChange,
				EventDispatcher.EPriority.Indicator,
				OnMaxComboChangeEventHandler);	
			
			EventDispatcher.Singleton.addEventHandler(
				EEventType.AttackStart,
				EventDispatcher.EPriority.Condition,
				OnAttackStartEventHandler);	


		}		
		
		protected override void Initialize()
		{
			
			
		}
		
		protected override void Start()
		{
			base.Start();
			
			// Create animyth actions
			foreach(AnimythData animythData in Data.Animyths)
			{
				// Only animyths that the save data marks as caught add their actions, and each
				// action starts at once with this player as its actor.
				if(GameDataManager.Singleton.HasCaughtAnimyth(animythData.ID))
				{
					for(int i=0; i<animythData.Actions.Length; ++i)
					{
						IAbstractAction action = animythData.Actions[i].CreateAction(this);
						action.Start();
					}
				}
			}
			
			// Aegis
			for(int i=0; i<AegisCollection.Length; ++i)
			{
				AegisCollection[i].CreateActionsFromData();
			}
		}		
		
		protected override void OnDestroy()
		{		
			base.OnDestroy();
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.AegisChangeStart, 
				EventDispatcher.EPriority.Validator, 
				OnAegisChangeStartEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.AegisChangeStart, 
				EventDispatcher.EPriority.Indicator,
				OnAegisChangeStartEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.AegisChangeApply, 
				EventDispatcher.EPriority.Indicator, 
				OnAegisChangeApplyEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.AegisUnlock, 
				EventDispatcher.EPriority.Indicator, 
				OnAegisUnlockEventHandler);	

			EventDispatcher.Singleton.removeEventHandler(
				EEventType.BraveryCrystalDestructor, 
				EventDispatcher.EPriority.Indicator, 
				OnBraveryCrystalDestructorEventHandler);
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.DizzinessStart,
				EventDispatcher.EPriority.Condition,
				OnDizzinessStartEventHandler);	

			EventDispatcher.Singleton.removeEventHandler(
				EEventType.SpawnEnd,
				EventDispatcher.EPriority.Condition,
				OnSpawnEndEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.DespawnEnd,
				EventDispatcher.EPriority.Condition,
				OnDespawnEndEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.LevelStart,
				EventDispatcher.EPriority.Condition,
				OnLevelStartEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.LevelEnd,
				EventDispatcher.EPriority.Condition,
				OnLevelEndEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.LifePointsChange,
				EventDispatcher.EPriority.Condition,
				OnLifePointsChangeEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.MaxComboChange,
				EventDispatcher.EPriority.Indicator,
				OnMaxComboChangeEventHandler);	
			
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.AttackStart,
				EventDispatcher.EPriority.Condition,
				OnAttackStartEventHandler);	
		}		

		public override void Run()
		{
			base.Run();
			
			if(IsInGame)
			{
				// Check ennemy collision
				Collider2D bodyCollider = BoxCollider;
				// Tests the body collider's bounding box against all colliders, so the player's
				// own colliders also appear and are skipped below.
				int collisionCount = Physics2D.OverlapAreaNonAlloc(bodyCollider.bounds.min, 
				                                                   bodyCollider.bounds.max,
				                                                   m_collisionResults);
				for(int i=0; i<collisionCount; ++i)
				{
					Collider2D collider = m_collisionResults[i];
					
					if(collider.gameObject != gameObject)
					{
						// Colliders tagged ActorCollider lead to their owning actor; touching an
						// enemy starts an ActorHitAction with the player first and the enemy
						// second.
						if(collider.tag == "ActorCollider")
						{
							ActorCollider actorCollider = collider.gameObject.GetComponent<ActorCollider>();
							
							if(actorCollider.Actor.ActorType == EActorType.Enemy)
							{
								new ActorHitAction(new Actor[]{this, actorCollider.Actor}).Start();
							}
						}
						else if(collider.tag == "Loot")
						{
							Loot loot = collider.gameObject.GetComponent<Loot>();
							
							// A Loot-tagged object without a Loot component is skipped.
							if(loot)
							{
								Loot(loot);
							}
						}
					}
				}
			}
		}	
		
		//=============================
		// Combat Methods
		//=============================
		
		public void BaseAttack()
		{		
			CurrentAegis.BaseAttack();
		}
		
		public void EndBaseAttack()
		{
			CurrentAegis.EndBaseAttack();
		}

		public void EndBaseAttackById(int ID)
		{
			CurrentAegis.EndBaseAttackById(ID);
		}

		public void SpecialAttack()
		{			
			// The grounded state at the moment of the call chooses between the ground and the air
			// special attack.
			if(IsGrounded)
			{
				CurrentAegis.SpecialAttack();
			}
			else
			{
				CurrentAegis.SpecialAirAttack();
			}
		}

		public void StartSpecialAttackPreparation()
		{
			CurrentAegis.StartSpecialAttackPreparation();
		}

		public void CancelSpecialAttackPreparation()
		{
			CurrentAegis.CancelSpecialAttackPreparation();
		}

		public void EndSpecialAttack()
		{
			// Ends the charged form of the special attack on the current aegis.
			CurrentAegis.EndChargedSpecialAttack();
		}

		public void EndSpecialAttackByID(int ID)
		{
			CurrentAegis.EndChargedSpecialAttackById(ID);
		}
		
		//=============================
		// Events Handler
		//=============================	
		private void OnAttackStartEventHandler(PankapuEventArgs args)
		{
			AttackStartEvent attackStartArgs = args.Event as AttackStartEvent;
			
			if(attackStartArgs.Weapon.Owner == this )
			{
				if(!IsGrounded)
				{
				}
			}
		}
		
		private void OnDizzinessStartEventHandler(PankapuEventArgs args)
		{
			DizzinnessStartEvent dizzinessStartArgs = args.Event as DizzinnessStartEvent;
			
			if(dizzinessStartArgs.Actor == this)
			{				
				switch(args.Priority)
				{
				case EventDispatcher.EPriority.Condition:
					// Dizziness grants invulnerability for the same duration as a hit.
					DizzinessInvulnerabilityAction invul = new DizzinessInvulnerabilityAction(new Actor[]{this});
					invul.Duration = InvulnerabilityAfterHitDuration;
					invul.Start();
					break;
				}
			}
		}
		
		private void OnSpawnEndEventHandler(PankapuEventArgs args)
		{
			SpawnEndEvent spawnEndArgs = args.Event as SpawnEndEvent;
			
			if(spawnEndArgs.Target == this)
			{
				// Control passes back to the player only once its spawn has ended.
				new GameElementEnableAction(new GameElement[]{GetComponent<PlayerController>()}).Start();
			}
		}
		
		private void OnDespawnEndEventHandler(PankapuEventArgs args)
		{
			DespawnEndEvent despawnEndArgs = args.Event as DespawnEndEvent;
			
			if(despawnEndArgs.Target == this)
			{
				switch(args.Priority)
				{
				case EventDispatcher.EPriority.Condition:
					// Only a dead player turns the end of despawn into a level end with Death as
					// the reason.
					if(IsDead)
					{
						LevelEndAction levelEnd = new LevelEndAction();
						levelEnd.Reason = ELevelEndReason.Death;
						levelEnd.Start();
					}
					break;
				}
			}
		}
		
		private void OnLevelStartEventHandler(PankapuEventArgs args)
		{
			// Every level start spawns this player; the event content is not checked.
			SpawnAction spawn = new SpawnAction();
			spawn.Target = this;
			spawn.Start();	
		}

		private void OnLevelEndEventHandler(PankapuEventArgs args)
		{
			LevelEndEvent levelEndArgs = args.Event as LevelEndEvent;
			
			switch(args.Priority)
			{
			case EventDispatcher.EPriority.Condition:
				// Any ending other than a completed level despawns the player.
				if(levelEndArgs.Reason != ELevelEndReason.LevelCompleted)
				{
					StartDespawn();
				}
				break;
			}
		}

		private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
		{
			LifePointsChangeEvent lifePointsChangeArgs = args.Event as LifePointsChangeEvent;
			
			// Unit check
			if(lifePointsChangeArgs.Target == this && !IsDead)
			{
				// Only damage from hits gives invulnerability; a life change for any other reason,
				// or one that leaves the player dead, gives none.
				if(lifePointsChangeArgs.Reason == EFeatureChangeReason.ActorHit || 
				   lifePointsChangeArgs.Reason == EFeatureChangeReason.AttackHit ||
				   lifePointsChangeArgs.Reason == EFeatureChangeReason.ObstacleHit)
				{
					LifePointsLossInvulnerabilityAction lifePointsLossInvul = new LifePointsLossInvulnerabilityAction(new GameElement[]{this});
					lifePointsLossInvul.Duration = InvulnerabilityAfterHitDuration;
					lifePointsLossInvul.Start();
				}
			}
		}

		private void OnBraveryCrystalDestructorEventHandler(PankapuEventArgs args)
		{
			// Applies only to the aegis of type Bravery in AegisCollection.
			GetAegisByType(EAegisType.Bravery).BraveryCrystalDestructor = true;
		}

		private void OnMaxComboChangeEventHandler(PankapuEventArgs args)
		{
			MaxComboChangeEvent maxComboChangeArgs = args.Event as MaxComboChangeEvent;
			
			// Forwards the event to the aegis named in it, which handles the combo change itself.
			GetAegisByType(maxComboChangeArgs.Aegis).OnMaxComboChangeEventHandler(args, maxComboChangeArgs);
		}
		
		//=============================
		// Aegis methods
		//=============================
		public void SelectPreviousAegis()
		{
			Aegis initialAegis = CurrentAegis;
			
			int currentAegisIndex = CurrentAegisIndex;
			int iterationNb = 0;
			// Last valid index, used as both the wrap target and the attempt limit: with 4 aegises
			// at index 0 the loop asks for 3, then 2, then 1, and stops early once CurrentAegis
			// differs from the starting one.
			int maxIteration = AegisCollection.Length-1;
			
			do
			{
				if(currentAegisIndex > 0)
				{
					--currentAegisIndex;
				}
				else
				{
					currentAegisIndex = maxIteration;
				}
				
				SelectAegis(AegisCollection[currentAegisIndex].AegisType);
				
				++iterationNb;
			} while(initialAegis == CurrentAegis && iterationNb < maxIteration);
		}
		
		public void SelectNextAegis()
		{
			Aegis initialAegis = CurrentAegis;
			
			int currentAegisIndex = CurrentAegisIndex;
			int iterationNb = 0;
			int maxIteration = AegisCollection.Length-1;
			
			do
			{
				// Wraps from the last index to 0: with 4 aegises at index 2 the attempts go 3, 0,
				// 1.
				if(currentAegisIndex < maxIteration)
				{
					++currentAegisIndex;
				}
				else
				{
					currentAegisIndex = 0;
				}
				
				SelectAegis(AegisCollection[currentAegisIndex].AegisType);
				
				++iterationNb;
			} while(initialAegis == CurrentAegis && iterationNb < maxIteration);
		}

		public void SelectAegis(EAegisType aegisType)
		{
			// A request made while a change is running is dropped, not queued.
			if(!m_aegisChangeAction.IsRunning)
			{
				// The reused action gets the current and requested types each time before it
				// starts.
				m_aegisChangeAction.PreviousAegisType = CurrentAegis.AegisType;
				m_aegisChangeAction.AegisType = aegisType;
				m_aegisChangeAction.Start();
			}
		}

		public void EndAegisChange()
		{
			// Stopping the shared action lets SelectAegis accept a new request.
			m_aegisChangeAction.Stop();	
		}

		
		public Aegis GetAegisByType(EAegisType type)
		{
			// Returns the first aegis of the given type, or null when none matches.
			foreach(Aegis aegis in AegisCollection)
			{
				if(aegis.AegisType == type)
				{
					return aegis;
				}
			}
			
			return null;
		}
		
		private void OnAegisChangeStartEventHandler(PankapuEventArgs args)
		{
			AegisChangeStartEvent aegisChangeStart = args.Event as AegisChangeStartEvent;
			
			if(aegisChangeStart.Target == this)
			{
				switch(args.Priority)
				{
				case EventDispatcher.EPriority.Validator:
					// Each check only sets IsCancelled, so any single failing condition cancels
					// the change: no aegis, the same aegis, dizziness, being out of game, or a
					// destination that is missing or still locked.
					if(aegisChangeStart.AegisType == EAegisType.None || 
					   aegisChangeStart.AegisType == CurrentAegis.AegisType)
					{
						aegisChangeStart.IsCancelled = true;
					}
					
					if(IsDizzy)
					{
						aegisChangeStart.IsCancelled = true;
					}
					
					if(!IsInGame)
					{
						aegisChangeStart.IsCancelled = true;
					}
					
					Aegis destinationAegis = GetAegisByType(aegisChangeStart.AegisType);
					
					if(destinationAegis == null || !destinationAegis.IsUnlocked)
					{
						aegisChangeStart.IsCancelled = true;
					}
					break;
				case EventDispatcher.EPriority.Indicator:
					// The Indicator pass only logs switches made while an attack was being
					// prepared.
					if(aegisChangeStart.WasPreparingAttack)
					{
						Debug.Log ("COMBO SWITCH between " + aegisChangeStart.PreviousAegisType + " and " + aegisChangeStart.AegisType);
					}
					break;
				}
			}
		}

		private void OnAegisChangeApplyEventHandler(PankapuEventArgs args)
		{
			AegisChangeApplyEvent aegisChangeApplyEvent = args.Event as AegisChangeApplyEvent;
			
			if(aegisChangeApplyEvent.Target == this)
			{
				// CurrentAegis changes here, when the apply event arrives, not when the change is
				// requested.
				SetCurrentAegis(aegisChangeApplyEvent.AegisType);
			}
		}

		private void OnAegisUnlockEventHandler(PankapuEventArgs args)
		{
			AegisUnlockEvent aegisUnlockEvent = args.Event as AegisUnlockEvent;
			
			switch(args.Priority)
			{
			case EventDispatcher.EPriority.Indicator:
					// Marks the named aegis as unlocked, so later Validator checks no longer
					// cancel a change to it.
					GetAegisByType(aegisUnlockEvent.Aegis).IsUnlocked = true;
				break;
			}
		}
		
		private void SetCurrentAegis(EAegisType type)
		{
			// Takes the first aegis of the type and updates both CurrentAegis and its index; an
			// unknown type leaves both unchanged.
			for(int i=0; i<AegisCollection.Length; ++i)
			{
				Aegis aegis = AegisCollection[i];
				
				if(aegis.AegisType == type)
				{
					CurrentAegis = aegis;
					CurrentAegisIndex = i;
					
					break;
				}
			}
		}
	}
}
