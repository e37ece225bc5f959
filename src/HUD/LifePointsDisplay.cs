/*
 * Draws the player's life as a row of RawImage items and refreshes it on the player's life-point
 * changes and on level start. Because the class runs in edit mode, Awake and OnDestroy add and
 * remove handlers there too; Start reads the player only in play mode. UpdateLifePoints decides
 * both how many items are active and which texture offset each one shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu.HUD
{
	[ExecuteInEditMode]
	public class LifePointsDisplay : MonoBehaviour
	{
		public RawImage[]		Items;
		public int				CurrentLifePoints;
		public int				MaxLifePoints = 2400;
		public int				TotalLifePoints = 300;


		void Awake()
		{
			EventDispatcher.Singleton.addEventHandler( EEventType.LifePointsChange, EventDispatcher.EPriority.Display, OnLifePointsChangeEventHandler );
			EventDispatcher.Singleton.addEventHandler( EEventType.LevelStart, EventDispatcher.EPriority.Display, OnLevelStartEventHandler );
		}

		void Start()
		{
			if( Application.isPlaying )
				UpdateLifePoints( GameManager.Singleton.Player.LifePointsFeature.Value, GameManager.Singleton.Player.LifePointsFeature.MaxValue );
		}

		void OnDestroy()
		{
			EventDispatcher.Singleton.removeEventHandler( EEventType.LifePointsChange, EventDispatcher.EPriority.Display, OnLifePointsChangeEventHandler );
			EventDispatcher.Singleton.removeEventHandler( EEventType.LevelStart, EventDispatcher.EPriority.Display, OnLevelStartEventHandler );
		}

		void Update()
		{
		}

		void OnLifePointsChangeEventHandler( PankapuEventArgs args )
		{
			LifePointsChangeEvent e = args.Event as LifePointsChangeEvent;

			// Ignores life changes on anything but the player.
			if( e.Target == GameManager.Singleton.Player )
			{
				switch( args.Priority )
				{
					case EventDispatcher.EPriority.Display:
						UpdateLifePoints( GameManager.Singleton.Player.LifePointsFeature.Value, GameManager.Singleton.Player.LifePointsFeature.MaxValue );
						break;
				}
			}
		}
		
		void OnLevelStartEventHandler( PankapuEventArgs args )
		{
			UpdateLifePoints( GameManager.Singleton.Player.LifePointsFeature.Value, GameManager.Singleton.Player.LifePointsFeature.MaxValue );
		}

		void UpdateLifePoints( int currentLifePoints, int totalLifePoints )
		{
			// The active item count is the maximum's share of MaxLifePoints, times Items.Length,
			// rounded down. For example, 300 of 2400 with 8 items gives 1.
			float totalLifePointsRatio = (float)totalLifePoints / (float)MaxLifePoints;
			
			float min = 0.0f;
			float max = 100.0f;
			
			int itemCount = Mathf.FloorToInt( totalLifePointsRatio * Items.Length );
			
			for( int i = 0; i < Items.Length; ++i )
			{
				RawImage image = Items[ i ];
				
				Rect uvRect = image.uvRect;
				// Item i covers points 100*i to 100*i+100 in quarters, which sets uvRect.x from 0
				// to 0.8 in steps of 0.2. With 250 points, items 0 and 1 get 0.8, item 2 gets 0.4
				// and item 3 gets 0.
				uvRect.x = Mathf.Max( 0.0f, Mathf.Min( 0.8f, 0.2f * Mathf.Floor( ( currentLifePoints - min ) / ( max - min ) * 4.0f ) ) );
				image.uvRect = uvRect;
				
				image.gameObject.SetActive( i < itemCount );
				
				min += 100.0f;
				max += 100.0f;
			}
		}
	}
}
