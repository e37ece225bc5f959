/*
 * Shows the caught count from the first MudjinsCaught entry as a label and updates it through the
 * animator. The change handler sets updateNeeded only when the shown count is stale;
 * IncrementCount then copies the stored count and clears the flag. The handler is registered only
 * while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class MudjinContainer : MonoBehaviour
	{
		public Animator		Animator;
		public Text			MudjinCountText;
		public Text			MudjinTotal;

		int					m_mudjinCount;

		int MudjinCount
		{
			get { return m_mudjinCount; }
			// Formats at least two digits, so 7 shows as 07 and 123 as 123.
			set { m_mudjinCount = value; MudjinCountText.text = MudjinCount.ToString( "00" ); }
		}

		void Start()
		{
			MudjinCount = GameDataManager.Singleton.CurrentData.MudjinsCaught[ 0 ].Count;
		}

		void OnEnable()
		{
			EventDispatcher.Singleton.addEventHandler( EEventType.MudjinCountChange, EventDispatcher.EPriority.Display, OnMudjinCountChangeEventHandler );
		}

		void OnDisable()
		{
			EventDispatcher.Singleton.removeEventHandler( EEventType.MudjinCountChange, EventDispatcher.EPriority.Display, OnMudjinCountChangeEventHandler );
		}

		void OnMudjinCountChangeEventHandler( PankapuEventArgs args )
		{
			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Display:
					if( MudjinCount != GameDataManager.Singleton.CurrentData.MudjinsCaught[ 0 ].Count )
					{
						Animator.SetBool( "updateNeeded", true );
					}
					break;
			}
		}

		void IncrementCount()
		{
			MudjinCount = GameDataManager.Singleton.CurrentData.MudjinsCaught[ 0 ].Count;
			Animator.SetBool( "updateNeeded", false );
		}
	}
}
