/*
 * Simulates a 2D water surface as a row of spring points spread across Width units. Start builds
 * the points, a LineRenderer outline, a mesh of one quad per segment, a row of trigger colliders,
 * and reparents the floating objects. Each Update pulls every point back toward rest with damping,
 * adds moving random sine waves for display, and spreads height differences to neighbours. It then
 * copies the displayed heights into the line, the mesh top edge, the collider offsets and the
 * floating objects. A splash sets one point's velocity, and comes from mouse clicks, triggers and
 * collisions, including those that WaterFloatingObject forwards.
 */
using UnityEngine;

namespace Pankapu {
	public class Water : MonoBehaviour {
		public GameObject[] FloatingObjects;
		//@Private
		protected LineRenderer m_lineRenderer;
		protected int m_count;
		protected Point[] m_points; //@ All points
		protected Mesh m_mesh;
		protected GameObject m_meshObject;
		protected BoxCollider2D[] m_colliders;
		/// <summary>
		/// Overwritten in Start with BackgroundWavesCount newly generated waves.
		/// </summary>
		public BackgroundWave[] m_backgroundWaves;
		
		public float PointsByPixel = 1.0f; //@Set the points resolution
		
		public float Damping = 0.05f;
		public float Spread = 0.025f;
		
		public int Width = 10;
		public int Height = 3;
		
		public int CollidersCount = 10;
		public int BackgroundWavesCount = 3;
		public float BackgroundWaveMaxHeight = 0.1f;
		public float BackgroundWaveMinHeight = 0.05f;
		public float BackgroundWaveMaxCompression = 0.3f;
		public float BackgroundWaveMinCompression = 0.2f;
		public float BackgroundWaveMaxSpeed = 20f;
		public float BackgroundWaveMinSpeed = 10f;
		
		//@ Class to represent each point
		protected class Point{
			
			public float X{ get; set; }
			public float Y{ get; set; }
			public float DisplayedY{ get; set; }
			
			public float Acceleration{ get; set; }
			public float Velocity{ get; set; }
		}
		public class BackgroundWave
		{
			
