/*
 * Holds inspector settings (a tile count, offsets, loop, top and bottom sprites, and collider
 * offsets), plus serialized references to child objects, a top, a bottom and a BoxCollider2D. No
 * behaviour is defined here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	[RequireComponent (typeof(BoxCollider2D))]
	public class TreeTiler : MonoBehaviour
	{
		public int Tile = 1;
		public Vector2 TopOffset = Vector2.zero;
		public Vector2 BottomOffset = Vector2.zero;
		public float TileOffset;
		public List<Sprite> LoopSprites;
		public Sprite TopSprite;
		public Sprite BottomSprite;
		public float ColliderTopOffset;
		public float ColliderBottomOffset;
		
		[SerializeField]
		private List<GameObject> m_childs = new List<GameObject> ();
		[SerializeField]
		private GameObject m_top;
		[SerializeField]
		private GameObject m_bottom;
		[SerializeField]
		private BoxCollider2D m_boxCollider;
	}
}
