/*
 * Loops a one-player ball-trail showcase. LoadEffectPackages instantiates the package's trail
 * prefab, destroys the previous trail, rewinds the ball and switches the loop on after a short
 * delay. While isOn is set, Update counts loopTimer down each cycle. From 2.8 seconds down to 1
 * the ball moves and the camera eases after it. From 1 down to 0.4 the ball moves while the camera
 * holds. Below 0.4 the ball snaps back to trans2Start. Below zero the trail is attached to the
 * ball again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShowCaseEffectManager : MonoBehaviour
{
    class EffectClass
    {
        public GameObject hitEffect;
        public GameObject ballTravelEffect;
        public GameObject groundImpactEffect;

        public AutoHideObject HitEffectObject;
        public AutoHideObject BallTravelEffectObject;
        public AutoHideObject GroundImpactEffectObject;
        public EffectPackages Packages = new EffectPackages();
    }

    private EffectClass Player1;

    public Image Overlay;
    private AutoHideObject OverlayObject;

    private bool turnOffOverlay = true;

    public bool TurnOffOverlay
    {
        get
        {
            return turnOffOverlay;
        }
        set
        {
            turnOffOverlay = value;
        }
    }

    private bool turnOffEffect = false;

    public bool TurnOffEffect
    {
        get
        {
            return turnOffEffect;
        }
        set
        {
            turnOffEffect = value;
        }
    }

    public void Awake()
    {
    }

    public Transform trans1;
    public Transform trans2Start;
    public GameObject Ball;
    private GameObject takraw;
    public Transform Cam;
    public Transform trans3;

    public bool isOn;
    private float loopTimer;

    public void ResetBall()
    {
        loopTimer = .3f;
        Ball.transform.position = trans2Start.position;
    }

    public void LoadEffectPackages(EffectPackages package)
    {

        // takraw is the ball's first child, which Update spins 30 degrees about Vector3.back each
        // frame while the ball moves.
        takraw = Ball.transform.GetChild(0).gameObject;

        EffectClass eff = new EffectClass();

        eff.Packages = package;

        eff.hitEffect = package.HitEffectPrefab;
        eff.ballTravelEffect = package.BallTravelPrefab;
        eff.groundImpactEffect = package.GroundImpactPrefab;


        if (eff.ballTravelEffect != null)
        {

            GameObject BallTravelEffect = (GameObject)GameObject.Instantiate(eff.ballTravelEffect, Vector3.zero, Quaternion.identity);
            eff.BallTravelEffectObject = BallTravelEffect.GetComponent<AutoHideObject>();
            eff.BallTravelEffectObject.gameObject.SetActive(false);
            // Gives the trail a 2-second auto-hide timer, shorter than the 2.8-second loop
            // interval.
            eff.BallTravelEffectObject.TimeToHide = 2.0f;
            eff.BallTravelEffectObject.isTimerOff = false;
        }

        // Removes the previous package's trail before Player1 is replaced, so repeated loads do
        // not pile up trail objects.
        if (Player1 != null && Player1.BallTravelEffectObject != null)
        {
            Player1.BallTravelEffectObject.gameObject.SetActive(false);
            Destroy(Player1.BallTravelEffectObject.gameObject);
           
        }


     
        Player1 = eff;

        // Stops the loop and rewinds the ball; IsOnSwitch turns the loop back on after its delay.
        isOn = false;
        loopTimer = .3f;
        Ball.transform.position = trans2Start.position;

        // StartCoroutine cannot run on an inactive GameObject, so in that case the loop stays off
        // until isOn is set elsewhere.
        if (gameObject.activeSelf)
        {
            StartCoroutine(IsOnSwitch(true));
        }
    }

    /// <summary>
    /// Waits delay seconds (0.25 by default), then sets loopTimer to 0.4, so the first trail fires
    /// about 0.4 seconds later while the ball sits at its start.
    /// </summary>
    private IEnumerator IsOnSwitch(bool isTrue, float delay = .25f)
    {

        yield return new WaitForSeconds(delay);

        isOn = isTrue;
         loopTimer = .4f;
    }

    private float loopInterver = 2.8f;
    public float CameraSmooth = 10f;
    private float cameraFollowTimer = 0;
    private float cameraFollowSpeed;
	public void BallTravelEffect (Transform ball)
	{
		if (Player1.ballTravelEffect != null && !turnOffEffect) {

			if (Player1.Packages.BallTravelType == EffectType.BALL_TRAIL) {
				BallTrial (ball, Player1);
			}
		}
	}

    public void TurnOffBallTravelEffect()
    {

        // The prefab and its instance are set together in LoadEffectPackages, so a non-null prefab
        // means an instance exists.
        if (Player1.ballTravelEffect != null)
        {
            Player1.BallTravelEffectObject.TurnOff();
        }
    }

    public void Update()
    {

        if (isOn)
        {
            loopTimer -= Time.deltaTime;
            // Fires once per cycle: it attaches the trail, restarts the timer at loopInterver and
            // restarts the camera-follow ramp.
            if (loopTimer < 0)
            {
                BallTravelEffect(Ball.transform);

                loopTimer = loopInterver;
                cameraFollowTimer = 0;
                

            }

            if (loopTimer < .4f)
            {
                Ball.transform.position = trans2Start.position;
                // Places the camera 10 units ahead of the ball on x, keeping its y and z.
                Cam.transform.position = new Vector3(Ball.transform.position.x + 10, Cam.position.y, Cam.position.z);

            }
            else if (loopTimer < 1)
            {
                // The ball moves along x at CameraSmooth * 1.2 units per second, which is 12 with
                // the default of 10.
                Ball.transform.position = Ball.transform.position + new Vector3(CameraSmooth * 1.2f * Time.deltaTime, 0, 0);
                takraw.transform.Rotate(Vector3.back, 30);

            }
            else
            {
                if (Ball.gameObject.activeSelf)
                {
					cameraFollowTimer += Time.deltaTime;
					// cameraFollowTimer / 1f is clamped by Lerp, so with the default of 10 this
					// gives 5 after half a second and 10 from one second on.
					cameraFollowSpeed = Mathf.Lerp (0, CameraSmooth, cameraFollowTimer / 1f);

                    Ball.transform.position = Ball.transform.position + new Vector3(CameraSmooth * 1.2f * Time.deltaTime, 0, 0);
                    // Each frame eases the camera's x toward the ball by deltaTime * CameraSmooth
                    // of the remaining gap.
                    Cam.transform.position = Vector3.Lerp(Cam.position, new Vector3(Ball.transform.position.x, Cam.position.y, Cam.position.z), Time.deltaTime * CameraSmooth);
                    takraw.transform.Rotate(Vector3.back, 30);
                }


            }
        }


    }
    private void BallTrial(Transform inBall, EffectClass effectClass)
    {
        effectClass.BallTravelEffectObject.gameObject.SetActive(true);
        // Parenting at zero local offset makes the trail follow the ball's motion.
        effectClass.BallTravelEffectObject.transform.parent = inBall.transform;
        effectClass.BallTravelEffectObject.transform.localPosition = Vector3.zero;
        effectClass.BallTravelEffectObject.Reset();
    }
}
