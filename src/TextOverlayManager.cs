/*
 * Shows floating damage numbers over enemies. Awake pools ten overlays under this object and
 * subscribes to life point changes, and each event claims one through CreateOverlay. Update ages
 * each live overlay, keeps it pinned to its world point while it rises, fades it, and deactivates
 * it after one second for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	public class TextOverlayManager : MonoBehaviour
	{
		public RectTransform Transform;
		public TextOverlay TextOverlayPrefab;

		private ObjectPool<TextOverlay> m_pool;
		private List<TextOverlay> m_items;

		void Awake()
		{
			this.m_items = new List<TextOverlay> ();
			this.m_pool = new MonoBehaviourPool<TextOverlay> (this.TextOverlayPrefab, 10, true, this.transform);

			EventDispatcher.Singleton.addEventHandler (EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);
		}

		void OnDestroy()
		{
			EventDispatcher.Singleton.removeEventHandler (EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);
		}

		void Update()
		{
			for (int i = 0; i < this.m_items.Count; i++) 
			{
				TextOverlay textOverlay = this.m_items [i];
				textOverlay.LifeTime += Time.deltaTime;

				// Converts the viewport point (0..1) to a position from this rect's center:
				// shifted by -0.5, then scaled by the rect's width and height.
				Vector2 pos = Camera.main.WorldToViewportPoint (textOverlay.OriginalPosition);
				pos.x -= 0.5f;
				pos.y -= 0.5f;
				pos.x *= this.Transform.rect.width;
				pos.y *= this.Transform.rect.height;

				pos.y += 20 * textOverlay.LifeTime;
				textOverlay.Transform.anchoredPosition = pos;

				// Fades in over 0.2 s, stays opaque until 0.5 s, then fades out to 0 at 1.0 s. For
				// example, LifeTime 0.75 gives alpha 0.5.
				if (textOverlay.LifeTime < 0.2f)
				{
					textOverlay.Alpha = textOverlay.LifeTime / 0.2f;
				}
				else if (textOverlay.LifeTime > 0.5f)
				{
					textOverlay.Alpha = 1.0f - ((textOverlay.LifeTime - 0.5f) / 0.5f);
				}
				else
				{
					textOverlay.Alpha = 1.0f;
				}

				if (textOverlay.LifeTime > 1.0f)
				{
					this.m_items.Remove (textOverlay);
					textOverlay.gameObject.SetActive (false);
					// Removal shifts the next overlay into index i, so i steps back to visit it.
					i--;
				}
			}
		}

		void OnLifePointsChangeEventHandler(PankapuEventArgs args)
		{
			LifePointsChangeEvent lifePointsChangeEvent = args.Event as LifePointsChangeEvent;
			Actor target = lifePointsChangeEvent.Target as Actor;

			if (target != null && target.ActorType == EActorType.Enemy) 
			{
				Bounds bounds = target.BoxCollider.bounds;
				// x is random across the collider's width, and y is the collider's top edge.
				Vector3 position = new Vector3 (bounds.center.x + (Random.value - 0.5f) * bounds.size.x, target.BoxCollider.bounds.max.y);

				switch (lifePointsChangeEvent.Reason) 
				{
					case EFeatureChangeReason.BurnState:
					{
						this.CreateOverlay (TextOverlay.EType.Burn, lifePointsChangeEvent.Modifier, position);
						break;
					}
					default:
					{
						this.CreateOverlay (TextOverlay.EType.OpponentLoseLife, lifePointsChangeEvent.Modifier, position);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Shows a gain 2 units above the player for non-negative changes not caused by
		/// AttackLaunch.
		/// </summary>
		protected void OnActionPointsChangeEventHandler(PankapuEventArgs args)
		{
			ActionPointsChangeEvent actionPointsChangeEvent = args.Event as ActionPointsChangeEvent;
			Player target = actionPointsChangeEvent.Target as Player;

			if (target != null && actionPointsChangeEvent.Reason != EFeatureChangeReason.AttackLaunch && actionPointsChangeEvent.Modifier >= 0) 
			{
				this.CreateOverlay (TextOverlay.EType.PlayerWinAP, actionPointsChangeEvent.Modifier, target.Position + Vector3.up * 2f);
			}
		}

		private void CreateOverlay(TextOverlay.EType type, float value, Vector3 worldPosition)
		{
			TextOverlay textOverlay = this.m_pool.GetObject ();
			if (textOverlay == null)
				return;

			// Activating at once marks the overlay as in use, so the pool will not return it
			// again.
			textOverlay.gameObject.SetActive (true);

			textOverlay.Type = type;
			// Only the truncated magnitude is shown, so -12.7 displays 12.
			textOverlay.Value = (uint)Mathf.Abs(value);
			textOverlay.OriginalPosition = worldPosition;
			textOverlay.LifeTime = 0;

			Vector2 pos = Camera.main.WorldToViewportPoint (textOverlay.OriginalPosition);
			pos.x -= 0.5f;
			pos.y -= 0.5f;
			pos.x *= this.Transform.rect.width;
			pos.y *= this.Transform.rect.height;

			textOverlay.Transform.anchoredPosition = pos;

			this.m_items.Add (textOverlay);
		}
	}
}
