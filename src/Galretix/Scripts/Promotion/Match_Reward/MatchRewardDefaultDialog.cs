/*
 * Dialog that shows a formatted coin amount such as 1,500 COINS. Its claim button only closes it,
 * which runs the dismiss callback after the close animation.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class MatchRewardDefaultDialog : DialogBehaviour
{
	#region Constants

	private const string TEXT_QUANTITY_FORMAT = "{0:n0} COINS";

	#endregion

	[SerializeField]
	private Text quantityText;

	public void Show(int quantity, Action onDismissCallback)
	{
		quantityText.text = string.Format(TEXT_QUANTITY_FORMAT, quantity);
		this.Show(onDismissCallback);
	}

	#region Button Callbacks

	public void OnTapClaimButton()
	{
		this.Close();
	}

	#endregion // Button Callbacks
}