			public float SineAmplitude{ get; set; }
			public float SineStretch{ get; set; }
			public float OffsetStrech{ get; set; }
			public float Speed{ get; set; }
			public float PhaseOffset{ get; set; }
		}
		
		
		//@ Use this for initialization
		private void Start() {
			// Each wave draws its amplitude, stretches and speed uniformly between the matching
			// min and max, and its PhaseOffset starts at 0.
			m_backgroundWaves = new BackgroundWave[BackgroundWavesCount];
			for (int i = 0; i < BackgroundWavesCount; i++)
			{
				BackgroundWave wave = new BackgroundWave();
				wave.SineAmplitude = BackgroundWaveMinHeight + Random.value * (BackgroundWaveMaxHeight - BackgroundWaveMinHeight);
				wave.SineStretch = BackgroundWaveMinCompression + Random.value * (BackgroundWaveMaxCompression - BackgroundWaveMinCompression);
				wave.OffsetStrech = BackgroundWaveMinCompression + Random.value * (BackgroundWaveMaxCompression - BackgroundWaveMinCompression);
				wave.Speed = BackgroundWaveMinSpeed + Random.value * (BackgroundWaveMaxSpeed - BackgroundWaveMinSpeed);
				m_backgroundWaves[i] = wave;
			}
			// Find references
			m_lineRenderer = GetComponent<LineRenderer>();
			//find the number of initial points
			int count = m_count = (int) Mathf.Round(Width*100* PointsByPixel)+1;
			m_lineRenderer.SetVertexCount(count);
			
			// For 1001 points over Width 10, neighbouring points are 0.01 apart.
			float delta = (float)Width / (count-1) ;
			
			
			m_points = new Point[m_count];
			
			for (int i = 0; i < count; i++) {
				Point p = new Point (){ X=i*delta, Y=0, Velocity=0, Acceleration=0, DisplayedY = 0};
				m_points[i] = p;
				m_lineRenderer.SetPosition(i,new Vector3(p.X, p.Y));
			}
			int length = m_count - 1;
			int left = 0;
			int k = 0;
			// Each segment has its own four vertices (top-left, top-right, bottom-left,
			// bottom-right) and two triangles. As a result, Update only needs to rewrite the two
			// top vertices of each segment.
			Vector3[] vertices = new Vector3[length * 4];
			Vector2[] uvs = new Vector2[length * 4];
			int[]  triangles = new int[length*6];
			for (int i=0; i < length; i++)
			{
				Point p = m_points[i];
				Point p_next = m_points[i+1];
				
				// Triangle rights
				triangles[k++] = left;
				triangles[k++] = left+1;
				triangles[k++] = left+3;
				// Triangle lefts
				triangles[k++] = left+3;
				triangles[k++] = left+2;
				triangles[k++] = left;
				vertices[left] = new Vector3 (p.X, p.Y);
				// U runs from 0 to 1 across the width, and V is 1 at the surface and 0 at the
				// bottom, -Height.
				uvs[left++] = new Vector2(p.X/Width,1);
				vertices[left] = new Vector3(p_next.X, p_next.Y);
				uvs[left++] = new Vector2(p_next.X/Width,1);
				vertices[left] = new Vector3 (p.X, -Height);
				uvs[left++] = new Vector2(p.X/Width,0);
				vertices[left] = new Vector3(p_next.X, -Height);
				uvs[left++] = new Vector2(p_next.X/Width,0);
			}
			
			m_mesh = new Mesh();
			m_mesh.vertices = vertices;
			m_mesh.uv = uvs;
			m_mesh.triangles = triangles;
			//@ set the mesh in the mesh filter
			GetComponent<MeshFilter>().mesh = m_mesh;
			//@Add the rigidbody to the water
			Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
			// Being kinematic, the body is not moved by physics forces, yet its trigger colliders
			// still report contacts.
			rb.isKinematic = true;
			m_colliders = new BoxCollider2D[CollidersCount];
			// The colliders split the width evenly: Width 10 with 10 colliders gives 1-unit boxes
			// centred at 0.5, 1.5 and so on.
			float collsizeX = (float)Width/CollidersCount;
			//@ Place the first collider at the initial position
			float collposX = collsizeX/ 2f;
			for (int i = 0; i < CollidersCount; i++) {
				//@ Add collider
				BoxCollider2D coll = gameObject.AddComponent<BoxCollider2D>();
				coll.offset = new Vector2(collposX, 0); 
				coll.size = new Vector2(collsizeX, 0.1f);
				coll.isTrigger = true;
				//@ Increment the collider position
				collposX += collsizeX;
				m_colliders[i] = coll;
			}
			// Each floating object is snapped to the surface line and given a back-reference, so
			// it must carry a WaterFloatingObject.
			foreach (var item in FloatingObjects) {
				item.transform.parent = transform;
				Vector3 localPos = item.transform.localPosition;
				localPos.y = 0;
				item.transform.localPosition = localPos;
				item.GetComponent<WaterFloatingObject>().Parent = this;
			}
		}
		//@ Update is called once per frame
		private void Update() 
		{
			//@ update the points
			for (int i = 0; i < m_count; i++) {
				Point p = m_points[i];
				// apply some friction force
				float force;
				//@ apply Hook Law + friction
				force = 0.025f * p.Y + p.Velocity * Damping;
				
				p.Acceleration = - force;
				
				//@ Update the position and the velocity
				p.Y += p.Velocity;
				// The sine waves are added only to the displayed height, so they never feed back
				// into the spring simulation.
				p.DisplayedY = p.Y + OverlapSines( p.X );
				p.Velocity += p.Acceleration;
				//@ update the linerenderer positions
				m_lineRenderer.SetPosition(i, new Vector3(p.X,p.DisplayedY));
			}
			foreach (BackgroundWave wave in m_backgroundWaves) {
				wave.PhaseOffset += Time.deltaTime * wave.Speed;
			}
			//@ propagation of the waves
			float[] neighbourDeltas = new float[m_count];
			for (int i = 0; i < m_count; i++) 
			{
				Point p = m_points[i];
				if (i > 0){
					Point leftP = m_points[i-1];
					neighbourDeltas[i] += Spread*(leftP.Y-p.Y);
				}
				if (i < m_count-1){
					Point rightP = m_points[i+1];
					neighbourDeltas[i] += Spread*(rightP.Y-p.Y);
				}
				p.Velocity += neighbourDeltas[i];
			}
			for (int i = 0; i < m_count; i++) 
			{
				Point p = m_points[i];
				p.Y += neighbourDeltas[i];
			}
			int length = m_count - 1;
			int left = 0;
			Vector3[] vertices = m_mesh.vertices;
			Vector2[] uvs = m_mesh.uv;
			for (int i=0; i < length; i++) {
				
				Point p = m_points[i];
				Point p_next = m_points[i+1];
				
				vertices[left].y = p.DisplayedY;
				// V is stretched with height: with Height 3, a displayed height of 0.3 gives V =
				// 1.1.
				uvs[left++].y = 1.0f + p.DisplayedY/Height;
				vertices[left].y = p_next.DisplayedY;
				uvs[left++].y = 1.0f + p_next.DisplayedY/Height;
				// The two bottom vertices stay fixed at -Height.
				left++;
				left++;
			}
			// Reassigning is required because Mesh.vertices and Mesh.uv return copies.
			m_mesh.vertices = vertices;
			m_mesh.uv = uvs;
			for (int i = 0; i < m_colliders.Length; i++)
			{
				Vector2 offset = m_colliders[i].offset;
				// Each collider takes the height of the point nearest its centre x.
				Point p = m_points[GetPointIndexByLocalPosition(offset.x)];
				offset.y = p.DisplayedY;
				m_colliders[i].offset = offset;
			}
			foreach (var item in FloatingObjects) {
				Vector3 pos = item.transform.localPosition;
				// Floating objects follow the collider under them, so their motion is coarser than
				// the surface line.
				int index = GetColliderIndexByLocalPosition(pos.x);
				pos.y = m_colliders[index].offset.y;
				item.transform.localPosition = pos;
			}
			//@ Splash on mouse click
			if (Input.GetMouseButtonDown(0))
			{
				// The click is converted into the water's local space and splashes with a velocity
				// of -0.25.
				Vector3 pos = m_lineRenderer.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				Splash(pos.x,-0.25f);
			}
		}
		//@ When a body collide with the trigger activated by the water, apply a force depending on it's velocity
		private void OnTriggerEnter2D(Collider2D hit) 
		{
			if (hit.GetComponent<Rigidbody2D>() != null)
			{
				float velocity = 0f;
				// A falling body splashes at -0.4 and one moving sideways at -0.15; any other body
				// does not splash.
				if (hit.GetComponent<Rigidbody2D>().velocity.y < 0)
				{
					velocity = -0.4f;
				}
				else if (hit.GetComponent<Rigidbody2D>().velocity.x != 0)
				{
					velocity = -0.15f;
				}
				
				if (velocity < 0)
				{
					Splash(m_lineRenderer.transform.InverseTransformPoint(hit.transform.position).x, velocity);
				}
			}
		}
		
