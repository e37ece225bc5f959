// Stand-in for PlayMaker (PlayMakerFSM, global namespace): the component running an Fsm; it starts in Start and updates every frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public Fsm Fsm
	{
		get;
		private set;
	} = new Fsm();

	public FsmVariables FsmVariables
	{
		get;
	} = new FsmVariables();

	/// <summary>
	/// Adds a state running the given actions in order.
	/// </summary>
	public void AddState(string name, params FsmStateAction[] actions)
	{
		Fsm.AddState(name, actions);
	}

	/// <summary>
	/// In state from, the event eventName moves to state to ("FINISHED" is sent when every action
	/// of the state has finished).
	/// </summary>
	public void AddTransition(string from, string eventName, string to)
	{
		Fsm.AddTransition(from, eventName, to);
	}

	/// <summary>
	/// Name of the state the machine is in.
	/// </summary>
	public string ActiveStateName
	{
		get { return Fsm.ActiveStateName; }
	}

	public void SetStartState(string name)
	{
		Fsm.SetStartState(name);
	}

	void Start()
	{
		Fsm.Start();
	}

	void Update()
	{
		Fsm.Update();
	}

	/// <summary>
	/// A machine destroyed with its scene leaves its state, so its actions let go of the game's events.
	/// </summary>
	void OnDestroy()
	{
		Fsm.Stop();
	}
}
