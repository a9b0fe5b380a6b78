/*
 * Drives a character's Animator by mapping each AnimationsType to an integer parameter group and a
 * value within that group, either at once or after a delay. Start fills three Hashtables from the
 * base class: the group name for each type, a "1"/"0" flag deciding whether other animations are
 * reset first, and a playback speed for each type. PlayAnimation either applies the parameter
 * through PlayAnimationInner or queues it on the delay coroutine, timed so that the clip's hit
 * time lands at the requested delay; killQueueAnimation can cancel the queued one. animateType,
 * typeForAnimatorSpeed and animSType track what was last requested, what was applied and which
 * phase it is in, and the stop and reset methods return them to IDLE_READY.
 */
using UnityEngine;
using System.Collections;

public class animationController : GeneralAnimation {

    /// <summary>
    /// Factor applied equally to every axis of the stand positions that GetStandPosition reads from
    /// the animation manager.
    /// </summary>
    private const float localToGlobalConvertionIndex = 0.181339f;

    /// <summary>
    /// Cancel flag for a queued delayed animation, set by killQueueAnimation and consumed by
    /// whichever delay coroutine finishes next, which then skips playback and clears it; if nothing
    /// is queued, it stays set and drops the next delayed animation unless resetQueueAnimation
    /// clears it first.
    /// </summary>
    private bool delayKill;
    /// <summary>
    /// Type handed from PlayAnimation to the delay coroutine, which reads it once before it starts
    /// waiting.
    /// </summary>
    private AnimationsType tempAnimation;

	private GameObject containerObject;

    /// <summary>
    /// Seconds the delay coroutine waits, computed in PlayAnimation as the requested delay minus
    /// the scaled hit time; it is zeroed when a queued animation is cancelled.
    /// </summary>
    [HideInInspector]
    public float delayTiming;

    private Vector3 tempVectorBest = new Vector3(0.311f, 0.0f, 2.188f);
    private Vector3 tempVectorNormal = new Vector3(0.5f, 0.0f, 20.0f);
    private Vector3 tempVectorBad = new Vector3(1.56f, 0.0f, 7.0f);

