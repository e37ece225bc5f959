/*
 * PlayMaker action that checks each frame whether any listed trigger collider touches any listed
 * actor collider, then sends TrueEvent and finishes.
 */
using Pankapu;

namespace Pankapu.Playmaker
{
	public class ActorTriggerEnterCondition : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public ActorCollider[] ActorsCollider;
		public UnityEngine.Collider2D[] Triggers;
		
		public HutongGames.PlayMaker.FsmEvent TrueEvent;
		#endregion

		#region Constructors
		public ActorTriggerEnterCondition()
		{
		}
		#endregion

		#region PlayMaker Methods Implementation
		public override void Reset()
		{
			// Reset leaves both arrays empty, so until they are filled OnUpdate finds no pair and
			// never fires.
			ActorsCollider = new ActorCollider[0];
			Triggers = new UnityEngine.Collider2D[0];
		}

		public override void OnUpdate()
		{
			// Fires once, at the first touching pair found in the frame.
			for (int i = 0; i < Triggers.Length; ++i)
			{
				UnityEngine.Collider2D trigger = Triggers[i];
				for (int j = 0; j < ActorsCollider.Length; ++j)
				{
					if (trigger.IsTouching(ActorsCollider[j].Collider))
					{
						Fsm.Event(TrueEvent);
						this.Finish();
						return;
					}
				}
			}
		}
		#endregion
	}
}
