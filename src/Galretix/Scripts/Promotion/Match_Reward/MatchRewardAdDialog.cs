/*
 * Dialog that shows a coin reward with a button to double it. The double tap only forwards to the
 * callback given to Show, and dismissal goes through the base Close.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class MatchRewardAdDialog : DialogBehaviour
{
	#region Constants

	/// <summary>
	/// n0 adds group separators and no decimals, e.g. 1500 becomes 1,500 COINS under a comma
	/// culture.
	/// </summary>
	private const string TEXT_QUANTITY_FORMAT = "{0:n0} COINS";

	#endregion

	[SerializeField]
	private Text quantityText;

	private Action onDoubleRewardCallback;

	public void Show(int quantity, Action onDoubleRewardCallback, Action onDismissCallback)
	{
		this.onDoubleRewardCallback -= onDoubleRewardCallback;
		this.onDoubleRewardCallback += onDoubleRewardCallback;

		quantityText.text = string.Format(TEXT_QUANTITY_FORMAT, quantity);
		this.Show(onDismissCallback);
	}

	#region Button Callbacks

	public void OnTapDoubleRewardButton()
	{
		if(this.onDoubleRewardCallback != null)
		{
			this.onDoubleRewardCallback();
		}
	}

	public void OnTapDismissButton()
	{
		this.Close();
	}

	#endregion // Button Callbacks
}
