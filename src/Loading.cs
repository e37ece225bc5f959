/*
 * Loads the scene named by the static LevelToLoad asynchronously, growing LoadingBar's width with
 * the load progress and activating the scene once loading has finished.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
  public class Loading : MonoBehaviour
  {
    public static string LevelToLoad;
    public Image LoadingBar;
    public Text LoadingText;

    float m_loadingBarFullWidth;
    bool  m_loadingStarted;

    void Awake()
    {
      var size_delta = LoadingBar.rectTransform.sizeDelta;
      // Remembers the bar's full width and starts the bar at zero.
      m_loadingBarFullWidth = size_delta.x;
      size_delta.x = 0;
      LoadingBar.rectTransform.sizeDelta = size_delta;
    }

    void Start()
    {
      if (UnitySingleton<CameraFade>.Singleton)
      {
        UnitySingleton<CameraFade>.Singleton.FadeValue = 0;
      }
      
      LoadingText.text = LocalizationManager.Singleton[ELocalizationGroup.Common, "LOADING"];
    }

    IEnumerator Load()
    {
      AsyncOperation loadingOperation = Application.LoadLevelAsync(LevelToLoad);
      // With activation held back, Unity stops progress at 0.9, so that value marks a finished
      // load; the bar therefore tops out just under 90% of its width.
      loadingOperation.allowSceneActivation = false;

      while (loadingOperation.progress < 0.9f)
      {
        var size_delta = LoadingBar.rectTransform.sizeDelta;
        size_delta.x = loadingOperation.progress * m_loadingBarFullWidth;
        LoadingBar.rectTransform.sizeDelta = size_delta;
        
        yield return new WaitForEndOfFrame();
      }

      loadingOperation.allowSceneActivation = true;

      if (UnitySingleton<CameraFade>.Singleton)
      {
        UnitySingleton<CameraFade>.Singleton.FadeValue = 1;
      }
    }

    void Update()
    {
      // Starts the Load coroutine once, on the first Update.
      if (!m_loadingStarted)
      {
        StartCoroutine("Load");
        m_loadingStarted = true;
      }
    }
  }
}
