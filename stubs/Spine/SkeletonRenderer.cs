// Stand-in for the Spine-Unity runtime (SkeletonRenderer, global namespace): holds the skeleton data and the skeleton; nothing is drawn.
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
	public Spine.Skeleton skeleton;

	// Kept by Instantiate, as a prefab keeps its skeleton data asset.
	[SerializeField]
	private Spine.SkeletonData m_skeletonData;

	/// <summary>
	/// The placeholder data, set by whoever builds the object (see Spine.SkeletonData.FromJson).
	/// Setting it again rebuilds the skeleton.
	/// </summary>
	public Spine.SkeletonData skeletonData
	{
		get { return m_skeletonData; }
		set
		{
			m_skeletonData = value;
			if (skeleton != null)
			{
				Initialize();
			}
		}
	}

	public Spine.Skeleton Skeleton
	{
		get { return skeleton; }
	}

	/// <summary>
	/// Builds the skeleton from the data (empty data when none is set).
	/// </summary>
	protected virtual void Initialize()
	{
		if (m_skeletonData == null)
		{
			m_skeletonData = Spine.SkeletonData.FromJson("{}");
		}
		skeleton = new Spine.Skeleton(m_skeletonData);
	}
}
