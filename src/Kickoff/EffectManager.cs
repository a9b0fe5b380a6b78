using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Effect manager.
/// </summary>
public class EffectManager : MonoBehaviour {

	class EffectClass {
		public GameObject hitEffect;
		public GameObject ballTravelEffect;
		public GameObject groundImpactEffect;

		public AutoHideObject HitEffectObject;
		public AutoHideObject BallTravelEffectObject;
		public AutoHideObject GroundImpactEffectObject;
        /// <summary>
        /// The overlay sprite.
        /// </summary>
		public Sprite OverlaySprite;
		public EffectPackages Packages = new EffectPackages ();
	}
	private EffectClass Player1;
	private EffectClass Player2;

	public Image Overlay;
	private AutoHideObject OverlayObject;
	private AutoTransition OverlayTransistion;

	private bool turnOffOverlay = false;
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="EffectManager"/> turn off overlay.
	/// </summary>
	/// <value><c>true</c> if turn off overlay; otherwise, <c>false</c>.</value>
	public bool TurnOffOverlay {
		get {
			return turnOffOverlay;
		}

		set {
			turnOffOverlay = value;
		}
	}

	private bool turnOffEffect = false;
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="EffectManager"/> turn off effect.
	/// </summary>
	/// <value><c>true</c> if turn off effect; otherwise, <c>false</c>.</value>
	public bool TurnOffEffect {
		get {
			return turnOffEffect;
		}

		set {
			turnOffEffect = value;
		}
	}

	private GameObject DefaultTrail;

	private Transform ball;

	private string OverlaySpirtePath = "UI/Overlay/";

    /// <summary>
    /// Awake this instance.
    /// </summary>
	public void Awake () {
		
        OverlayObject = Overlay.GetComponent<AutoHideObject> ();
		OverlayTransistion = Overlay.GetComponent<AutoTransition> ();
	}

    /// <summary>
    /// Loads the effect packages.
    /// </summary>
    /// <param name="package">Package.</param>
    /// <param name="_ball">Ball.</param>
    /// <param name="playerSlot">Player slot.</param>
	public void LoadEffectPackages (EffectPackages package, Transform _ball, PlayerSlot playerSlot = PlayerSlot.PLAYER_1) {
		if (_ball != null) {
			ball = _ball;
		}
		if (DefaultTrail == null) {
			DefaultTrail = ball.GetChild (0).gameObject;
		}

		EffectClass eff = new EffectClass ();

		eff.Packages = package;

		eff.hitEffect = package.HitEffectPrefab;
		eff.ballTravelEffect = package.BallTravelPrefab;
		eff.groundImpactEffect = package.GroundImpactPrefab;

        eff.OverlaySprite = Resources.Load<UnityEngine.Sprite>(OverlaySpirtePath + package.OverlayEffect);

		if (eff.hitEffect != null) {
			GameObject HitEffect = (GameObject)GameObject.Instantiate (eff.hitEffect, Vector3.zero, Quaternion.identity);
			eff.HitEffectObject = HitEffect.GetComponent<AutoHideObject> ();
			eff.HitEffectObject.gameObject.SetActive (false);
		}

		if (eff.ballTravelEffect != null) {
			GameObject BallTravelEffect = (GameObject)GameObject.Instantiate (eff.ballTravelEffect, Vector3.zero, Quaternion.identity);
			eff.BallTravelEffectObject = BallTravelEffect.GetComponent<AutoHideObject> ();
			eff.BallTravelEffectObject.gameObject.SetActive (false);
		}

		if (eff.groundImpactEffect != null) {
			GameObject GroundImpactEffect = (GameObject)GameObject.Instantiate (eff.groundImpactEffect, Vector3.zero, Quaternion.identity);
			eff.GroundImpactEffectObject = GroundImpactEffect.GetComponent<AutoHideObject> ();
			eff.GroundImpactEffectObject.gameObject.SetActive (false);
		}

		if (playerSlot == PlayerSlot.PLAYER_1) {
			Player1 = eff;

		} else if (playerSlot == PlayerSlot.PLAYER_2) {
			Player2 = eff;
		}
	}

    /// <summary>
    /// Players the hit effect.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="playerSlot">Player slot.</param>
	public void PlayerHitEffect (Vector3 pos, PlayerSlot playerSlot = PlayerSlot.PLAYER_1) {
		EffectClass usingPlayer = new EffectClass ();

		if (playerSlot == PlayerSlot.PLAYER_1) {
			usingPlayer = Player1;

		} else if (playerSlot == PlayerSlot.PLAYER_2) {
			usingPlayer = Player2;
		}


		if (usingPlayer.hitEffect != null) {
			if (OverlayObject != null && !TurnOffOverlay && playerSlot == PlayerSlot.PLAYER_1 && usingPlayer.OverlaySprite != null) {
				if (Overlay.sprite != usingPlayer.OverlaySprite) {
					Overlay.sprite = usingPlayer.OverlaySprite;
				}
				OverlayObject.gameObject.SetActive (true);
				OverlayObject.Reset ();
				OverlayTransistion.Reset ();
			}

			if (!turnOffEffect && usingPlayer.Packages.hitType == EffectType.HIT) {
				Hit (pos, usingPlayer);
			}
		}
	}

