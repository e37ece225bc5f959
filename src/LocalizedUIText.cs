/*
 * Fills a UI Text once, in Start, with the localized string for its group and key; nothing here
 * updates it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class LocalizedUIText : MonoBehaviour
	{
		public ELocalizationGroup	LocalizationGroup;
		public string				LocalizationKey = string.Empty;
		public Text					Text;
		
		void Start()
		{
			Text.text = LocalizationManager.Singleton[ LocalizationGroup, LocalizationKey ];
		}
	}
}
