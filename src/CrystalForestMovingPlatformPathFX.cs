/*
 * Sends pooled particle effects along a moving platform path at a fixed speed. Run advances every
 * active Item and drops those that report they are finished. Every Tick seconds it also takes an
 * effect from the pool and starts a new Item on the first edge. Each Item walks the path's edges
 * in order and places its effect by distance travelled, on a line, a circle arc or a bezier
 * polyline. Emission is switched off once the Item passes the last edge.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	public class CrystalForestMovingPlatformPathFX : GameElement
	{
		public MovingPlatformPath Path;
		public ParticleSystemController Prefab;
		public float Tick = 3;
		public float Speed = 3;

		private List<Item> m_activeItems = new List<Item>();
		private MonoBehaviourPool<ParticleSystemController> m_pool;
		private float m_spawnTimer;

		protected override void Awake()
		{
			base.Awake();
			this.m_pool = new MonoBehaviourPool<ParticleSystemController>(this.Prefab, 1, true);
		}

		public override void Run()
		{
			base.Run();

			// Iterates backwards so RemoveAt does not skip the item that shifts into the removed
			// slot.
			for (int i = m_activeItems.Count - 1; i >= 0; --i)
			{
				Item item = m_activeItems[i];

				if (item.Run() == false)
					m_activeItems.RemoveAt(i);
			}

			m_spawnTimer += Time.deltaTime;

			// Uses a strict comparison and resets to 0, discarding leftover time. With Tick 3, a
			// spawn happens on the first frame after more than 3 seconds have passed.
			if (m_spawnTimer > Tick)
			{

				m_spawnTimer = 0;
				ParticleSystemController obj = m_pool.GetObject();
				obj.gameObject.SetActive(true);

				m_activeItems.Add(new Item(obj, Path, Speed));
			}

		}


		private class Item
		{
			private ParticleSystemController Object;
			private MovingPlatformPath Path;
			private float Speed;

			private int m_currentEdgeIndex;
			private MovingPlatformPath.Edge m_currentEdge;

			private float m_timer;
			private float m_duration;

			private Vector2 m_startPosition;
			private Vector2 m_targetPosition;


			public Item(ParticleSystemController obj, MovingPlatformPath path, float speed)
			{
				this.Object = obj;
				this.Path = path;
				this.Speed = speed;

				this.SetCurrentEdge(0);
			}

			public bool Run()
			{
				m_timer += Time.deltaTime;

				// A loop rather than an if, so one long frame can cross several short edges. Spare
				// time carries over; for example, a timer of 1.3 on an edge lasting 1.0 leaves 0.3
				// on the next edge.
				while (m_timer > m_duration)
				{
					m_timer -= m_duration;

					if (!SelectNextEdge())
					{
						this.Object.EnableEmission = false;
						return false;
					}
				}

				Vector2 position = Vector2.zero;
				float distance = (this.Speed * m_timer);
				// Fraction of the current edge covered, from 0 at its first point to 1 at its
				// second.
				float amount = distance / m_currentEdge.Distance;
				switch (this.m_currentEdge.Type)
				{
					case MovingPlatformPath.Edge.EType.Line:
					{

						position = Vector2.Lerp(this.m_startPosition, this.m_targetPosition, amount);

						break;
					}

					case MovingPlatformPath.Edge.EType.ArcCircle:
					{
						// Angle from the circle centre to the edge's first point. The edge's
						// CircleAngle, in degrees, is added in proportion to amount.
						float angle = Mathf.Atan2(Path.Points[m_currentEdge.Point1].Position.y - m_currentEdge.CircleCenter.y, Path.Points[m_currentEdge.Point1].Position.x - m_currentEdge.CircleCenter.x);
						angle += Mathf.Lerp(0, m_currentEdge.CircleAngle * Mathf.Deg2Rad, amount);

						position.x = Path.Position.x + m_currentEdge.CircleCenter.x + Mathf.Cos(angle) * m_currentEdge.CircleRadius;
						position.y = Path.Position.y + m_currentEdge.CircleCenter.y + Mathf.Sin(angle) * m_currentEdge.CircleRadius;
						break;
					}

					case MovingPlatformPath.Edge.EType.Bezier:
					{
						Vector2[] bezierPoints = m_currentEdge.BezierPoints;

						// Walks the bezier sample points, summing segment lengths until the
						// distance travelled falls inside one segment, then interpolates within
						// that segment.
						float testDistance = 0;
						Vector2 previous = bezierPoints[0];
						for (int i = 1; i < bezierPoints.Length; ++i)
						{
							Vector2 n = bezierPoints[i];
							float dist = Vector2.Distance(n, previous);

							if (testDistance + dist > distance)
							{
								var k = (distance - testDistance) / dist;
								position = Path.Position + Vector2.Lerp(previous, n, k);
								break;
							}

							testDistance += Vector2.Distance(n, previous);
							previous = n;
						}
						break;
					}
				}

				this.Object.transform.position = DisplayHelper.PixelPerfectRound(position);

				return true;
			}
			private bool SelectNextEdge()
			{
				// Moves to the next edge only while one remains; returning false makes Run end the
				// Item.
				if (m_currentEdgeIndex < Path.Edges.Count - 1)
				{
					SetCurrentEdge(++m_currentEdgeIndex);
					return true;
				}

				return false;
			}

			private void SetCurrentEdge(int index)
			{
				this.m_currentEdgeIndex = index;
				this.m_currentEdge = Path.Edges[index];
				// Seconds needed to cross this edge at Speed; for example, a distance of 6 at
				// speed 3 takes 2 seconds.
				this.m_duration = m_currentEdge.Distance / this.Speed;
				// Path points are local, so Path.Position is added to get world positions.
				this.m_startPosition = Path.Position + Path.Points[m_currentEdge.Point1].Position;
				this.m_targetPosition = Path.Position + Path.Points[m_currentEdge.Point2].Position;
			}

		}
	}
}
