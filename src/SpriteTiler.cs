/*
 * Fills a Tile.x by Tile.y grid with child sprite objects, in edit mode as in play mode, with the
 * host's own renderer standing as cell (1,1). Refresh destroys the current children and rebuilds
 * them, copying the host's sorting and color. Each cell takes its previous sprite when
 * KeepExistingSprites holds, else a random LoopSprites entry, else the host sprite. Changing
 * GenerateUpwards triggers a refresh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	[RequireComponent (typeof(SpriteRenderer))]
	[ExecuteInEditMode]
	public class SpriteTiler: MonoBehaviour
	{		
		
		//////////////
		// ATTRIBUTES
		//////////////
		
		// Sprites duplicates
		private Sprite[,]  m_spritesBackup;	
	

		//////////////
		// PROPERTIES
		//////////////
		[SerializeField]
		private Vector2 m_tile = Vector2.one;
		
		public List<Sprite> LoopSprites = new List<Sprite> ();

		// TileOffset
		[SerializeField]
		private Vector2 m_tileOffset = Vector2.zero;
		
		public bool KeepExistingSprites = true;	

		// GrenerateUpwads
		[SerializeField]
		private bool m_generateUpwards = true;

		// Childs
		[SerializeField]
		private List<GameObject> m_childs = new List<GameObject> ();		

		// Tile
		public Vector2 Tile {
			get {
				return m_tile;
			}
		}

		// TileOffset
		public Vector2 TileOffset {
			get {
				return m_tileOffset;
			}
		}

		// GrenerateUpwads
		public bool GenerateUpwards {
			get {
				return m_generateUpwards;
			}
			set {
				bool previous = GenerateUpwards;
				m_generateUpwards = value;
				if (previous != GenerateUpwards) {
					Refresh ();
				}
			}
		}

		//////////
		// METHODS
		//////////

		public void Refresh ()
		{
			SpriteRenderer hostRenderer = GetComponent<SpriteRenderer> ();

			// Backs up the existing tiles' sprites by cell: the children were made row by row,
			// skipping cell (1,1).
			if (KeepExistingSprites && m_childs.Count > 0) {
				m_spritesBackup = new Sprite[(int)Tile.x, (int)Tile.y];
				// Child k holds cell k+1 in row-major order: with Tile (3,2), child 0 goes to
				// [1,0] and child 2 to [0,1]. The bound stops at the grid's last cell if the grid
				// shrank.
				for (int k = 0; k < m_childs.Count && k + 1 < m_spritesBackup.Length; k++) {
					if (m_childs [k])
						m_spritesBackup [(k + 1) % (int)Tile.x, (k + 1) / (int)Tile.x] = m_childs [k].GetComponent<SpriteRenderer> ().sprite;
				}
			}

			for (int i = 0; i < m_childs.Count; i++) {
				GameObject child = m_childs [i];
				// Destroy is deferred and usable only in play mode; edit mode needs
				// DestroyImmediate.
				if (Application.isPlaying)
					Destroy (child);
				else
					DestroyImmediate (child);
			}			
			m_childs.Clear ();
			
			Vector2 size = new Vector2 (hostRenderer.sprite.bounds.size.x, hostRenderer.sprite.bounds.size.y);

			// Cells are 1-based and Tile is compared as a float, so Tile (2.5,1) gives cells up to
			// i = 2, and a Tile below 1 makes none.
			for (int j=1; j<=Tile.y; ++j) {
				for (int i=1; i<=Tile.x; ++i) {
					if (i == 1 && j == 1)
						continue;
						
						
					GameObject go = new GameObject ();				
					SpriteRenderer tileRenderer = go.AddComponent<SpriteRenderer> ();
					tileRenderer.sortingOrder = hostRenderer.sortingOrder;
					tileRenderer.sortingLayerID = hostRenderer.sortingLayerID;
					tileRenderer.color = hostRenderer.color;
					
					// Cell (i,j) reads backup slot [i-1, j-1], the same slot the backup loop
					// filled.
					if (KeepExistingSprites && m_spritesBackup != null
						&& i <= m_spritesBackup.GetLength (0) && j <= m_spritesBackup.GetLength (1))
					
						tileRenderer.sprite = m_spritesBackup [i - 1, j - 1];
					else if (LoopSprites.Count > 0){
						tileRenderer.sprite = LoopSprites [Random.Range(0, LoopSprites.Count)];
					}
					else{
						
						tileRenderer.sprite = hostRenderer.sprite;
					}
					
					
					
					go.transform.parent = transform;
					// Spacing is sprite size plus offset. With size (2,1) and offset (0.5,0), cell
					// (3,2) lands at x 5 and y 1, or y -1 when not generating upwards.
					go.transform.localPosition = new Vector3 ((size.x + TileOffset.x) * (i - 1),
                        (size.y + TileOffset.y) * (j - 1) * (GenerateUpwards ? 1.0f : -1.0f), 0);

					m_childs.Add (go);
				}
			}
			
			// The backup serves this rebuild only; the next refresh backs up the tiles again.
			m_spritesBackup = null;
		}
	}
}