	void Start () {

        // Each table is created here, so any lookup by type made before Start has run has no table
        // to read.
        animationHash = new System.Collections.Hashtable();
        animatorSpeeds = new System.Collections.Hashtable();
        ableReset = new System.Collections.Hashtable();

        animatorSpeeds.Add(AnimationsType.NO_ANIMATION, 1.0f);
        // Maps each type to the Animator integer parameter it drives; several types share a group
        // and are told apart by the value PlayAnimationInner writes, e.g. FRONTBLOCK_LEFT and
        // HEAD_BLOCK both use "block", with values 1 and 3.
        animationHash.Add(AnimationsType.FRONTBLOCK_RIGHT, "block");
        animationHash.Add(AnimationsType.FRONTBLOCK_LEFT, "block");
        animationHash.Add(AnimationsType.SIDEBLOCK_LEFT, "block");
        animationHash.Add(AnimationsType.SIDEBLOCK_RIGHT, "block");
        animationHash.Add(AnimationsType.SIDENEARBLOCK_LEFT, "block");
        animationHash.Add(AnimationsType.SIDENEARBLOCK_RIGHT, "block");
        animationHash.Add(AnimationsType.NETBLOCK_LEFT, "block");
        animationHash.Add(AnimationsType.NETBLOCK_RIGHT, "block");
        animationHash.Add(AnimationsType.ROLLSPIKE_LEFT, "rollspike");
        animationHash.Add(AnimationsType.ROLLSPIKE_RIGHT, "rollspike");
        animationHash.Add(AnimationsType.WALKING_FRONT, "walking");
        animationHash.Add(AnimationsType.WALKING_SIDE, "walking");
        animationHash.Add(AnimationsType.WALKING_REVERSE, "walking");
        animationHash.Add(AnimationsType.IDLE_STAND, "idle");
        animationHash.Add(AnimationsType.IDLE_THROW, "idle");
        animationHash.Add(AnimationsType.IDLE_TEKONG, "idle");
        animationHash.Add(AnimationsType.IDLE_READY, "idle");
        animationHash.Add(AnimationsType.SERVE_THROW, "serve");
        animationHash.Add(AnimationsType.SERVE_TEKONG, "serve");
        animationHash.Add(AnimationsType.HEAD_BLOCK, "block");
        animationHash.Add(AnimationsType.HEAD_BLOCK_JUMP, "block");
        animationHash.Add(AnimationsType.NETBLOCKLOW_LEFT, "block");
        animationHash.Add(AnimationsType.NETBLOCKLOW_RIGHT, "block");
        animationHash.Add(AnimationsType.NO_ANIMATION, "idle");
        animationHash.Add(AnimationsType.SUN_BACK_BLOCK_LEFT, "rollspike");
        animationHash.Add(AnimationsType.SUN_BACK_BLOCK_RIGHT, "rollspike");
        animationHash.Add(AnimationsType.BACK_BLOCK_HIGH, "block");
        animationHash.Add(AnimationsType.BACK_BLOCK_LOW, "block");
        animationHash.Add(AnimationsType.STOP_REVERSE, "walk");
        animationHash.Add(AnimationsType.STOP_FRONT, "walk");
        animationHash.Add(AnimationsType.STOP_SIDE, "walk");
        animationHash.Add(AnimationsType.POINT_WIN_1, "posing");
        animationHash.Add(AnimationsType.POINT_WIN_2, "posing");
        animationHash.Add(AnimationsType.POINT_WIN_3, "posing");
        animationHash.Add(AnimationsType.MATCH_WIN_1, "posing");
        animationHash.Add(AnimationsType.MATCH_WIN_2, "posing");
        animationHash.Add(AnimationsType.MATCH_WIN_3, "posing");
        animationHash.Add(AnimationsType.POINT_LOSE_1, "posing");
        animationHash.Add(AnimationsType.POINT_LOSE_2, "posing");
        animationHash.Add(AnimationsType.POINT_LOSE_3, "posing");
        animationHash.Add(AnimationsType.MATCH_LOSE_1, "posing");
        animationHash.Add(AnimationsType.MATCH_LOSE_2, "posing");
        animationHash.Add(AnimationsType.MATCH_LOSE_3, "posing");
        animationHash.Add(AnimationsType.ROUND_HOUSE_LEFT, "rollspike");
        animationHash.Add(AnimationsType.ROUND_HOUSE_RIGHT, "rollspike");
        animationHash.Add(AnimationsType.REVERSE_KICK_LEFT, "rollspike");
        animationHash.Add(AnimationsType.REVERSE_KICK_RIGHT, "rollspike");
        animationHash.Add(AnimationsType.SUN_BACK_HIGH_LEFT, "rollspike");
        animationHash.Add(AnimationsType.SUN_BACK_HIGH_RIGHT, "rollspike");
        animationHash.Add(AnimationsType.SPIN_REVERSE_LEFT, "rollspike");
        animationHash.Add(AnimationsType.SPIN_REVERSE_RIGHT, "rollspike");
        animationHash.Add(AnimationsType.FRONT_FLIP_LEFT, "rollspike");
        animationHash.Add(AnimationsType.FRONT_FLIP_RIGHT, "rollspike");

        // "0" marks types that call resetAllAnimation(true) before playing, in PlayAnimation and
        // again in the delay coroutine; "1" types skip that reset and are the ones
        // checkAnimationDirectBlend reports as true. Every type indexed later must appear here,
        // because a Hashtable returns null for a missing key and the ToString call on that null
        // throws.
        ableReset.Add(AnimationsType.FRONTBLOCK_RIGHT, "1");
        ableReset.Add(AnimationsType.FRONTBLOCK_LEFT, "1");
        ableReset.Add(AnimationsType.SIDEBLOCK_LEFT, "1");
        ableReset.Add(AnimationsType.SIDEBLOCK_RIGHT, "1");
        ableReset.Add(AnimationsType.SIDENEARBLOCK_LEFT, "1");
        ableReset.Add(AnimationsType.SIDENEARBLOCK_RIGHT, "1");
        ableReset.Add(AnimationsType.NETBLOCK_LEFT, "1");
        ableReset.Add(AnimationsType.NETBLOCK_RIGHT, "1");
        ableReset.Add(AnimationsType.ROLLSPIKE_LEFT, "1");
        ableReset.Add(AnimationsType.ROLLSPIKE_RIGHT, "1");
        ableReset.Add(AnimationsType.WALKING_FRONT, "1");
        ableReset.Add(AnimationsType.WALKING_SIDE, "1");
        ableReset.Add(AnimationsType.WALKING_REVERSE, "1");
        ableReset.Add(AnimationsType.IDLE_STAND, "1");
        ableReset.Add(AnimationsType.IDLE_THROW, "0");
        ableReset.Add(AnimationsType.IDLE_TEKONG, "0");
        ableReset.Add(AnimationsType.IDLE_READY, "0");
        ableReset.Add(AnimationsType.SERVE_THROW, "0");
        ableReset.Add(AnimationsType.SERVE_TEKONG, "1");
        ableReset.Add(AnimationsType.HEAD_BLOCK, "1");
        ableReset.Add(AnimationsType.HEAD_BLOCK_JUMP, "1");
        ableReset.Add(AnimationsType.NETBLOCKLOW_LEFT, "1");
        ableReset.Add(AnimationsType.NETBLOCKLOW_RIGHT, "1");
        ableReset.Add(AnimationsType.NO_ANIMATION, "0");
        ableReset.Add(AnimationsType.SUN_BACK_BLOCK_LEFT, "1");
        ableReset.Add(AnimationsType.SUN_BACK_BLOCK_RIGHT, "1");
        ableReset.Add(AnimationsType.BACK_BLOCK_HIGH, "1");
        ableReset.Add(AnimationsType.BACK_BLOCK_LOW, "1");
        ableReset.Add(AnimationsType.STOP_REVERSE, "1");
        ableReset.Add(AnimationsType.STOP_FRONT, "1");
        ableReset.Add(AnimationsType.STOP_SIDE, "1");
        ableReset.Add(AnimationsType.POINT_WIN_1, "0");
        ableReset.Add(AnimationsType.POINT_WIN_2, "0");
        ableReset.Add(AnimationsType.POINT_WIN_3, "0");
        ableReset.Add(AnimationsType.MATCH_WIN_1, "0");
        ableReset.Add(AnimationsType.MATCH_WIN_2, "0");
        ableReset.Add(AnimationsType.MATCH_WIN_3, "0");
        ableReset.Add(AnimationsType.POINT_LOSE_1, "0");
        ableReset.Add(AnimationsType.POINT_LOSE_2, "0");
        ableReset.Add(AnimationsType.POINT_LOSE_3, "0");
        ableReset.Add(AnimationsType.MATCH_LOSE_1, "0");
        ableReset.Add(AnimationsType.MATCH_LOSE_2, "0");
        ableReset.Add(AnimationsType.MATCH_LOSE_3, "0");
        ableReset.Add(AnimationsType.ROUND_HOUSE_LEFT, "1");
        ableReset.Add(AnimationsType.ROUND_HOUSE_RIGHT, "1");
        ableReset.Add(AnimationsType.REVERSE_KICK_LEFT, "1");
        ableReset.Add(AnimationsType.REVERSE_KICK_RIGHT, "1");
        ableReset.Add(AnimationsType.SUN_BACK_HIGH_LEFT, "1");
        ableReset.Add(AnimationsType.SUN_BACK_HIGH_RIGHT, "1");
        ableReset.Add(AnimationsType.SPIN_REVERSE_LEFT, "1");
        ableReset.Add(AnimationsType.SPIN_REVERSE_RIGHT, "1");
        ableReset.Add(AnimationsType.FRONT_FLIP_LEFT, "1");
        ableReset.Add(AnimationsType.FRONT_FLIP_RIGHT, "1");

        // Registers the six group names that PlayAnimationInner passes to SetIntValue.
        AddIntValue("walking");
		AddIntValue("idle");
		AddIntValue("serve");
		AddIntValue("block");
		AddIntValue("rollspike");
		AddIntValue("posing");

        initGeneral(this.gameObject);

        // The Hashtable indexer adds a missing key, so these lines also seed speeds for the two
        // idle types whether or not PlayAnimation has stored one.
        animatorSpeeds[AnimationsType.IDLE_READY] = 1;
        animatorSpeeds[AnimationsType.IDLE_STAND] = 1;
    }
	
