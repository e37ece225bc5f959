/*
 * Makes an object bob and sway around its starting local position and rotation using independent
 * sine waves per axis. Start picks a random amplitude and phase speed for each axis between the
 * configured minimum and maximum, so copies of the same prefab drift out of step. Update applies
 * the sine offsets to the stored start pose, then advances each phase by elapsed time.
 */
using UnityEngine;
using NSConstants;

namespace Pankapu
{
	public class FloatingObject : MonoBehaviour
	{
		public Vector2 MinOffset = new Vector2(0.05f, 0.05f);
		public Vector2 MaxOffset = new Vector2(0.2f, 0.2f);
		public float MinPhaseSpeed = 1;
		public float MaxPhaseSpeed = 2;

		public Vector3 RotationMin = new Vector3(0, 0, 0);
		public Vector3 RotationMax = new Vector3(0, 0, 0);
		public Vector3 RotationPhaseMinSpeed = new Vector3(1, 1, 1);
		public Vector3 RotationPhaseMaxSpeed = new Vector3(2, 2, 2);

		protected Vector2 m_offset;
		protected float m_xPhaseSpeed;
		protected float m_yPhaseSpeed;

		protected Vector3 m_startPosition;
		protected float m_currentXPhase;
		protected float m_currentYPhase;

		protected Vector3 m_rotationOffset;
		protected Vector3 m_rotationPhaseSpeed;
		protected Vector3 m_startRotation;
		protected Vector3 m_currentRotationPhase;

		void Start ()
		{
			this.m_startPosition = transform.localPosition;
			this.m_startRotation = transform.localEulerAngles;
			// A random factor from 0 to 1 drives each lerp. For example, MinOffset.x of 0.05,
			// MaxOffset.x of 0.2 and a factor of 0.5 give an x amplitude of 0.125.
			this.m_offset = new Vector2(Mathf.Lerp(MinOffset.x, MaxOffset.x, Random.Range(0f, 1f)), Mathf.Lerp(MinOffset.y, MaxOffset.y, Random.Range(0f, 1f)));
			this.m_xPhaseSpeed = Mathf.Lerp(MinPhaseSpeed, MaxPhaseSpeed, Random.Range(0f, 1f));
			this.m_yPhaseSpeed = Mathf.Lerp(MinPhaseSpeed, MaxPhaseSpeed, Random.Range(0f, 1f));

			// With the default zero minimum and maximum, every rotation amplitude is zero and the
			// object does not turn.
			this.m_rotationOffset = new Vector3(Mathf.Lerp(RotationMin.x, RotationMax.x, Random.Range(0f, 1f)), Mathf.Lerp(RotationMin.y, RotationMax.y, Random.Range(0f, 1f)), Mathf.Lerp(RotationMin.z, RotationMax.z, Random.Range(0f, 1f)));

			this.m_rotationPhaseSpeed.x = Mathf.Lerp(RotationPhaseMinSpeed.x, RotationPhaseMaxSpeed.x, Random.Range(0f, 1f));
			this.m_rotationPhaseSpeed.y = Mathf.Lerp(RotationPhaseMinSpeed.y, RotationPhaseMaxSpeed.y, Random.Range(0f, 1f));
			this.m_rotationPhaseSpeed.z = Mathf.Lerp(RotationPhaseMinSpeed.z, RotationPhaseMaxSpeed.z, Random.Range(0f, 1f));
		}

		void Update ()
		{
			// Offsets are added to the stored start values rather than accumulated, so the object
			// stays centred on its start pose. Phases begin at zero, so the first frame sits
			// exactly at that pose.
			transform.localPosition = this.m_startPosition + new Vector3(Mathf.Sin(this.m_currentXPhase) * this.m_offset.x, Mathf.Sin(this.m_currentYPhase) * this.m_offset.y);

			transform.localEulerAngles = this.m_startRotation + new Vector3(Mathf.Sin(this.m_currentRotationPhase.x) * this.m_rotationOffset.x, Mathf.Sin(this.m_currentRotationPhase.y) * this.m_rotationOffset.y, Mathf.Sin(this.m_currentRotationPhase.z) * this.m_rotationOffset.z);

			this.m_currentXPhase += this.m_xPhaseSpeed * Time.deltaTime;
			this.m_currentYPhase += this.m_yPhaseSpeed * Time.deltaTime;
			this.m_currentRotationPhase += this.m_rotationPhaseSpeed * Time.deltaTime;
		}
	}
}
