/*
 * Feedback prompt that reports true for submit and false for later to the callback from Show. It
 * reports only once, because each tap closes the dialog and then clears the callback.
 */
using System;

using UnityEngine;

using Galretix.Framework.Util;

public class RateUsFeedbackDialog : DialogBehaviour
{
	private Action<bool> onResponseCallback;

	public void Show(Action<bool> onResponseCallback, Action onDismissCallback)
	{
		// Removing first avoids subscribing the same handler twice.
		this.onResponseCallback -= onResponseCallback;
		this.onResponseCallback += onResponseCallback;

		this.Show(onDismissCallback);
	}

	#region Button Callback

	public void OnTapSubmitButton()
	{
		this.Close();

		if(this.onResponseCallback != null)
		{
			this.onResponseCallback(true);
			this.onResponseCallback = null;
		}
	}

	public void OnTapLaterButton()
	{
		this.Close();

		if(this.onResponseCallback != null)
		{
			this.onResponseCallback(false);
			this.onResponseCallback = null;
		}
	}

	#endregion // Button Callback
}