	//Launches Idle Animation
	public void stopAllAnimation(){
		// The two type fields are then set by hand, so getAnimationState and later resets see
		// IDLE_READY without PlayAnimationInner running; animSType is left as it was.
		resetAllAnimation(true);
        animateType = AnimationsType.IDLE_READY;
        typeForAnimatorSpeed = AnimationsType.IDLE_READY;
    }

    public void stopAnimation(AnimationsType type) {
        // Writes 0 to the type's whole group, not just to this type; in the idle group, 0 is the
        // IDLE_READY value, so stopping any idle type leaves IDLE_READY selected.
        SetIntValue(animationHash[type].ToString(), 0);
    }

    //Launches Animation based on the passed parameter
    public void PlayAnimation(AnimationsType type, float delayTime = 0.0f, float speed = 1)
    {
        // Stores the requested speed under the type, replacing any earlier one, before either the
        // immediate path or the delayed path runs.
        if (!animatorSpeeds.ContainsKey(type)) {
            animatorSpeeds.Add(type, speed);
        }
        else
        {
            animatorSpeeds[type] = speed;
        }
        //Exception for AnimationsType.IDLE_READY
        if (type != AnimationsType.IDLE_READY) {
            // IDLE_READY skips both the onHit clear and the reset check, so switching to it leaves
            // onHit and any other running animations as they were.
            onHit = false;

            string concatBool = ableReset[type].ToString();
            if (concatBool == "0")
                resetAllAnimation(true);
        }
        //This block of code handles the delay animation.
        if (delayTime != 0.0f) {
            // The wait is shortened by the clip's hit time divided by speed, so the hit moment
            // falls at delayTime; e.g. delayTime 2.0, hit time 0.6 and speed 2 give 0.6 / 2 = 0.3
            // and a wait of 1.7 seconds. If the scaled hit time is larger than delayTime, the
            // result is negative.
            float localHitTime = getAnimationManager().returnHitTimeByType(type);

            float deductedTimeSpeed = localHitTime / speed;

            float newDelayTime = delayTime - deductedTimeSpeed;

            delayTiming = newDelayTime;

            tempAnimation = type;

            // INIT_STATE marks the queued phase; initCall fires now, while startCall waits until
            // PlayAnimationInner applies the parameter.
            animSType = AnimationStateType.INIT_STATE;
            if (initCall != null)
            { initCall(); }

            // Because the coroutine is started by name, it runs up to its first yield at once and
            // reads tempAnimation and delayTiming before this method returns.
            StartCoroutine("delay");
        }
        else {
            // On the immediate path, animateType is set and the parameter is applied in the same
            // call, so no delay state is touched.
            animateType = type;
            if (animationHash[type] != "walking" && animationHash[type] != "idle")
            {
                animateType = type;
            }
		    PlayAnimationInner (type);
		}
	}

