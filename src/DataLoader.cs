/*
 * Scene component that, on Awake, loads one localization asset per configured group for the
 * current language and registers it with LocalizationManager, then removes those groups again on
 * destroy. In debug mode it also marks its listed animyths as caught in the current game data. Its
 * singleton is found lazily in the scene and cleared when the object is destroyed.
 */
using UnityEngine;

namespace Pankapu
{
    public class DataLoader : MonoBehaviour
    {

        #region Singleton

        protected static DataLoader s_singleton;

        public static DataLoader Singleton
        {
            get
            {
                // The scene search runs only while no instance is cached. OnDestroy clears the
                // cache, so a later access searches again.
                if (s_singleton == null)
                {
                    s_singleton = FindObjectOfType<DataLoader>();
                }
                return s_singleton;
            }
        }
        

        #endregion

        public DialogDataList DialogAsset;
        /// <summary>
        /// Being static, it applies to every DataLoader and is not one of the component's saved
        /// fields.
        /// </summary>
        public static bool DebugMode = false;

        #region Localization Loader

        public ELocalizationGroup[] LocalizationGroup;
        private GameLocalizationData[] LocalizationData { get; set; }

        public AnimythData[] CaughtAnimyths;


        #endregion

        private void Awake()
        {
            LocalizationData = new GameLocalizationData[LocalizationGroup.Length];
            var baseLanguage = LocalizationManager.Singleton.Language;
            for (int i = 0; i < LocalizationGroup.Length; i++)
            {
                // Resources.Load returns null when no asset exists at the path.
                LocalizationData[i] = Resources.Load(GameLocalizationData.GenerateResourcePath(baseLanguage, LocalizationGroup[i]), typeof(GameLocalizationData)) as GameLocalizationData;
                LocalizationManager.Singleton.AddData(LocalizationGroup[i], LocalizationData[i]);

            }

            if (DebugMode)
            {

                for (int i = 0; i < CaughtAnimyths.Length; i++)
                {
                    GameDataManager.Singleton.CurrentData.CaughtAnimyths.Add(CaughtAnimyths[i].ID);
                }
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < LocalizationGroup.Length; i++)
            {
                LocalizationManager.Singleton.RemoveData(LocalizationGroup[i]);

            }

            s_singleton = null;
        }
    }
}