    /// <summary>
    /// Balls the travel effect.
    /// </summary>
    /// <param name="playerSlot">Player slot.</param>
	public void BallTravelEffect (PlayerSlot playerSlot = PlayerSlot.PLAYER_1) {
		EffectClass usingPlayer = new EffectClass ();

		if (playerSlot == PlayerSlot.PLAYER_1) {
			usingPlayer = Player1;

		} else if (playerSlot == PlayerSlot.PLAYER_2) {
			usingPlayer = Player2;
		}

		if (usingPlayer.ballTravelEffect != null && !turnOffEffect) {
			DefaultTrail.SetActive (false);

			if (usingPlayer.Packages.BallTravelType == EffectType.BALL_TRAIL) {
				BallTrial (ball, usingPlayer);
			}
		}
	}

    /// <summary>
    /// Grounds the impact effect.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="playerSlot">Player slot.</param>
	public void GroundImpactEffect (Vector3 pos, PlayerSlot playerSlot = PlayerSlot.PLAYER_1) {
		EffectClass usingPlayer = new EffectClass ();

		if (playerSlot == PlayerSlot.PLAYER_1) {
			usingPlayer = Player1;

		} else if (playerSlot == PlayerSlot.PLAYER_2) {
			usingPlayer = Player2;
		}

		if (!turnOffEffect && usingPlayer.groundImpactEffect != null && usingPlayer.Packages.GroundImpactType == EffectType.GROUND_IMPACT) {
			GroundImpact (pos, usingPlayer);
		}
	}

    /// <summary>
    /// Turns off ball travel effect.
    /// </summary>
    /// <param name="playerSlot">Player slot.</param>
	public void TurnOffBallTravelEffect (PlayerSlot playerSlot = PlayerSlot.PLAYER_1) {
		EffectClass usingPlayer = new EffectClass ();

		if (playerSlot == PlayerSlot.PLAYER_1) {
			usingPlayer = Player1;

		} else if (playerSlot == PlayerSlot.PLAYER_2) {
			usingPlayer = Player2;
		}

		if (usingPlayer != null) {
			DefaultTrail.SetActive (true);
			if (usingPlayer.BallTravelEffectObject != null) {
				usingPlayer.BallTravelEffectObject.TurnOff ();
			}
		}
	}
	/// <summary>
	/// Hit the specified pos and effectClass.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="effectClass">Effect class.</param>
	void Hit (Vector3 pos, EffectClass effectClass) {
		effectClass.HitEffectObject.gameObject.SetActive (true);
		effectClass.HitEffectObject.gameObject.transform.position = pos;
		effectClass.HitEffectObject.Reset ();
	}

	/// <summary>
	/// Balls the trial.
	/// </summary>
	/// <param name="ball">Ball.</param>
	/// <param name="effectClass">Effect class.</param>
	void BallTrial (Transform ball, EffectClass effectClass) {
		effectClass.BallTravelEffectObject.gameObject.SetActive (true);
		effectClass.BallTravelEffectObject.transform.parent = ball.transform;
		effectClass.BallTravelEffectObject.transform.localPosition = Vector3.zero;
		effectClass.BallTravelEffectObject.Reset ();
	}

	void BallGroundTrial (Vector3 startPos, Vector3 endPos, EffectClass effectClass) {
		effectClass.BallTravelEffectObject.gameObject.SetActive (true);
		effectClass.BallTravelEffectObject.transform.position = startPos;
		effectClass.BallTravelEffectObject.Reset ();
	}

	/// <summary>
	/// Grounds the impact.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="effectClass">Effect class.</param>
	void GroundImpact (Vector3 pos, EffectClass effectClass) {
		effectClass.GroundImpactEffectObject.gameObject.SetActive (true);
		effectClass.GroundImpactEffectObject.gameObject.transform.position = pos;
		effectClass.GroundImpactEffectObject.Reset ();
	}


    /// <summary>
    /// Checks the overlay.
    /// </summary>
    /// <returns>The overlay.</returns>
    /// <param name="playerSlot">Player slot.</param>
	public Sprite CheckOverlay (PlayerSlot playerSlot) {
		EffectClass usingPlayer = new EffectClass ();

		if (playerSlot == PlayerSlot.PLAYER_1) {
			usingPlayer = Player1;

		} else if (playerSlot == PlayerSlot.PLAYER_2) {
			usingPlayer = Player2;
		}
		return usingPlayer.OverlaySprite;
	}

}