	//Delay Animation Process
	IEnumerator delay()
	{
        // Copied before the yield because tempAnimation is shared and may be replaced by another
        // queued call during the wait.
        AnimationsType requested = tempAnimation;
        yield return new WaitForSeconds(delayTiming);

        if (!delayKill)
        {
            // The reset flag is checked again after the wait, since other animations may have
            // started in the meantime; for a "0" type queued with a delay, resetAllAnimation(true)
            // therefore runs both at request time and at play time.
            string checkBool = ableReset[requested].ToString();
            if (checkBool == "0")
                resetAllAnimation(true);

            animateType = requested;
            // tempAnimation goes back to IDLE_READY once the queued type has been played.
            tempAnimation = AnimationsType.IDLE_READY;

            PlayAnimationInner(animateType);
        }
        else
        {
            // Cancelling consumes the flag, so only this one pending coroutine is dropped; another
            // coroutine still waiting will play its animation.
            delayKill = false;
            delayTiming = 0.0f;
        }
	}

	//Set the Int parameter of the Animator to a specific index
	private void PlayAnimationInner(AnimationsType type)
    {
        // Each case writes a value into its type's group; values are unique only within a group,
        // so 1 means FRONTBLOCK_LEFT in "block", ROLLSPIKE_LEFT in "rollspike" and WALKING_FRONT
        // in "walking". Types with no case, such as NO_ANIMATION and the STOP types, write nothing
        // but still pass through the state updates below.
        switch (type)
        {
            case AnimationsType.FRONTBLOCK_LEFT:
                SetIntValue(animationHash[AnimationsType.FRONTBLOCK_LEFT].ToString(), 1);
                break;
            case AnimationsType.FRONTBLOCK_RIGHT:
                SetIntValue(animationHash[AnimationsType.FRONTBLOCK_RIGHT].ToString(), 2);
                break;
            case AnimationsType.SIDEBLOCK_LEFT:
                SetIntValue(animationHash[AnimationsType.SIDEBLOCK_LEFT].ToString(), 7);
                break;
            case AnimationsType.SIDEBLOCK_RIGHT:
                SetIntValue(animationHash[AnimationsType.SIDEBLOCK_RIGHT].ToString(), 8);
                break;
            case AnimationsType.SIDENEARBLOCK_LEFT:
                SetIntValue(animationHash[AnimationsType.SIDENEARBLOCK_LEFT].ToString(), 9);
                break;
            case AnimationsType.SIDENEARBLOCK_RIGHT:
                SetIntValue(animationHash[AnimationsType.SIDENEARBLOCK_RIGHT].ToString(), 10);
                break;
            case AnimationsType.NETBLOCK_LEFT:
                SetIntValue(animationHash[AnimationsType.NETBLOCK_LEFT].ToString(), 5);
                break;
            case AnimationsType.NETBLOCK_RIGHT:
                SetIntValue(animationHash[AnimationsType.NETBLOCK_RIGHT].ToString(), 6);
                break;
            case AnimationsType.NETBLOCKLOW_LEFT:
                SetIntValue(animationHash[AnimationsType.NETBLOCKLOW_LEFT].ToString(), 11);
                break;
            case AnimationsType.NETBLOCKLOW_RIGHT:
                SetIntValue(animationHash[AnimationsType.NETBLOCKLOW_RIGHT].ToString(), 12);
                break;
            case AnimationsType.ROLLSPIKE_LEFT:
                SetIntValue(animationHash[AnimationsType.ROLLSPIKE_LEFT].ToString(), 1);
                break;
            case AnimationsType.ROLLSPIKE_RIGHT:
                SetIntValue(animationHash[AnimationsType.ROLLSPIKE_RIGHT].ToString(), 2);
                break;
            case AnimationsType.WALKING_FRONT:
                SetIntValue(animationHash[AnimationsType.WALKING_FRONT].ToString(), 1);
                break;
            case AnimationsType.WALKING_SIDE:
                SetIntValue(animationHash[AnimationsType.WALKING_SIDE].ToString(), 2);
                break;
            case AnimationsType.WALKING_REVERSE:
                SetIntValue(animationHash[AnimationsType.WALKING_REVERSE].ToString(), 3);
                break;
            case AnimationsType.IDLE_READY:
                SetIntValue(animationHash[AnimationsType.IDLE_READY].ToString(), 0);
                break;
            case AnimationsType.IDLE_TEKONG:
                SetIntValue(animationHash[AnimationsType.IDLE_TEKONG].ToString(), 4);
                break;
            case AnimationsType.IDLE_THROW:
                SetIntValue(animationHash[AnimationsType.IDLE_THROW].ToString(), 3);
                break;
            case AnimationsType.IDLE_STAND:
                SetIntValue(animationHash[AnimationsType.IDLE_STAND].ToString(), 1);
                break;
            case AnimationsType.SERVE_THROW:
                SetIntValue(animationHash[AnimationsType.SERVE_THROW].ToString(), 2);
                break;
            case AnimationsType.SERVE_TEKONG:
                SetIntValue(animationHash[AnimationsType.SERVE_TEKONG].ToString(), 1);
                break;
            case AnimationsType.HEAD_BLOCK:
                SetIntValue(animationHash[AnimationsType.HEAD_BLOCK].ToString(), 3);
                break;
            case AnimationsType.HEAD_BLOCK_JUMP:
                SetIntValue(animationHash[AnimationsType.HEAD_BLOCK_JUMP].ToString(), 4);
                break;
            case AnimationsType.SUN_BACK_BLOCK_LEFT:
                SetIntValue(animationHash[AnimationsType.SUN_BACK_BLOCK_LEFT].ToString(), 3);
                break;
            case AnimationsType.SUN_BACK_BLOCK_RIGHT:
                SetIntValue(animationHash[AnimationsType.SUN_BACK_BLOCK_RIGHT].ToString(), 4);
                break;
            case AnimationsType.BACK_BLOCK_HIGH:
                SetIntValue(animationHash[AnimationsType.BACK_BLOCK_HIGH].ToString(), 14);
                break;
            case AnimationsType.BACK_BLOCK_LOW:
                SetIntValue(animationHash[AnimationsType.BACK_BLOCK_LOW].ToString(), 13);
                break;
            case AnimationsType.MATCH_WIN_1:
                SetIntValue(animationHash[AnimationsType.MATCH_WIN_1].ToString(), 1);
                break;
            case AnimationsType.MATCH_WIN_2:
                SetIntValue(animationHash[AnimationsType.MATCH_WIN_2].ToString(), 2);
                break;
            case AnimationsType.MATCH_WIN_3:
                SetIntValue(animationHash[AnimationsType.MATCH_WIN_3].ToString(), 3);
                break;
            case AnimationsType.POINT_WIN_1:
                SetIntValue(animationHash[AnimationsType.POINT_WIN_1].ToString(), 4);
                break;
            case AnimationsType.POINT_WIN_2:
                SetIntValue(animationHash[AnimationsType.POINT_WIN_2].ToString(), 5);
                break;
            case AnimationsType.POINT_WIN_3:
                SetIntValue(animationHash[AnimationsType.POINT_WIN_3].ToString(), 6);
                break;
            case AnimationsType.MATCH_LOSE_1:
                SetIntValue(animationHash[AnimationsType.MATCH_LOSE_1].ToString(), 7);
                break;
            case AnimationsType.MATCH_LOSE_2:
                SetIntValue(animationHash[AnimationsType.MATCH_LOSE_2].ToString(), 8);
                break;
            case AnimationsType.MATCH_LOSE_3:
                SetIntValue(animationHash[AnimationsType.MATCH_LOSE_3].ToString(), 9);
                break;
            case AnimationsType.POINT_LOSE_1:
                SetIntValue(animationHash[AnimationsType.POINT_LOSE_1].ToString(), 10);
                break;
            case AnimationsType.POINT_LOSE_2:
                SetIntValue(animationHash[AnimationsType.POINT_LOSE_2].ToString(), 11);
                break;
            case AnimationsType.POINT_LOSE_3:
                SetIntValue(animationHash[AnimationsType.POINT_LOSE_3].ToString(), 12);
                break;
            case AnimationsType.ROUND_HOUSE_LEFT:
                SetIntValue(animationHash[AnimationsType.ROUND_HOUSE_LEFT].ToString(), 7);
                break;
            case AnimationsType.ROUND_HOUSE_RIGHT:
                SetIntValue(animationHash[AnimationsType.ROUND_HOUSE_RIGHT].ToString(), 8);
                break;
            case AnimationsType.REVERSE_KICK_LEFT:
                SetIntValue(animationHash[AnimationsType.REVERSE_KICK_LEFT].ToString(), 11);
                break;
            case AnimationsType.REVERSE_KICK_RIGHT:
                SetIntValue(animationHash[AnimationsType.REVERSE_KICK_RIGHT].ToString(), 12);
                break;
            case AnimationsType.SUN_BACK_HIGH_LEFT:
                SetIntValue(animationHash[AnimationsType.SUN_BACK_HIGH_LEFT].ToString(), 5);
                break;
            case AnimationsType.SUN_BACK_HIGH_RIGHT:
                SetIntValue(animationHash[AnimationsType.SUN_BACK_HIGH_RIGHT].ToString(), 6);
                break;
            case AnimationsType.SPIN_REVERSE_LEFT:
                SetIntValue(animationHash[AnimationsType.SPIN_REVERSE_LEFT].ToString(), 9);
                break;
            case AnimationsType.SPIN_REVERSE_RIGHT:
                SetIntValue(animationHash[AnimationsType.SPIN_REVERSE_RIGHT].ToString(), 10);
                break;
            case AnimationsType.FRONT_FLIP_LEFT:
                SetIntValue(animationHash[AnimationsType.FRONT_FLIP_LEFT].ToString(), 13);
                break;
            case AnimationsType.FRONT_FLIP_RIGHT:
                SetIntValue(animationHash[AnimationsType.FRONT_FLIP_RIGHT].ToString(), 14);
                break;
        }

        // START_STATE is set for every type, but startCall fires only for groups other than idle
        // and walking, so those two groups never trigger it.
        animSType = AnimationStateType.START_STATE;
        if (startCall != null && animationHash[type] != "idle" && animationHash[type] != "walking")
        {
            startCall();
        }
        // Records the last type actually applied; while a delay is pending, it still holds the
        // previous type and not the queued one.
        typeForAnimatorSpeed = type;
    }

