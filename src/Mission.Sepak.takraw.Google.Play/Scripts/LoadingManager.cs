/*
 * Moves between scenes by way of an intermediate "LoadingScene". LoadLevel refuses while a load is
 * running. When the target is GameScene or MainMenu, and the current scene is not
 * LocalAnalyticsScene, it first saves the statistics session. It then records the current scene as
 * PreviousLevel, logs the screen and starts DoLoadLevel. The coroutine opens the loading scene,
 * preloads the target with activation held back, and pushes one cloud save unless NoGPGS is set.
 * It keeps the loading screen up for at least MIN_WAITING_TIME, then fades out and activates the
 * target before fading back in.
 */
using UnityEngine;
using System.Collections;
using Galretix.Framework.Util;

public class LoadingManager : Singleton<LoadingManager>
{
	private const float MIN_WAITING_TIME = 1f;
	private const bool SHOULD_WAIT_FOR_SAVE_RESULT = false;

	private AsyncOperation async;
	private bool isLoadingLevel;

    private string previousLevel = string.Empty;

	public void LoadLevel(string name, float delay = 0f)
	{
		if(isLoadingLevel)
		{
			Debug.Log("[LoadingManager] Already loading another level!");
			return;
		}

        if (name == "GameScene" || name == "MainMenu")
        {
            if (Application.loadedLevelName != "LocalAnalyticsScene")
            {
                StatisticsManager.Instance.SaveCurrentSessionToLocal(true);
            }
        }

        previousLevel = Application.loadedLevelName;
		StatisticsManager.Instance.LogScreen(name);
		StartCoroutine(DoLoadLevel(name, delay));
	}
	
	private IEnumerator DoLoadLevel(string name, float delay)
	{
		// StartCoroutine runs up to the first yield at once, so the busy flag is already set when
		// LoadLevel returns.
		isLoadingLevel = true;

		BackNavigation.Instance.Clear();
		BackNavigation.Instance.ClearDelegate();
		CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);

		yield return new WaitForSeconds(delay);

		Application.LoadLevel("LoadingScene");
		// The async load only starts once the loading scene is the active level.
		while(Application.loadedLevelName != "LoadingScene")
		{
			yield return null;
		}

		// Realtime clock, so the minimum wait is not stretched or shrunk by Time.timeScale.
		float timeLimit = Time.realtimeSinceStartup + MIN_WAITING_TIME;


		async = Application.LoadLevelAsync(name);
		// With activation held back, Unity stops progress at 0.9 until allowSceneActivation is
		// set, which the loop condition relies on.
		async.allowSceneActivation = false;
				
		// When NoGPGS is true, both flags start true and the loop only waits for the load.
		// Otherwise the first pass pushes one cloud save and marks it done.
		bool isSaving = GameDataManager.Instance.GameData.NoGPGS;
		bool isDone = GameDataManager.Instance.GameData.NoGPGS;

		do
		{
			yield return null;
			
			if(isSaving)
				continue;
			
			isSaving = true;
			
			CloudSaveManager.Instance.PushToRemote(true, null);

			isDone = true;
		}
		while(async.progress < 0.9f || !isDone);
		
		// If the target was ready after 0.4 s, this waits the remaining 0.6 s.
		if(Time.realtimeSinceStartup < timeLimit)
		{
			yield return new WaitForSeconds(timeLimit - Time.realtimeSinceStartup);
		}
		
		// Activation waits for the value FadeOut returns plus one extra second.
		DelayedActivateScene(ScreenFadeManager.Instance.FadeOut() + 1f);
	}
	
	private void DelayedActivateScene(float delay)
	{
		StartCoroutine(DoDelayedActivateScene(delay));
	}
	
	private IEnumerator DoDelayedActivateScene(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(async != null)
		{
			async.allowSceneActivation = true;
		}

		ScreenFadeManager.Instance.FadeIn();
		// The busy flag clears only after activation is allowed, so a new LoadLevel is accepted
		// from this point.
		isLoadingLevel = false;
	}

    public string PreviousLevel
    {
        get
        {
            return previousLevel;
        }
    }
    
}
