/*
 * Handles the slot machine lever. OnPress starts a drag and records the pointer's offset from the
 * ball. Update then moves the ball and squashes and shifts the stick to follow the pointer down,
 * and once the ball passes three quarters of its lower limit it charges 500 coins once per drag.
 * OnRelease either offers the shop when coins ran short or raises OnPull(true), after which Update
 * eases the lever back to rest. SlotMechine clears IsAbleToPull to lock the lever until a reel
 * reports.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Galretix.Framework.Util;

public class SlotMechineStick : MonoBehaviour 
{
	public	Canvas	canvas;
	private Vector2 referenceResolution;
	public	RectTransform	Stick;
	public	RectTransform	Ball;
	public System.Action<bool> OnPull;

	private bool 			isPulling = false;
	private bool 			isPulled = false;
	private RectTransform	SlotMechineRectTransform;

	private float MaxScaleY 		= 1;
	private float MinScaleY 		= -1;
	private float MaxBallHeight;
	private float MinBallHeight;
	private float MaxStickHeight;
	private float MinStickHeight;
	private float MaxTime = 0.25f;

	private float timer = 0;
	private bool PullerLock = false;
	private bool isAbleToPull = true;
	/// <summary>
	/// Lowest pointer height seen in the current drag. It is set to 1000 on press so the first
	/// frame counts as a downward move.
	/// </summary>
	private float preMouseHeight = 1000;
	private bool PullerReseted = true;
	private Vector3 TouchPositionOffset = new Vector3();
	private bool isRolling = false;
	private bool notEnoughMoney = false;

	#region Set Method

	void Start () 
	{
		CarvesAdjust ();
		Input.simulateMouseWithTouches = true;
		SlotMechineRectTransform = gameObject.GetComponent<RectTransform> ();
		// The ball's starting height is the top limit and its negation divided by 1.05 is the
		// bottom, so a ball at 100 gives a bottom of about -95.2. The stick then moves between 0
		// at rest and -15 when pulled.
		MaxBallHeight = Ball.anchoredPosition.y;
		MinBallHeight = -Ball.anchoredPosition.y/1.05f;
		MaxStickHeight = Stick.anchoredPosition.x;
		MinStickHeight = Stick.anchoredPosition.x;
		MaxStickHeight = -15;
		MinStickHeight = 0;
	}

	public bool IsAbleToPull
	{
		get{return isAbleToPull;}
		set{isAbleToPull = value;}
	}

	#endregion
	#region Update Method
	void Update () 
	{
		if (isPulling && isAbleToPull) 
		{
			if (PullerReseted) 
			{
				isAbleToPull = true;
			}
			if (!isAbleToPull) 
			{
				PullerLock = true;
			}
			float tempInputPosY;
			float tempBallPosY = preMouseHeight - SlotMechineRectTransform.anchoredPosition.y + TouchPositionOffset.y;
			float stickScale = 0;
			float stickPositionY = 0;

			if (Application.isMobilePlatform) 
			{
				tempInputPosY  = AdjustInputPos(Input.GetTouch(0).position).y;
			} 
			else 
			{
				tempInputPosY = AdjustInputPos(Input.mousePosition).y;
			}
			if (preMouseHeight - tempInputPosY >= 0)
			{
				preMouseHeight = tempInputPosY;

				if ( tempBallPosY < 0 && PullerLock == true)
				{
					tempBallPosY = 0;
					stickScale = 0;
					stickPositionY = 0;
				}
				else if (tempBallPosY > MaxBallHeight)
				{
					tempBallPosY = MaxBallHeight;
					stickScale = MaxScaleY;
					stickPositionY = MinStickHeight;
				}
				else if (tempBallPosY < MinBallHeight)
				{
					tempBallPosY = MinBallHeight;
					stickScale = MinScaleY;	
					stickPositionY = MaxStickHeight;
				}
				else
				{
					// Maps the ball's place between its limits onto the stick. With limits -95 and
					// 100, a ball at 2.5 gives a rate of .5, a scale of 0 and a stick height of
					// -7.5.
					float posLerpRate = Mathf.InverseLerp(MinBallHeight,MaxBallHeight,tempBallPosY);
					stickScale = Mathf.Lerp(MinScaleY,MaxScaleY,posLerpRate);
					stickPositionY = Mathf.Lerp(MaxStickHeight,MinStickHeight,posLerpRate);
				}
				Stick.localScale = new Vector3( 1 , stickScale , 1 );
				Stick.anchoredPosition = new Vector2(Stick.anchoredPosition.x , stickPositionY);
				Ball.anchoredPosition = new Vector2(Ball.anchoredPosition.x, tempBallPosY);
			}
			else 
			{
				// Upward moves are followed only within 25 units of the lowest point and only
				// before the pull has registered; larger moves leave the lever where it is.
				if (preMouseHeight - tempInputPosY > -25 && isPulled == false) 
				{
					tempBallPosY = tempInputPosY - SlotMechineRectTransform.anchoredPosition.y + TouchPositionOffset.y;
					float posLerpRate = Mathf.InverseLerp(MinBallHeight,MaxBallHeight,tempBallPosY);
					stickScale = Mathf.Lerp(MinScaleY,MaxScaleY,posLerpRate);
					stickPositionY = Mathf.Lerp(MaxStickHeight,MinStickHeight,posLerpRate);
					if (tempBallPosY > MaxBallHeight)
					{
						tempBallPosY = MaxBallHeight;
						stickScale = MaxScaleY;
						stickPositionY = MinStickHeight;
					}
					else if (tempBallPosY < 0 && isAbleToPull == false)
					{
						tempBallPosY = 0;
						stickScale = 0;
						stickPositionY = 0;
					}
					Stick.localScale = new Vector3( 1 , stickScale , 1 );
					Stick.anchoredPosition = new Vector2(Stick.anchoredPosition.x , stickPositionY);
					Ball.anchoredPosition = new Vector2(Ball.anchoredPosition.x, tempBallPosY);
				}
			}
			// Registers the pull once per drag when the ball drops below 75% of the bottom limit,
			// about -71.4 for a bottom of -95.2. A failed 500-coin deduction is remembered for
			// OnRelease instead of starting a roll.
			if (tempBallPosY < MinBallHeight*.75f && isAbleToPull) 
			{
				if (isPulled == false) 
				{
					GameAudio.Instance.Play(UISoundEffect.SLOT_MECHINE_DOWN,0f,"UISFX");
				}
				if (isPulled == false) 
				{
					if(Singleton<RewardSystem>.Instance.DeductCoins(500))
					{
						StatisticsManager.Instance.LogSlotMachinePullEvent ();
						isRolling = true;
					}
					else
					{
						notEnoughMoney = true;
					}
				}
				isPulled = true;
			}

		}
		else 
		{
			if (isPulled) 
			{
				// Eases toward rest by ten times the frame time each frame. It snaps once the ball
				// is within 1 unit of the top, which ends the return.
				float returnRate = Time.deltaTime*10;
				float ballPosition = Mathf.Lerp (Ball.anchoredPosition.y,MaxBallHeight,returnRate);
				float stickScaleY = Mathf.Lerp (Stick.localScale.y,MaxScaleY,returnRate);
				float stickPositionY = Mathf.Lerp (Stick.anchoredPosition.y,MinStickHeight,returnRate);
				if (ballPosition >= MaxBallHeight - 1) 
				{
					ballPosition = MaxBallHeight;
					stickScaleY = MaxScaleY;
					stickPositionY = MinStickHeight;
					isPulled = false;
				}
				Stick.localScale = new Vector3( 1 , stickScaleY , 1 );
				Stick.anchoredPosition = new Vector2(Stick.anchoredPosition.x , stickPositionY);
				Ball.anchoredPosition = new Vector2(Ball.anchoredPosition.x, ballPosition);
			}
		}
	}
	#endregion


	/// <summary>
	/// Both handlers remove the back-navigation event registered in OnRelease before closing the
	/// box.
	/// </summary>
	public void OpenShop(MessageEvent e)
	{
		Singleton<BackNavigation>.Instance.RemoveEvent ();
		GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT,0f,"UISFX");
		CoinUISystem.Instance.ShowShop ();
		MessageBox.Close (e);
	}

	public void CloseMessageBox(MessageEvent e)
	{
		Singleton<BackNavigation>.Instance.RemoveEvent ();
		GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON,0f,"UISFX");
		MessageBox.Close (e);
	}

	#region Private Method
	private void CarvesAdjust()
	{
		CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler> ();
		// Fixes the canvas height at 768 for the screen's aspect ratio and stores canvas units per
		// pixel. On 1920x1080 the reference becomes about 1365x768 and both factors are about
		// .711.
		float heightScale = Screen.height / 768f;
		canvasScaler.referenceResolution = new Vector2 (Screen.width/heightScale , 768f);
		referenceResolution = new Vector2 (canvasScaler.referenceResolution.x / Screen.width, canvasScaler.referenceResolution.y / Screen.height);
	}
	private Vector3 AdjustInputPos(Vector2 pos)
	{
		return new Vector3 (pos.x * referenceResolution.x, pos.y * referenceResolution.y, 0);
	}
	public void OnPress()
	{
		if (isAbleToPull) 
		{
			// On mobile a drag starts only with exactly one touch. The offset keeps the ball in
			// place under the finger instead of letting it jump to the finger.
			if (Application.isMobilePlatform && Input.touchCount == 1) {
				isPulling = true;
				preMouseHeight = 1000;
				TouchPositionOffset = SlotMechineRectTransform.anchoredPosition3D + Ball.anchoredPosition3D - AdjustInputPos (Input.GetTouch (0).position);
				if (isAbleToPull) {
					PullerReseted = true;
				}
			} else if (!Application.isMobilePlatform) {
				isPulling = true;
				preMouseHeight = 1000;
				TouchPositionOffset = SlotMechineRectTransform.anchoredPosition3D + Ball.anchoredPosition3D - AdjustInputPos (Input.mousePosition);
				if (isAbleToPull) {
					PullerReseted = true;
				}
				PullerLock = false;
			}
		}
	}
	public void OnRelease()
	{
		if (isPulling) 
		{
			if (notEnoughMoney) 
			{
				notEnoughMoney = false;
				MessageEvent message = MessageBox.ShowMessageYesNo (canvas, "Insufficient Coins", "Not enough coins. Get more coins?", (e) => 
					{
						OpenShop (e);

					}, (e) => 
					{
						CloseMessageBox (e);
					});
				Singleton<BackNavigation>.Instance.RegisterEvent (() => 
				{
					MessageBox.Close (message);
					Singleton<BackNavigation>.Instance.RemoveEvent ();
				});
			}
			else
			{
				CoinUISystem.Instance.SetCoinValue (Singleton<RewardSystem>.Instance.RealCoinsCount);
				// Rolls only if this drag crossed the threshold and the coins were deducted.
				if(OnPull != null && isPulled == true && isRolling)
				{
					OnPull(true);
				}
			}
			if (isPulled) 
			{
				GameAudio.Instance.Play(UISoundEffect.SLOT_MECHINE_UP,0f,"UISFX");
			}
			isPulling = false;
			// isPulled is set even after a short drag so that Update runs the return to rest.
			isPulled = true;
			PullerReseted = false;
			isRolling = false;
		}
	}

	#endregion
}