    //this resets the animator to default stance view
    public void resetDefaultRepeatedAnimation()
    {
        // Both branches end at IDLE_READY and differ only in the flag passed to resetAllAnimation:
        // false when the current type is in the idle or walking group, true otherwise.
        if (animationHash[animateType] == "walking" || animationHash[animateType] == "idle")
        {
            resetAllAnimation(false);

            animateType = AnimationsType.IDLE_READY;
            typeForAnimatorSpeed = AnimationsType.IDLE_READY;
        }
        else
        {
            resetAllAnimation(true);

            animateType = AnimationsType.IDLE_READY;
            typeForAnimatorSpeed = AnimationsType.IDLE_READY;
        }
    }

    public Vector3 GetStandPosition(AnimationsType type, StandPositionType standType) {
        // Scales each axis by the same factor, e.g. (10, 0, 5) becomes (1.81339, 0, 0.906695).
        Vector3 value = getAnimationManager().returnStandPosition(type, standType);
        return new Vector3(value.x * localToGlobalConvertionIndex, value.y * localToGlobalConvertionIndex, value.z * localToGlobalConvertionIndex);
    }

    public AnimationStateType returnAnimationState() {
        // In this class, the state is INIT_STATE while a delayed animation is queued, START_STATE
        // once a parameter is applied, and END_STATE after stopWalkingWithAnimation.
        return animSType;
    }
    public void killQueueAnimation()
    {
        // Only a pending delay coroutine reads this flag; an animation that has already been
        // applied is not undone.
        delayKill = true;
    }

    public void resetQueueAnimation()
    {
        // Clears a kill request that no queued animation consumed, so that the next delayed
        // animation plays.
        delayKill = false;
    }

    public AnimationsType getAnimationState()
    {
        // Returns the last applied type, or IDLE_READY after a stop or reset, never a type still
        // waiting in the delay coroutine.
        return typeForAnimatorSpeed;
    }

    public bool checkAnimationDirectBlend(AnimationsType type)
    {
        // True for the "1" types in ableReset, the ones PlayAnimation plays without first
        // resetting all animations.
        string concatBool = ableReset[type].ToString();

        if (concatBool == "1")
            return true;
        else
            return false;
    }

    public void stopWalkingWithAnimation()
    {
        // 4 lies outside the walking values 1 to 3 that PlayAnimationInner writes; this path marks
        // END_STATE and sets both type fields to IDLE_READY without calling resetAllAnimation.
        SetIntValue("walking", 4);
        animSType = AnimationStateType.END_STATE;

        animateType = AnimationsType.IDLE_READY;
        typeForAnimatorSpeed = AnimationsType.IDLE_READY;
    }
}
