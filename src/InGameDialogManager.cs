/*
 * Owns the on-screen bubbles for active in-game dialogs. AwakeImpl builds one pool per prefab, and
 * AddItem uses the dialog's Type as an index into those pools, so Prefabs must follow the
 * EInGameDialogType order. AddItem and UpdateItem pass the localized string to the display's Text,
 * and RemoveItem starts the display's fade-out. Each call to LateRun moves every tracked display
 * to follow its dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Pankapu
{
	/// <summary>
	/// Keeps m_items and m_displayedItems as parallel lists; index i of one always pairs with index
	/// i of the other, so every add or remove must touch both.
	/// </summary>
	public class InGameDialogManager : UnitySingleton<InGameDialogManager>
	{
		public InGameDialogDisplay[]		Prefabs;
		public RectTransform				Container;
		public RectTransform				DialogContainer;
		
		private MonoBehaviourPool<InGameDialogDisplay>[]	m_pools;
		
		List<InGameDialog>					m_items = new List<InGameDialog>();
		List<InGameDialogDisplay>			m_displayedItems = new List<InGameDialogDisplay>();
		
		public override void AwakeImpl()
		{
			m_pools = new MonoBehaviourPool<InGameDialogDisplay>[ Prefabs.Length ];
			
			for( int i = 0; i < Prefabs.Length; ++i )
			{
				m_pools[ i ] = new MonoBehaviourPool<InGameDialogDisplay>( Prefabs[ i ], 1, true, DialogContainer );
			}
		}
		
		public void LateRun()
		{
			for( int i = 0; i < m_items.Count; ++i )
			{
				InGameDialog dialog = m_items[ i ];
				InGameDialogDisplay display = m_displayedItems[ i ];
				
				Vector3 newPos = Camera.main.WorldToViewportPoint( dialog.Transform.position );
				newPos.x -= 0.5f;
				newPos.y -= 0.5f;
				// Viewport coordinates are shifted so the centre is 0, then scaled to container
				// size. For example, viewport (0.75, 0.5) in a 1920x1080 container gives (480, 0).
				newPos.x *= Container.rect.width;
				newPos.y *= Container.rect.height;
				
				display.RectTransform.anchoredPosition = newPos;
			}
		}
		
		public void UpdateItem( InGameDialog item )
		{
			int index = m_items.IndexOf( item );
			
			// A dialog that is not in the list is ignored.
			if( index != -1 )
				m_displayedItems[ index ].Text = LocalizationManager.Singleton[ item.LocalizationGroup, item.LocalizationKey ];
		}
		
		public void AddItem( InGameDialog item )
		{
			m_items.Add( item );
			
			InGameDialogDisplay display = m_pools[ (int)item.Type ].GetObject();
			display.Text = LocalizationManager.Singleton[ item.LocalizationGroup, item.LocalizationKey ];
			
			m_displayedItems.Add( display );
		}
		
		public void RemoveItem( InGameDialog item )
		{
			int index = m_items.IndexOf( item );
			
			m_items.Remove( item );
			
			InGameDialogDisplay display = m_displayedItems[ index ];
			// The display is faded but not handed back here. Once it is dropped from the list,
			// LateRun no longer moves it, so it fades where it was.
			display.FadeOut();
			
			m_displayedItems.RemoveAt( index );
		}
	}
}
