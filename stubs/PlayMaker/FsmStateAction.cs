// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmStateAction): an action of a state, entered, updated until it finishes, exited.
namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		internal bool m_finished;

		/// <summary>
		/// The state machine the action belongs to.
		/// </summary>
		public Fsm Fsm
		{
			get;
			set;
		}

		public virtual void Reset()
		{
		}

		/// <summary>
		/// Called when the state is entered.
		/// </summary>
		public virtual void OnEnter()
		{
		}

		/// <summary>
		/// Called every frame until the action finishes.
		/// </summary>
		public virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Called when the state is left.
		/// </summary>
		public virtual void OnExit()
		{
		}

		public void Finish()
		{
			m_finished = true;
		}
	}
}
