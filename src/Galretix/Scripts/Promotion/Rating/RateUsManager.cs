/*
 * Runs the in-game rating prompt. A Yes/No question leads to the rating dialog on Yes, or the
 * feedback dialog on No. The saved RatingPrompt value and a win counter decide whether the prompt
 * may appear again. Show and win counts are static, so all instances share them, but they live
 * only in memory.
 */
using System;

using UnityEngine;

using Galretix.Framework.Util;

public class RateUsManager : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// Minimum wins between prompts; also sets how often the rating dialog offers its "never"
	/// button.
	/// </summary>
	private const int SHOW_FREQUENCY = 3;

	#endregion // Constants

	#region Unity Inspector Variables

	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private RateUsDialog rateUsdialog;

	[SerializeField]
	private RateUsFeedbackDialog rateUsFeedbackDialog;

	#endregion // Unity Inspector Variables

	private static int lastShownWinCount = 0;
	private static int ratingShowCount = 0;

	private bool verboseMode = true;

	/// <summary>
	/// Records the show and the current win count before opening the question, so
	/// ShouldShowRatingDialog waits for three more wins.
	/// </summary>
	public void ShowDialog(Action onDismissCallback)
	{
		ratingShowCount ++;
		lastShownWinCount = Singleton<GameDataManager>.Instance.GameData.GameWinCounts;

        // Set by either button. The back-navigation handler then knows a choice was made and lets
        // the follow-up dialog call onDismissCallback instead.
        int step = 0;

        MessageEvent messageEvent = MessageBox.ShowMessageYesNo(this.canvas, string.Empty, "Enjoying Roll Spike?",
            yEvent =>
            {
                step ++;

                MessageBox.Close(yEvent);
				Singleton<BackNavigation>.Instance.RemoveEvent();
				this.ShowPositiveRatingDialog(this.HandleOnRatingResponseCallback, onDismissCallback);
                
            },
            nEvent =>
            {
                step ++;

                MessageBox.Close(nEvent);
				Singleton<BackNavigation>.Instance.RemoveEvent();
                this.ShowNegativeRatingDialog(onDismissCallback);
            }
        );
        messageEvent.TitleBox.SetActive(false);

		Singleton<BackNavigation>.Instance.RegisterEvent(() => 
		{
			MessageBox.Close(messageEvent);

			Singleton<BackNavigation>.Instance.RemoveEvent();
			if(step == 0 && onDismissCallback != null)
            {
                onDismissCallback();
            }
		});
	}

	private void ShowPositiveRatingDialog(Action<RatingResponse> onResponseCallback, Action onDismissCallback)
	{
		bool showNeverButton = false;
		// Example: with RatingPrompt at or above Later, the button appears on the 3rd, 6th, and
		// later multiples of three showings.
		if (Singleton<GameDataManager>.Instance.GameConfig.RatingPrompt >= (int)RatingResponse.Later && (ratingShowCount % SHOW_FREQUENCY == 0))
		{
			showNeverButton = true;
		}

		this.rateUsdialog.Show(showNeverButton, onResponseCallback, onDismissCallback);
	}

	private void ShowNegativeRatingDialog(Action onDismissCallback)
	{
		this.rateUsFeedbackDialog.Show(
			delegate(bool response)
			{
				if(response)
				{
					// Stores 1 and saves the config only when the feedback dialog answers true.
					Singleton<GameDataManager>.Instance.GameConfig.RatingPrompt = 1;
					Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);
				}
			},
			onDismissCallback
		);
	}

	private void HandleOnRatingResponseCallback(RatingResponse response)
	{
		if (response == RatingResponse.Rate)
		{
			Application.OpenURL("market://details?id=com.example.rollspike");
		}

		// Any response is stored, so later checks in ShouldShowRatingDialog compare against it.
		Singleton<GameDataManager>.Instance.GameConfig.RatingPrompt = (int)response;
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);
		StatisticsManager.Instance.LogRateUsEvent(response);
	}

	private void Log(string message)
	{
		if(this.verboseMode)
		{
			Debug.Log("[RateUsManager] " + message);
		}
	}

	private void Awake()
	{
		this.rateUsdialog.Init();
		this.rateUsFeedbackDialog.Init();
	}

	public bool ShouldShowRatingDialog
	{
		get
		{
			// Saved values below RatingResponse.Later stop all further prompts.
			if(Singleton<GameDataManager>.Instance.GameConfig.RatingPrompt < (int)RatingResponse.Later)
			{
				this.Log("Already rated or dismissed forever!");
				return false;
			}

			int gameWinSinceLastShow = (Singleton<GameDataManager>.Instance.GameData.GameWinCounts - lastShownWinCount);

			return gameWinSinceLastShow >= SHOW_FREQUENCY;
		}
	}
}
