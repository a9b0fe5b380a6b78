/*
 * Rating prompt that maps a button's integer code to a RatingResponse and passes it once to the
 * callback given in Show. Each call can hide the never button.
 */
using System;

using UnityEngine;

using Galretix.Framework.Util;

public class RateUsDialog : DialogBehaviour
{
	[SerializeField]
	private GameObject neverButton;

	private Action<RatingResponse> onResponseCallback;

	public void Show(bool showNeverButton, Action<RatingResponse> onResponseCallback, Action onDismissCallback)
	{
		this.onResponseCallback -= onResponseCallback;
		this.onResponseCallback += onResponseCallback;

		this.neverButton.SetActive(showNeverButton);
		this.Show(onDismissCallback);
	}

	#region Button Callback

	public void OnTapRatingButton(int responseCode)
	{
		this.Close();

		if(this.onResponseCallback != null)
		{
			// Codes other than 0, 1 or 2 fall back to Later.
			RatingResponse response = RatingResponse.Later;
			switch(responseCode)
			{
				case 0:	response = RatingResponse.Never;	break;
				case 1:	response = RatingResponse.Rate;		break;
				case 2:	response = RatingResponse.Later;	break;
			}

			this.onResponseCallback(response);
			// Cleared so a second tap before the dialog hides reports nothing.
			this.onResponseCallback = null;
		}
	}

	#endregion // Button Callback
}
