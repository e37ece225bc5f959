using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Base of every level element run by GameManager. An element is added to GameManager's list
	/// when it starts (after every Awake of its scene, so GameManager is listening) and removed when
	/// it is destroyed.
	/// </summary>
	public abstract class GameElement : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Pause types that stop this element from running (bit flags)
		/// </summary>
		public EPauseType AffectedByPause = EPauseType.Pause | EPauseType.Dialog;

		/// <summary>
		/// Cached transform, set in Awake
		/// </summary>
		protected Transform m_transform;

		#endregion

		#region Properties

		/// <summary>
		/// Gets/Sets the element's world position
		/// </summary>
		public virtual Vector3 Position
		{
			get { return m_transform.position; }
			set { m_transform.position = value; }
		}

		/// <summary>
		/// Gets/Sets the element's position relative to its parent
		/// </summary>
		public Vector3 LocalPosition
		{
			get { return m_transform.localPosition; }
			set { m_transform.localPosition = value; }
		}

		/// <summary>
		/// Gets/Sets the facing, given by the sign of the x scale: the world scale is read, so an
		/// element under a flipped parent faces with it; setting flips the local x scale.
		/// </summary>
		public bool LookingToTheRight
		{
			get { return m_transform.lossyScale.x > 0; }
			set
			{
				if (value != LookingToTheRight)
				{
					Vector3 scale = m_transform.localScale;
					scale.x = -scale.x;
					m_transform.localScale = scale;
				}
			}
		}

		#endregion

		#region MonoBehaviour methods

		/// <summary>
		/// Called on element creation, before being added to elements list
		/// </summary>
		protected virtual void Awake()
		{
			m_transform = transform;
		}

		/// <summary>
		/// Called before the first frame the element is enabled; adds it to the elements list
		/// </summary>
		protected virtual void Start()
		{
			EventDispatcher.Singleton.Dispatch(new GameElementCreationEvent() { Element = this });
		}

		/// <summary>
		/// Called when element or its parent game object is enabled
		/// </summary>
		protected virtual void OnEnable()
		{
		}

		/// <summary>
		/// Called when element or its parent game object is disabled
		/// </summary>
		protected virtual void OnDisable()
		{
		}

		/// <summary>
		/// Called when the behaviour is being destroyed; removes it from the elements list
		/// </summary>
		protected virtual void OnDestroy()
		{
			EventDispatcher.Singleton.Dispatch(new GameElementDestroyEvent() { Element = this });
		}

		#endregion

		#region Run methods

		/// <summary>
		/// Called first on each frame, before physic calculations
		/// </summary>
		public virtual void PreRun()
		{
		}

		/// <summary>
		/// Physic calculations
		/// </summary>
		public virtual void PhysicRun()
		{
		}

		/// <summary>
		/// Called after every element's physic calculations
		/// </summary>
		public virtual void PhysicLateRun()
		{
		}

		/// <summary>
		/// Main run method, used for high CPU stuffs
		/// </summary>
		public virtual void Run()
		{
		}

		/// <summary>
		/// Called after the cameras have moved, for visual updates
		/// </summary>
		public virtual void LateRun()
		{
		}

		#endregion
	}
}