		public void OnCollisionEnter2D(Collision2D collision)
		{
			float velocity = 0f;
			// Only impacts faster than 5 upward in relative velocity splash.
			if (collision.relativeVelocity.y > 5)
			{
				velocity = -0.4f;
			}
			
			if (velocity < 0)
			{
				Splash(m_lineRenderer.transform.InverseTransformPoint(collision.collider.transform.position).x,velocity);
			}
		}
		
		protected float OverlapSines(float position)
		{
			float result = 0;
			foreach (BackgroundWave wave in m_backgroundWaves) {
				result += wave.SineAmplitude * Mathf.Sin(position * 10 * wave.SineStretch + wave.PhaseOffset * wave.OffsetStrech);
			}
			return result;
		}
		
		public int GetPointIndexByLocalPosition(float localPosition)
		{
			// Uses the line's world-space bounds width and rounds the fraction times the point
			// count. With 1001 points over 10 units, x = 2.5 gives index 250, and x = 10 gives
			// 1001, which is clamped to 1000.
			float posPercent = localPosition / m_lineRenderer.bounds.size.x;
			int index = (int)Mathf.Round(posPercent * m_count);
			index = Mathf.Max(0, Mathf.Min(m_count-1, index));
			return index;
		}
		public int GetColliderIndexByLocalPosition(float localPosition)
		{
			float posPercent = localPosition / m_lineRenderer.bounds.size.x;
			// Collider i spans the slot from i to i + 1 widths, so the slot is floored.
			int index = (int)Mathf.Floor(posPercent * CollidersCount);
			index = Mathf.Max(0, Mathf.Min(CollidersCount-1, index));
			return index;
		}
		public void Splash(float localPosition, float velocity)
		{
			Splash(GetPointIndexByLocalPosition(localPosition),velocity);
		}
		
		/// <summary>
		/// The velocity is overwritten, not added, and the index is used unclamped, unlike in the
		/// position overload.
		/// </summary>
		public void Splash(int index, float velocity)
		{
			//@ Setting the velocity of the touched particle 
			//+ Throw the propagation process
			m_points[index].Velocity = velocity;
		}
	}
}
