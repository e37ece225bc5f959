// Stand-in for the Spine-Unity runtime (SkeletonAnimation, global namespace): owns the AnimationState and advances it every frame.
using System;
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer
{
	/// <summary>
	/// The animation state, null until Awake created it.
	/// </summary>
	public Spine.AnimationState state;

	/// <summary>
	/// Raised once the state has been created.
	/// </summary>
	public event EventHandler StateCreated;

	public Color Tint
	{
		get;
		set;
	} = Color.white;

	/// <summary>
	/// Name of the animation playing on track 0, or null.
	/// </summary>
	public string AnimationName
	{
		get
		{
			Spine.TrackEntry entry = state != null ? state.GetCurrent(0) : null;
			return entry != null ? entry.Animation.Name : null;
		}
	}

	protected override void Initialize()
	{
		base.Initialize();

		// Data set later goes to the existing state, so handlers already attached stay.
		if (state != null)
		{
			state.Data.skeletonData = skeletonData;
			return;
		}

		state = new Spine.AnimationState(new Spine.AnimationStateData(skeletonData));
		if (StateCreated != null)
		{
			StateCreated(this, EventArgs.Empty);
		}
	}

	void Awake()
	{
		Initialize();
	}

	void Update()
	{
		state.Update(Time.deltaTime);
	}
}
