/*
 * Predicts a projectile's flight under gravity, either in vacuum or with air resistance that grows
 * with the square of speed. In the drag case k = sqrt(Mass·g/Drag) acts as the terminal speed. The
 * static methods work from raw launch data. The overrides read the stored TrajectoryVO (start
 * point, launch velocity, apex time, vertical speed at peak, max height, time of flight) and
 * answer queries for one flight. Horizontal motion slows logarithmically; vertical motion uses a
 * tangent form while rising and a hyperbolic-tangent form after the apex. Queries past
 * TimeOfFlight are handed to the base class, which builds a follow-on trajectory from ExitVelocity
 * or from the hit data.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Air resistance is switched on per flight by vO.includesAirResistance in most overrides, while
/// the static helpers and GetTimeAtDisplacement switch on Drag &gt; 0 instead.
/// </summary>
public class ParabolicTrajectory : Trajectory
{
    /// <summary>
    /// The base constructor assigns the next instance ID and registers the trajectory with
    /// TrajectoryDebugger, but registers no collision points.
    /// </summary>
    public ParabolicTrajectory(TrajectoryVO vO) : base(vO)
    {
       
    }

    /// <summary>
    /// Besides the ID and debug registration, the base constructor registers hitVo and every
    /// trigger hit with TrajectoryPhysics, but only when hitVo is not null.
    /// </summary>
    public ParabolicTrajectory(TrajectoryVO vO, TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos) : base(vO, hitVo, triggerHitVos) {

    }

    #region "Public Methods"
    /*!
     * \brief Computes the position of the projectile.
     */
    public static Vector3 GetPointAtTime(ProjectileVO pVO, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float time)
    {
        // The horizontal direction comes from the target, not from the velocity. If endPoint is
        // straight above startPoint, Normalize leaves a zero vector and the result has no
        // horizontal travel.
        Vector3 horizontalComponent = endPoint - startPoint;
        horizontalComponent.y = 0f;
        horizontalComponent.Normalize();

        float timeO = time;
        float g = Mathf.Abs(Physics.gravity.y);

        // Drag is clamped to 0..1 by ProjectileVO, so zero is the only value that takes the vacuum
        // branch; it would otherwise divide by zero in k.
        if (pVO.Drag > 0)
        {
            // Example: Mass 1, g 9.81, Drag 0.5 gives k² = 19.62 and k ≈ 4.43.
            float k = Mathf.Sqrt(pVO.Mass * g / pVO.Drag);
            float k2 = k * k;
            float tempHorzVelocity = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
            // Horizontal distance is (k²/g)·ln(1 + g·v0·t/k²). With k² = 19.62, v0 = 10 and t = 1,
            // this is 2·ln 6 ≈ 3.58.
            float tempHorzFactor = k2 / g * Mathf.Log((k2 + g * tempHorzVelocity * timeO) / k2);

            float xTravel = horizontalComponent.x * Mathf.Abs(tempHorzFactor);
            float zTravel = horizontalComponent.z * Mathf.Abs(tempHorzFactor);
            float verticalTravel = 0f;

            float vy = 0f;
            float tVy = 0f;
            float maxTime = 0f;
            float ye = startPoint.y;

            if (velocityComponent.y >= 0)
            {
                // Apex time is (k/g)·atan(vy0/k). With vy0 = k ≈ 4.43, this is (4.43/9.81)·π/4 ≈
                // 0.354 s.
                maxTime = (k / g) * Mathf.Atan(velocityComponent.y / k);
                if (time > maxTime)
                {
                    float power = (g * (time - maxTime)) / k;
                    // (1 + e^-2p)/(2·e^-p) equals cosh(p).
                    float cosh = (1 + Mathf.Exp(-2 * power)) / (2 * Mathf.Exp(-power));
                    // ye is the absolute apex height, start + (k²/2g)·ln((vy0² + k²)/k²).
                    ye = startPoint.y + (k2 / (2 * g)) * Mathf.Log((velocityComponent.y * velocityComponent.y + k2) / k2);
                    // Past the apex the body falls from rest, dropping (k²/g)·ln cosh(g·t'/k)
                    // below the apex.
                    verticalTravel = (ye - startPoint.y) - (k2 / g) * Mathf.Log(cosh);
                }
                else
                {
                    // This is k·tan(atan(vy0/k) − g·t/k) written with the tangent subtraction
                    // formula. It reaches zero exactly at maxTime.
                    vy = k * ((velocityComponent.y - k * Mathf.Tan((timeO * g) / k)) / (k + velocityComponent.y * Mathf.Tan((timeO * g) / k)));
                    verticalTravel = k2 / (2 * g) * Mathf.Log((velocityComponent.y * velocityComponent.y + k2) / (vy * vy + k2));
                }
            }
            else
            {
                // maxTime stays 0 on this branch, so tempTime equals time and (ye − startPoint.y)
                // below is zero.
                float tempTime = time - maxTime;
                float tempPower = (g * tempTime) / k;
                float tempEx = Mathf.Exp(-2 * tempPower);
                float tanh = (1 - tempEx) / (1 + tempEx);
                // Uses the tanh subtraction form; vy tends to −k as time grows.
                vy = k * ((velocityComponent.y / k) - tanh) / (1 - (velocityComponent.y / k) * tanh);

                float tempVy2 = vy * vy;
                float initVy2 = velocityComponent.y * velocityComponent.y;
                // The log argument is positive only while both |vy| and the launch |vy| stay below
                // k.
                verticalTravel = (ye - startPoint.y) + (k2 / (2 * g)) * Mathf.Log((k2 - tempVy2) / (k2 - initVy2));
            }

            return new Vector3(startPoint.x + xTravel, startPoint.y + verticalTravel, startPoint.z + zTravel);

        }
        else
        {
            // Vacuum kinematics: constant horizontal velocity and a constant downward acceleration
            // g.
            return new Vector3(startPoint.x + velocityComponent.x * timeO, startPoint.y + velocityComponent.y * timeO - 0.5f * g * timeO * timeO, startPoint.z + velocityComponent.z * timeO);
        }
    }

    public static Vector3 GetInstantaneousVelocity(ProjectileVO pVO, Vector3 velocityComponent, float time)
    {
        float g = Mathf.Abs(Physics.gravity.y);

        if (pVO.Drag > 0)
        {
            float horizontalZero = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
            float k = Mathf.Sqrt(pVO.Mass * g / pVO.Drag);
            float k2 = k * k;
            float atanV0kR = (k / g) * Mathf.Atan(velocityComponent.y / k);
            Vector3 horizontalZeroNormal = new Vector3(velocityComponent.x, 0, velocityComponent.z);
            horizontalZeroNormal.Normalize();
            // Horizontal speed decays as v0·k²/(v0·g·t + k²). With v0 = 10, k² = 19.62 and t = 1,
            // this is 196.2/117.72 ≈ 1.67.
            float vHTemp2 = horizontalZero * k2 / (horizontalZero * g * time + k2);

            float horizontalAtTime = Mathf.Abs(vHTemp2);

            Vector3 horizontalComponentNormal = new Vector3(horizontalZeroNormal.x * horizontalAtTime, 0, horizontalZeroNormal.z * horizontalAtTime);

            float instVy = 0;

            if (velocityComponent.y >= 0)
            {
                // atanV0kR is the apex time. After it, vertical speed is −k·tanh(g·(t − apex)/k),
                // starting from rest.
                if (time > atanV0kR)
                {
                    float power = (g * (time - atanV0kR)) / k;
                    float temp = Mathf.Exp(-2 * power);
                    float tanh = (1 - temp) / (1 + temp);
                    instVy = -k * tanh;
                }
                else
                {
                    instVy = k * ((velocityComponent.y - k * Mathf.Tan(time * g / k)) / (k + velocityComponent.y * Mathf.Tan(time * g / k)));
                }
            }
            else
            {
                // A downward launch has no apex, so time is measured from launch.
                float tempTime = time;
                float tempPower = (g * tempTime) / k;
                float tempEx = Mathf.Exp(-2 * tempPower);
                float tanh = (1 - tempEx) / (1 + tempEx);
                instVy = k * ((velocityComponent.y / k) - tanh) / (1 - (velocityComponent.y / k) * tanh);
            }

            return new Vector3(horizontalComponentNormal.x, instVy, horizontalComponentNormal.z);
        }
        else
        {
            return new Vector3(velocityComponent.x, velocityComponent.y - (g * time), velocityComponent.z);
        }
    }

    /// <summary>
    /// Inverts the horizontal distance formula: t = (k²/(v0·g))·(e^(g·d/k²) − 1). With d ≈ 3.58, k²
    /// = 19.62 and v0 = 10, e^1.79 ≈ 6 gives t ≈ 0.2·5 = 1 s, matching the example in
    /// GetPointAtTime.
    /// </summary>
    public static float GetTimeAtDisplacement(ProjectileVO pVO, Vector3 velocityComponent, float horizontalDistance)
    {
        float time = 0.0f;

        float horizontalZero = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
        float g = Mathf.Abs(Physics.gravity.y);

        if (pVO.Drag > 0)
        {
            float k = Mathf.Sqrt(pVO.Mass * g / pVO.Drag);
            float k2 = k * k;
            float powE = Mathf.Exp(g * horizontalDistance / k2);
            time = (k2 / (horizontalZero * g)) * (powE - 1.0f);
        }
        else
        {
            // The Epsilon floor keeps a purely vertical launch from dividing by zero; it yields a
            // very large time instead.
            time = horizontalDistance / Mathf.Max(horizontalZero, Mathf.Epsilon);
        }
        return time;
    }
    #endregion

    #region "Overridden Methods"

    /// <summary>
    /// Same inversion as the static overload, fed from this trajectory's launch velocity and
    /// projectile data.
    /// </summary>
    public override float GetTimeAtDisplacement(float displacement)
    {
        float time = 0.0f;

        Vector3 velocityComponent = this.VelocityComponent;

        float horizontalZero = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
        float g = Mathf.Abs(Physics.gravity.y);

        ProjectileVO pVO = this.vO.projectileVo;

        if (pVO.Drag > 0)
        {
            float k = Mathf.Sqrt(pVO.Mass * g / pVO.Drag);
            float k2 = k * k;
            float powE = Mathf.Exp(g * displacement / k2);
            time = (k2 / (horizontalZero * g)) * (powE - 1.0f);
        }
        else
        {
            time = displacement / Mathf.Max(horizontalZero, Mathf.Epsilon);
        }
        return time;
    }

    /*!
     * \brief Computes the position of the projectile.
     */
    public override Vector3 GetPointAtTime(float time, bool checkForCollision)
    {
        float g = Mathf.Abs(Physics.gravity.y);

        Vector3 startPoint = vO.startPoint;
        Vector3 velocityComponent = vO.velocityComponent;

        float timeO = time;

        if (vO.includesAirResistance)
        {
            float horizontalZero = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
            // Unlike the static overload, the horizontal direction here comes from the launch
            // velocity rather than from endPoint − startPoint.
            float k = Mathf.Sqrt(vO.projectileVo.Mass * g / vO.projectileVo.Drag);
            float k2 = k * k;
            Vector3 horizontalZeroNormal = new Vector3(velocityComponent.x, 0, velocityComponent.z);
            horizontalZeroNormal.Normalize();
            float vHTemp = (k2 / g) * Mathf.Log((k2 + g * horizontalZero * timeO) / (k2));

            float horizontalAtTime = Mathf.Abs(vHTemp);

            float xTravel = horizontalZeroNormal.x * horizontalAtTime;
            float zTravel = horizontalZeroNormal.z * horizontalAtTime;

            // The ascent values are always computed first and are overwritten below once time
            // passes the stored apex time.
            float vy = k * ((velocityComponent.y - k * Mathf.Tan((timeO * g) / k)) / (k + velocityComponent.y * Mathf.Tan((timeO * g) / k)));
            float verticalTravel = k2 / (2 * g) * Mathf.Log((velocityComponent.y * velocityComponent.y + k2) / (vy * vy + k2));



            if (time > this.vO.timeToReachApex)
            {
                float tempTime = time - this.vO.timeToReachApex;
                float tempPower = (g * tempTime) / k;
                float tempEx = Mathf.Exp(-2 * tempPower);
                float tanh = (1 - tempEx) / (1 + tempEx);
                // The descent restarts from verticalComponentAtPeak at the apex rather than from
                // rest.
                vy = k * ((vO.verticalComponentAtPeak / k) - tanh) / (1 - (vO.verticalComponentAtPeak / k) * tanh);

                float tempVy2 = vy * vy;
                float initVy2 = vO.verticalComponentAtPeak * vO.verticalComponentAtPeak;

                // MaxHeight is absolute, so the start height is subtracted to keep verticalTravel
                // relative to startPoint.
                verticalTravel = MaxHeight - startPoint.y + (k2 / (2 * g)) * Mathf.Log((k2 - tempVy2) / (k2 - initVy2));
            }


            // The collision check is clamped to TimeOfFlight, so callbacks only see times within
            // this segment.
            if (checkForCollision)
                TrajectoryPhysics.DoCollisionEventCheck(this, Mathf.Min(TimeOfFlight, time));

            // Later times go to the base class, which builds the extension trajectory once and
            // evaluates it at time − TimeOfFlight.
            return time <= TimeOfFlight ? new Vector3(startPoint.x + xTravel, startPoint.y + verticalTravel, startPoint.z + zTravel) : GetExtendedPointAtTime(time);
        }
        else
        {
            if (checkForCollision)
                TrajectoryPhysics.DoCollisionEventCheck(this, Mathf.Min(TimeOfFlight, time));

            return time <= TimeOfFlight ? new Vector3(startPoint.x + velocityComponent.x * timeO, startPoint.y + velocityComponent.y * timeO - 0.5f * g * timeO * timeO, startPoint.z + velocityComponent.z * timeO) : GetExtendedPointAtTime(time);
        }
    }

    /*!
     * \brief Gets the exit velocity of the projectile along its trajectory.
     */
    public override Vector3 ExitVelocity
    {
        get
        {
            Vector3 velocityComponent = vO.velocityComponent;
            float g = Mathf.Abs(Physics.gravity.y);

            if (vO.includesAirResistance)
            {
                float horizontalZero = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
                float k = Mathf.Sqrt(vO.projectileVo.Mass * g / vO.projectileVo.Drag);
                float k2 = k * k;
                Vector3 horizontalZeroNormal = new Vector3(velocityComponent.x, 0, velocityComponent.z);
                horizontalZeroNormal.Normalize();
                // The same horizontal decay used for velocity, evaluated at TimeOfFlight.
                float vHTemp2 = horizontalZero * k2 / (horizontalZero * g * TimeOfFlight + k2);

                float horizontalAtTime = Mathf.Abs(vHTemp2);

                float xVelocity = horizontalZeroNormal.x * horizontalAtTime;
                float zVelocity = horizontalZeroNormal.z * horizontalAtTime;

                // The descent-phase speed is computed unconditionally. It is replaced below when
                // the flight ends before the apex.
                float tempTime = TimeOfFlight - vO.timeToReachApex;
                float tempPower = (g * tempTime) / k;
                float tempEx = Mathf.Exp(-2 * tempPower);
                float tanh = (1 - tempEx) / (1 + tempEx);
                float yVelocity = k * ((vO.verticalComponentAtPeak / k) - tanh) / (1 - (vO.verticalComponentAtPeak / k) * tanh);
                if (TimeOfFlight <= vO.timeToReachApex)
                    yVelocity = k * ((velocityComponent.y - k * Mathf.Tan((TimeOfFlight * g) / k)) / (k + velocityComponent.y * Mathf.Tan((TimeOfFlight * g) / k)));

                return new Vector3(xVelocity, yVelocity, zVelocity);
            }
            else
            {
                // In vacuum, only the vertical component changes by g·TimeOfFlight.
                return new Vector3(velocityComponent.x, velocityComponent.y - (g * TimeOfFlight), velocityComponent.z);
            }
        }
    }

    /// <summary>
    /// The base class calls this when it needs a continuation and there is no hit. The new
    /// free-target parabola starts where this flight ends, with the same direction and speed.
    /// </summary>
    protected override Trajectory ExtendTrajectoryToGround()
    {
        Vector3 exitV = this.ExitVelocity;

        // The exit point comes from the static overload, so its horizontal direction follows
        // endPoint − startPoint.
        Vector3 exitPoint = GetPointAtTime(vO.projectileVo, vO.velocityComponent, vO.startPoint, vO.endPoint, vO.timeOfFlight);

        return TrajectoryFactory.CreateParabolicFreeTarget(vO.projectileVo, exitPoint, exitV.normalized, exitV.magnitude);
    }

    /// <summary>
    /// Gets the time taken for the projectile to reach the specified height.
    /// </summary>
    /// <param name="height">Height to determine time for.</param>
    /// <param name="returnLatest">Return the higher of the 2 values (or) the lower. Use this on the descent part to verify if projectile has exited the volume.</param>
    /// <returns>Time to reach specified height.</returns>
    public override float GetTimeAtHeight(float height, bool returnLatest = true /*Should this method return the height on descent or the ascent part of trajectory*/)
    {
        if (height > this.MaxHeight)
        {
            Debug.Log("[ParabolicTrajectory] Given height more than apex (projectile will never pass this height)! Returning time to reach apex");
        }

        // Heights above the apex are clamped, so callers get the time of the highest point instead
        // of no answer.
        height = Mathf.Min(height, this.MaxHeight);

        float g = Mathf.Abs(Physics.gravity.y);
        Vector3 velocityComponent = VelocityComponent;

        float time1, time2;

        if (vO.includesAirResistance)
        {
            float k = Mathf.Sqrt(vO.projectileVo.Mass * g / vO.projectileVo.Drag);
            float k2 = k * k;

            // At the apex there is one answer: the apex time, or 0 for a downward launch, whose
            // highest point is the start.
            if (height == MaxHeight)
            {
                if (velocityComponent.y < 0)
                    return 0;

                return (k / g) * Mathf.Atan(velocityComponent.y / k);
            }

            float tempHeight = height - vO.startPoint.y;
            float a = 0.0f;
            float b = 0.0f;
            float posExpo = 0.0f;
            float c = 0.0f;
            float powE = 0.0f;
            float logTemp = 0.0f;
            float vy = 0.0f;
            float atanVy = 0.0f;
            float atanVyPosPi = 0.0f;

            //h = h0 + ((k^2/(2*g))*ln((Vy^2 + k^2 (1 - exp(2*g*h/k^2))/(exp(2*g*h/k^2)*k^2))))
            //y = a + b * x + c * x * x ;
            posExpo = Mathf.Exp(2.0f * g * tempHeight / k2);
            // powE becomes |vy|/k at the target height, from inverting h = (k²/2g)·ln((vy0² +
            // k²)/(vy² + k²)).
            logTemp = 0.5f * Mathf.Log((velocityComponent.y * velocityComponent.y + k2 * (1.0f - posExpo)) / (posExpo * k2));
            powE = Mathf.Exp(logTemp);
            // Tangent subtraction: vy here is tan(atan(vy0/k) − atan(powE)) = tan(g·t/k). Atan
            // therefore gives the time, and the +π candidate covers the other branch of atan.
            vy = (velocityComponent.y - k * powE) / (velocityComponent.y * powE + k);
            atanVy = (k / g) * Mathf.Atan(vy);
            atanVyPosPi = (k / g) * (Mathf.Atan(vy) + Mathf.PI);

            // The ascent root must lie between launch and apex. If both candidates fit, the later
            // one is taken.
            if (atanVy < 0 || atanVy > vO.timeToReachApex)
            {
                time1 = atanVyPosPi;
            }
            else if (atanVyPosPi < 0 || atanVyPosPi > vO.timeToReachApex)
            {
                time1 = atanVy;
            }
            else
            {
                time1 = atanVy > atanVyPosPi ? atanVy : atanVyPosPi;
            }

            /*##############  F O R    D E S C E N T   ####################*/

            tempHeight = height - MaxHeight;
            logTemp = Mathf.Exp(2.0f * g * tempHeight / k2);

            float initVy2 = vO.verticalComponentAtPeak * vO.verticalComponentAtPeak;

            // powE becomes (v/k)² on the descent, from (k² − v²) = e^(2g·Δh/k²)·(k² − vpeak²).
            powE = (k2 - logTemp * (k2 - initVy2)) / k2;
            a = 1 - powE * initVy2 / k2;
            b = -2 * (vO.verticalComponentAtPeak / k) * (1 - powE);
            c = (initVy2 / k2) - powE;

            // The roots vYNeg and vYPos are candidate values of tanh(g·t'/k). The quadratic comes
            // from squaring the tanh subtraction form of descent speed.
            float discriminant = b * b - 4 * a * c;
            float sqrtDiscriminant = Mathf.Sqrt(discriminant);
            float vYNeg = (-b + sqrtDiscriminant) / (2 * a);
            float vYPos = (-b - sqrtDiscriminant) / (2 * a);

            // 0.5·ln((1 + x)/(1 − x)) is artanh(x), which turns the tanh value back into time
            // after the apex.
            time2 = (k / g) * 0.5f * Mathf.Log((1 + vYNeg) / (1 - vYNeg)) + vO.timeToReachApex;
            float time2Pos = (k / g) * 0.5f * Mathf.Log((1 + vYPos) / (1 - vYPos)) + vO.timeToReachApex;


            // The descent root must fall after the apex and no later than TimeOfFlight. If both
            // roots qualify, the later one wins.
            if (time2 <= vO.timeToReachApex || time2 > TimeOfFlight)
            {
                time2 = time2Pos;
            }
            else if (time2Pos <= vO.timeToReachApex || time2Pos > TimeOfFlight)
            {
                time2 = time2;
            }
            else
            {
                time2 = time2 > time2Pos ? time2 : time2Pos;
            }
        }
        else
        {   //y = a + b * x + c * x * x ;
            //h = h0 + vy0 * t + (-1/2g)*t*t;
            float c = -0.5f * g;
            float b = velocityComponent.y;
            // Solves y0 + vy0·t − ½g·t² = h. Example: vy0 = 9.81, y0 = h = 0 gives a discriminant
            // of 96.24 and roots 0 and 2 s.
            float a = -(height - vO.startPoint.y);
            float discriminant = b * b - 4 * c * a;

            // No real root means the height is not reached, so the vacuum apex time vy0/g is
            // returned.
            if (discriminant < 0)
                return velocityComponent.y / g;

            time1 = (-b + Mathf.Sqrt(discriminant)) / (2 * c);
            time2 = (-b - Mathf.Sqrt(discriminant)) / (2 * c);
        }

        // An out-of-range root is replaced by the other one, so Max and Min below both return the
        // in-range time.
        if (time1 < 0 || time1 > TimeOfFlight)
        {
            time1 = time2;
        }
        else if (time2 < 0 || time2 > TimeOfFlight)
        {
            time2 = time1;
        }

        return returnLatest ? Mathf.Max(time1, time2) : Mathf.Min(time1, time2);
    }

    /*! 
     * \brief Gets the instantaneous velocity.
     */
    public override Vector3 GetForwardVectorAtTime(float time)
    {
        // At or after the end of this segment, the direction comes from the extension trajectory.
        if (time >= TimeOfFlight)
        {
            return GetExtendedForwardVectorAtTime(time);
        }

        Vector3 forwardPosition = EndPoint - StartPoint;
        Vector3 velocityComponent = vO.velocityComponent;
        float g = Mathf.Abs(Physics.gravity.y);

        if (vO.includesAirResistance)
        {
            float horizontalZero = Mathf.Sqrt(velocityComponent.x * velocityComponent.x + velocityComponent.z * velocityComponent.z);
            // Horizontal direction is taken toward the end point, as in the static GetPointAtTime.
            Vector3 horizontalZeroNormal = EndPoint - StartPoint;
            horizontalZeroNormal.y = 0.0f;
            horizontalZeroNormal.Normalize();
            float k = Mathf.Sqrt(vO.projectileVo.Mass * g / vO.projectileVo.Drag);
            float k2 = k * k;
            float vy = 0f;
            float vHTemp2 = horizontalZero * k2 / (horizontalZero * g * time + k2);

            if (time > vO.timeToReachApex)
            {
                float tempTime = time - vO.timeToReachApex;
                float tempPower = (g * tempTime) / k;
                float tempEx = Mathf.Exp(-2 * tempPower);
                float tanh = (1 - tempEx) / (1 + tempEx);
                vy = k * ((vO.verticalComponentAtPeak / k) - tanh) / (1 - (vO.verticalComponentAtPeak / k) * tanh);
            }
            else
            {
                vy = k * ((velocityComponent.y - k * Mathf.Tan((time * g) / k)) / (k + velocityComponent.y * Mathf.Tan((time * g) / k)));
            }

            forwardPosition.x = horizontalZeroNormal.x * Mathf.Abs(vHTemp2);
            forwardPosition.z = horizontalZeroNormal.z * Mathf.Abs(vHTemp2);
            forwardPosition.y = vy;
        }
        else
        {
            forwardPosition.x = velocityComponent.x;
            forwardPosition.z = velocityComponent.z;
            forwardPosition.y = velocityComponent.y - g * time;
        }

        
        // The velocity is normalized; a zero velocity gives a zero vector.
        return forwardPosition.normalized;
    }
    #endregion
}
