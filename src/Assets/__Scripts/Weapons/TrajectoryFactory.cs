using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generates different types of trajectories.
/// </summary>
public class TrajectoryFactory {
    private static string name = "TrajectoryFactory";

    /// <summary>
    /// Performs a collision check task for parabolic trajectories, using the parabolic obstacle detector.
    /// </summary>
    /// <param name="projectileVo">The data corresponding to the projectile for which obstacle collision is to be checked (e.g. radius)</param>
    /// <param name="velocityComponent">The initial velocity of the projectile</param>
    /// <param name="startPoint">The start point of the projectile trajectory</param>
    /// <param name="endPoint">The end point of the projectile trajectory</param>
    /// <param name="timeOfFlight">The time of flight of the projectile trajectory</param>
    /// <param name="colliderHitVo">If the projectile will collide with a collider, returns HitVO corresponding to the discovered collider, otherwise returns null</param>
    /// <param name="triggerHitVos">If the projectile will collide with any trigger, returns HitVO corresponding to the discovered triggers, otherwise returns null</param>
    /// <returns>True if the trajectory will collide with any collider, false if otherwise</returns>
    static bool DoParabolicCollisionCheck(ProjectileVO projectileVo, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight,
        out TrajectoryHitVO colliderHitVo, List<TrajectoryHitVO> triggerHitVos) {
        // The caller supplies triggerHitVos, and the physics check fills it. colliderHitVo is null
        // whenever false is returned.
        TrajectoryHitVO hitVo;
        if (TrajectoryPhysics.DoCollisionCheckParabolic(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out hitVo, triggerHitVos)) {
            colliderHitVo = hitVo;
            return true;
        }
        colliderHitVo = null;
        return false;
    }

    /// <summary>
    /// Performs a collision check task for linear trajectories using the linear obstacle detector.
    /// </summary>
    /// <param name="projectileVo">The data corresponding to the projectile for which obstacle collision is to be checked (e.g. radius)</param>
    /// <param name="velocityComponent">The initial velocity of the projectile</param>
    /// <param name="startPoint">The start point of the projectile trajectory</param>
    /// <param name="endPoint">The end point of the projectile trajectory</param>
    /// <param name="timeOfFlight">The time of flight of the projectile trajectory</param>
    /// <param name="hitVo">If the projectile will collide with anything, returns HitVO containing contact information, which is not completely accurate at the moment.
    /// Will not be accurate if the projectile is hitting multiple obstacles</param>
    /// <param name="triggerHitVos">If the projectile will collide with any trigger, returns HitVO corresponding to the discovered triggers, otherwise returns null</param>
    /// <returns>True if the trajectory will collide with any collider, false if otherwise</returns>
    static bool DoLinearCollisionCheck(ProjectileVO projectileVo, Vector3 velocityComponent, Vector3 startPoint, Vector3 endPoint, float timeOfFlight,
        out TrajectoryHitVO hitVo, List<TrajectoryHitVO> triggerHitVos) {
        // Same contract as the parabolic wrapper: hitVo is null on false, and any triggers are
        // added to the caller's list.
        TrajectoryHitVO collisionHitVo;
        if (TrajectoryPhysics.DoCollisionCheckLinear(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out collisionHitVo, triggerHitVos)) {
            hitVo = collisionHitVo;
            return true;
        }
        hitVo = null;
        return false;
    }

    /// <summary>
    /// Creates a parabolic trajectory for straight shots that is explicitly given a target.
    /// </summary>
    /// <returns>
    /// The parabolic trajectory with the specified projectileVo, traject data vo, fixed peak height, with no collisions, with linear air resistance
    /// </returns>
    /// <param name='projectileVo'></param>
    /// <param name='startPoint'></param>
    /// <param name='endPoint'></param>
    /// <param name='maxHeight'></param>
    static Trajectory CreateParabolicExplicitTargetVariableHeightWithAirResistance(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float maxHeight) {
        float groundY = TrajectoryPhysics.GroundY;

        // The peak and the end point are raised to at least ground plus radius so the sphere never
        // passes below the ground plane.
        float height = Mathf.Max(groundY + projectileVo.Radius, maxHeight);
        Vector3 ep = new Vector3(endPoint.x, Mathf.Max(groundY + projectileVo.Radius, endPoint.y), endPoint.z);

        float yPrimeUp = height - startPoint.y;
        float yPrimeDown = ep.y - height;

        float deltaX = ep.x - startPoint.x;
        float deltaZ = ep.z - startPoint.z;
        float deltaTotal = Mathf.Sqrt(deltaX*deltaX + deltaZ*deltaZ);

        float gravity = Mathf.Abs(Physics.gravity.y);

        // With terminal velocity √(Mass·g/Drag), the drag force grows as Drag·v². Drag and Mass
        // must both be positive; only a Drag > 0 check routes here.
        float terminalVelocity = Mathf.Sqrt(projectileVo.Mass*gravity/projectileVo.Drag);
        float terminalVelocitySquared = terminalVelocity*terminalVelocity;
        // Launch speed that climbs yPrimeUp under v² drag: √(vt²·(e^(2g·y/vt²) − 1)). A peak below
        // startPoint.y makes the argument negative, and Mathf.Sqrt then returns NaN.
        float verticalVelocity = Mathf.Sqrt(terminalVelocitySquared*(Mathf.Exp(2*gravity*yPrimeUp/terminalVelocitySquared)-1));

        float timeOfFlightUp = terminalVelocity/gravity*Mathf.Atan(verticalVelocity/terminalVelocity);

        // The fall time t satisfies cosh(g·t/vt) = e^(g·h/vt²). Writing x = e^(−g·t/vt) turns this
        // into x² − 2·expUp·x + 1 = 0. The smaller root is the one below 1, which gives a positive
        // time.
        float expUp = Mathf.Exp(gravity*-yPrimeDown/terminalVelocitySquared);
        float a = 1;
        float b = -2*expUp;
        float c = 1;
        float discriminant = b*b - 4*a*c;
        float expDownNeg = (-b - Mathf.Sqrt(discriminant))/(2*a);

        float timeOfFlightDown = terminalVelocity/gravity*Mathf.Log(1/expDownNeg);

        float timeOfFlight = timeOfFlightUp + timeOfFlightDown;
        // Inverts the v² drag range x = vt²/g·ln(1 + g·v0·t/vt²) to get the horizontal launch
        // speed that lands at deltaTotal after timeOfFlight.
        float horizontalVelocity = terminalVelocitySquared/(gravity*timeOfFlight)*(Mathf.Exp(gravity*deltaTotal/terminalVelocitySquared)-1);

        Vector3 deltaDirection = new Vector3(deltaX, 0f, deltaZ);
        // For a purely vertical shot the XZ delta is zero. Normalize then leaves a zero vector, so
        // no horizontal velocity is produced.
        deltaDirection.Normalize();
        float velocityX = deltaDirection.x*horizontalVelocity;
        float velocityZ = deltaDirection.z*horizontalVelocity;
        Vector3 velocityComponent = new Vector3(velocityX, verticalVelocity, velocityZ);

        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        // A collider hit cuts the flight short at the hit time. ep is kept as the intended landing
        // point, and hitVo stays null when nothing is hit.
        if (DoParabolicCollisionCheck(projectileVo, velocityComponent, startPoint, ep, timeOfFlight, out hitVo, triggerHitVos)) {
            timeOfFlight = hitVo.HitTime;
        }

        TrajectoryVO trajectVO = new TrajectoryVO(projectileVo, startPoint, ep, velocityComponent, timeOfFlight, deltaTotal, height, timeOfFlightUp, 0f, groundY, true);

        return new ParabolicTrajectory(trajectVO, hitVo, triggerHitVos);
    }

    /// <summary>
    /// Creates a parabolic trajectory for straight shots that is explicitly given a target.
    /// </summary>
    /// <returns>
    /// The parabolic trajectory with the specified projectileVo, traject data vo, fixed peak height, with no collisions, with linear air resistance
    /// </returns>
    /// <param name='projectileVo'></param>
    /// <param name='startPoint'></param>
    /// <param name='endPoint'></param>
    /// <param name='maxHeight'></param>
    public static Trajectory CreateParabolicExplicitTargetVariableAbsoluteHeight(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float maxHeight) {
        // Any positive Drag uses the drag model. Zero or negative Drag uses plain gravity.
        bool hasAirResistance = projectileVo.Drag > 0f;

        if (hasAirResistance) {
            return CreateParabolicExplicitTargetVariableHeightWithAirResistance(projectileVo, startPoint, endPoint, maxHeight);
        }

        float groundY = TrajectoryPhysics.GroundY;

        float height = Mathf.Max(groundY + projectileVo.Radius, maxHeight);
        Vector3 ep = new Vector3(endPoint.x, Mathf.Max(groundY + projectileVo.Radius, endPoint.y), endPoint.z);

        float yPrimeUp = height - startPoint.y;
        float yPrimeDown = ep.y - height;

        float xOut = ep.x - startPoint.x;
        float zOut = ep.z - startPoint.z;
        float deltaTotal = Mathf.Sqrt(xOut*xOut + zOut*zOut);

        float gravity = Mathf.Abs(Physics.gravity.y);

        // and we use the time of flight, and the resulting delta XZ, combined with the static vertical velocity,
        // to compute the horizontal velocity.
        float verticalVelocity = Mathf.Sqrt(2f*gravity*yPrimeUp);
        float timeOfFlightA = verticalVelocity/gravity;
        // Rise to the fixed peak, then free fall to ep. This needs height ≥ ep.y, or the second
        // square root is NaN. For example, g 9.81, peak 5 above a start and end at 0, and range 10
        // give vy 9.90, a flight of 2.02 s, and a horizontal speed of 4.95.
        float timeOfFlight = timeOfFlightA + Mathf.Sqrt(-2*yPrimeDown/gravity);
        float horizontalVelocity = deltaTotal/timeOfFlight;
        // horizontalVelocity is a scalar quantity here, so we use the the percent in each direction in order to generate x and z horizontal velocities.

        // compute normalized Xz vectors
        Vector3 deltaDirection = new Vector3(xOut, 0f, zOut);
        deltaDirection.Normalize();
        float velocityX = deltaDirection.x*horizontalVelocity;
        float velocityZ = deltaDirection.z*horizontalVelocity;

        Vector3 velocityComponent = new Vector3(velocityX, verticalVelocity, velocityZ);


        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        if (DoParabolicCollisionCheck(projectileVo, velocityComponent, startPoint, ep, timeOfFlight, out hitVo, triggerHitVos)) {
            timeOfFlight = hitVo.HitTime;
        }

        TrajectoryVO trajectDataVo = new TrajectoryVO(projectileVo, startPoint, ep, velocityComponent,
            timeOfFlight, deltaTotal, height, timeOfFlightA, 0f, groundY, false);

        return new ParabolicTrajectory(trajectDataVo, hitVo, triggerHitVos);
    }

    /// <summary>
    /// Creates a parabolic trajectory for straight shots that is explicitly given a target.
    /// </summary>
    /// <returns>
    /// The parabolic trajectory with the specified projectileVo, traject data vo, fixed peak height, and no collisions
    /// </returns>
    /// <param name="projectileVo">The data corresponding to the projectile for which obstacle collision is to be checked (e.g. radius)</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="deltaHeight">Height.</param>
    public static Trajectory CreateParabolicExplicitTargetVariableRelativeHeight(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float deltaHeight) {
        bool hasAirResistance = projectileVo.Drag > 0f;
        float groundY = TrajectoryPhysics.GroundY;
        // A negative deltaHeight counts as 0, so the peak is never below the start. For example, a
        // start at y 2 with deltaHeight 3 gives an absolute peak of 5, unless ground plus radius
        // is higher.
        float height = Mathf.Max(groundY + projectileVo.Radius, startPoint.y + Mathf.Max(0f, deltaHeight));

        if (hasAirResistance) {
            return CreateParabolicExplicitTargetVariableHeightWithAirResistance(projectileVo, startPoint, endPoint, height);
        }

        return CreateParabolicExplicitTargetVariableAbsoluteHeight(projectileVo, startPoint, endPoint, height);
    }


    /// <summary>
    /// Creates the parabolic explicit target variable time with air resistance.
    /// </summary>
    /// <returns>The parabolic explicit target variable time with air resistance.</returns>
    /// <param name="projectileVo">Projectile vo.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="timeOfFlight">Time of flight.</param>
    static Trajectory CreateParabolicExplicitTargetVariableTimeWithAirResistance(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float timeOfFlight) {
        float groundY = TrajectoryPhysics.GroundY;
        Vector3 ep = new Vector3(endPoint.x, Mathf.Max(groundY + projectileVo.Radius, endPoint.y), endPoint.z);

        float gravity = Mathf.Abs(Physics.gravity.y);

        float deltaX = ep.x - startPoint.x;
        float deltaZ = ep.z - startPoint.z;
        Vector3 deltaDirection = new Vector3(deltaX, 0f, deltaZ);
        deltaDirection.Normalize();
        float yDelta = ep.y - startPoint.y;
        float deltaTotal = Mathf.Sqrt(deltaX*deltaX + deltaZ*deltaZ);
        float terminalVelocity = Mathf.Sqrt(projectileVo.Mass*gravity/projectileVo.Drag);
        float terminalVelocitySquared = terminalVelocity*terminalVelocity;

        float timeOfFlightUp = timeOfFlight;
        float verticalVelocity = 0f;
        float verticalComponentAtPeak = 0f;
        float peakHeight = 0f;
        float hitClimbTime = 0f;
        float timeOfFlightDown = 0f;
        // determine whether delta is up, or down
        if (yDelta < 0f) {
            // xtMax is cosh(g·t/vt) for the time t needed to drop from rest through the height
            // difference. timeOfFlightUpMax is that time, through acosh(x) = ln(x +
            // √(x+1)·√(x-1)). A requested flight longer than this cannot be spent falling alone,
            // so the projectile must first climb.
            float xtMax = (Mathf.Exp(gravity/terminalVelocitySquared*-yDelta));
            float timeOfFlightUpMax = terminalVelocity/gravity*Mathf.Log(xtMax + Mathf.Sqrt(xtMax + 1)*Mathf.Sqrt(xtMax - 1));

            if (timeOfFlight > timeOfFlightUpMax) {
                float timeOfFlightDownMax = timeOfFlight - timeOfFlightUpMax;
                // Descent time is the larger of 67.5% of the flight and the pure fall time plus
                // 20% of the surplus. For example, timeOfFlight 2 and fall time 1 give max(1.35,
                // 1.2) = 1.35 s.
                timeOfFlightDown = Mathf.Max(timeOfFlight*0.675f, timeOfFlightUpMax + 0.2f*timeOfFlightDownMax);

                float timeOfFlightMinus = gravity*timeOfFlightDown/terminalVelocity;
                float cooshDown = (Mathf.Exp(timeOfFlightMinus) + Mathf.Exp(-timeOfFlightMinus))/2;
                // Height from which a fall from rest lasting timeOfFlightDown lands at ep.y: ep.y
                // + vt²/g·ln(cosh(g·t/vt)).
                float climbHeight = ep.y + terminalVelocitySquared/gravity*Mathf.Log(cooshDown);
                float upHeight = climbHeight - startPoint.y;
                // Launch speed that just reaches upHeight under v² drag, and the time to reach it.
                // Together with the descent this rebuilds the flight at the end as climb time plus
                // descent time.
                float expUpHeight = Mathf.Exp(2*gravity*upHeight/terminalVelocitySquared);
                float p = Mathf.Sqrt(terminalVelocitySquared*(expUpHeight - 1));
                hitClimbTime = terminalVelocity/gravity*Mathf.Atan(p/terminalVelocity);

                peakHeight = upHeight;
                verticalVelocity = p;
                verticalComponentAtPeak = 0;
            } else {
                hitClimbTime = 0;
                timeOfFlightDown = timeOfFlight;

                // No climb fits in the requested time, so the projectile is fired downward.
                // Matching the drop against the flight time gives the quartic in the launch speed
                // whose coefficients are p to t.
                float eToTheXtMax = Mathf.Exp(2*gravity*yDelta/terminalVelocitySquared);
                float xtToMinus2 = Mathf.Exp(-2*gravity*timeOfFlight/terminalVelocity);
                float xjForm = (1 - xtToMinus2)/(1 + xtToMinus2);
                float p = eToTheXtMax*xjForm*xjForm/terminalVelocitySquared;
                float q = -2*eToTheXtMax*xjForm/terminalVelocity;
                float r = eToTheXtMax - eToTheXtMax*xjForm*xjForm + xjForm*xjForm - 1;
                float s = 2*terminalVelocity*eToTheXtMax*xjForm;
                float t = terminalVelocitySquared*(1 - eToTheXtMax - xjForm*xjForm);

                float pps = p*p;
                float qqs = q*q;
                float rrs = r*r;
                float sss = s*s;
                float ttss = t*t;

                // discriminant

                float d = 256*pps*p*ttss*t
                    - 192*pps*q*s*ttss
                    - 128*pps*rrs*ttss
                    + 144*pps*r*sss*t
                    - 27*pps*sss*sss
                    + 144*p*qqs*r*ttss
                    - 6*p*qqs*sss*t
                    - 80*p*q*rrs*s*t
                    + 18*p*q*r*sss*s
                    + 16*p*rrs*rrs*t
                    - 4*p*rrs*r*sss
                    - 27*qqs*qqs*ttss
                    + 18*qqs*q*r*s*t
                    - 4*qqs*q*sss*s
                    - 4*qqs*rrs*r*t
                    + qqs*rrs*sss;

                // P and Q are the coefficients of the depressed quartic, the same equation after
                // shifting v by q/(4p) to remove the cubic term.
                float P = (8*p*r - 3*qqs)/(8*pps);
                float Q = (qqs*q - 4*p*q*r + 8*pps*s)/(8*pps*p);

                if (d > 0f) {
                    // D_0 and D_1 are the usual quartic invariants. The Acos form of S is only
                    // used when the discriminant is positive, where D_0 is positive and the Acos
                    // argument lies in [-1, 1].
                    float D_0 = rrs - 3*q*s + 12*p*t;
                    float D_1 = 2*rrs*r - 9*q*r*s + 27*p*sss + 27*qqs*t - 72*p*r*t;
                    float acosValue = Mathf.Acos(D_1/(2*Mathf.Sqrt(Mathf.Pow(D_0, 3))));
                    float S = 0.5f*Mathf.Sqrt(-2f/3f*P + 2/(3*p)*Mathf.Sqrt(D_0)*Mathf.Cos(acosValue/3));

                    float maxT = 0f;

                    // Visits the four root formulas in turn: the two signs of S crossed with the
                    // two signs of the inner square root.
                    for (int i = 0; i < 4; i++) {
                        switch(i) {
                            case 0:
                                maxT = Mathf.Min(maxT, -q/(4*p) - S + 0.5f*Mathf.Sqrt(-4*S*S - 2*P + Q/S));
                                break;
                            case 1:
                                maxT = Mathf.Min(maxT, -q/(4*p) - S - 0.5f*Mathf.Sqrt(-4*S*S - 2*P + Q/S));
                                break;
                            case 2:
                                maxT = Mathf.Min(maxT, -q/(4*p) + S + 0.5f*Mathf.Sqrt(-4*S*S - 2*P - Q/S));
                                break;
                            case 3:
                                maxT = Mathf.Min(maxT, -q/(4*p) + S - 0.5f*Mathf.Sqrt(-4*S*S - 2*P - Q/S));
                                break;
                        }
                    }

                    verticalVelocity = maxT;
                    verticalComponentAtPeak = maxT;
                }
            }
        } else {
            // pathFormula is the launch speed whose apex is exactly yDelta above the start.
            // timeOfFlightUpMax is the time to reach that apex. A requested time longer than this
            // means the shot overshoots the target height and falls back onto it.
            float eToTheXtMax = Mathf.Exp(2*(gravity/terminalVelocitySquared)*yDelta);
            float pathFormula = Mathf.Sqrt(terminalVelocitySquared*(eToTheXtMax - 1));
            float timeOfFlightUpMax = terminalVelocity/gravity*Mathf.Atan(pathFormula/terminalVelocity);

            if (timeOfFlight > timeOfFlightUpMax) {
                float timeOfFlightDownMax = timeOfFlight - timeOfFlightUpMax;
                // For example, timeOfFlight 2 and a climb limit of 0.8 give max(1, 0.6) = 1 s of
                // descent.
                timeOfFlightDown = Mathf.Max(timeOfFlight/2, timeOfFlightDownMax/2);

                float timeOfFlightMinus = gravity*timeOfFlightDown/terminalVelocity;
                float xtCoshSum = (Mathf.Exp(timeOfFlightMinus) + Mathf.Exp(-timeOfFlightMinus))/2;
                float climbHeight = ep.y + terminalVelocitySquared/gravity*Mathf.Log(xtCoshSum);
                float upHeight = climbHeight - startPoint.y;

                float eToTheUx = Mathf.Exp(2*gravity*upHeight/terminalVelocitySquared);
                pathFormula = Mathf.Sqrt(terminalVelocitySquared*(eToTheUx - 1));
                hitClimbTime = terminalVelocity/gravity*Mathf.Atan(pathFormula/terminalVelocity);
                peakHeight = upHeight;
                verticalVelocity = pathFormula;
                verticalComponentAtPeak = 0;
            } else {
                // Here the target is reached while still rising, so the climb time is the whole
                // requested flight and peakHeight is the target's height difference.
                hitClimbTime = timeOfFlightUp;
                peakHeight = yDelta;
                // tanT = tan(g·T/vt) feeds the identity v(T) = vt·(v0 − vt·tanT)/(vt + v0·tanT).
                // Requiring the climb to end at yDelta after T gives a quartic in v0 with
                // coefficients tanSqrd, xk, ykBracket, hk and clTwo.
                float tanT = Mathf.Tan(timeOfFlightUp*gravity/terminalVelocity);

                float tanSqrd = tanT*tanT;
                float xk = 2*terminalVelocity*tanT;
                float ykBracket = terminalVelocitySquared*(1 + tanSqrd - tanSqrd*eToTheXtMax - eToTheXtMax);
                float hk = 2*terminalVelocitySquared*terminalVelocity*tanT;
                float clTwo = terminalVelocitySquared*terminalVelocitySquared*(1 - eToTheXtMax - tanSqrd*eToTheXtMax);

                float kSquaredSqrd = tanSqrd*tanSqrd;
                float xkSqrd = xk*xk;
                float ykBracketSqrd = ykBracket*ykBracket;
                float hkSqrd = hk*hk;

                float c3_d_plus = 2*ykBracketSqrd*ykBracket
                    - 9*xk*ykBracket*hk
                        + 27*tanSqrd*hkSqrd
                        + 27*xkSqrd*clTwo
                        - 72*tanSqrd*ykBracket*clTwo;

                // discriminant
                float c3_disc = c3_d_plus
                    + Mathf.Sqrt(-4*Mathf.Pow(ykBracketSqrd - 3*xk*hk + 12*tanSqrd*clTwo, 3) 
                                 + c3_d_plus*c3_d_plus);

                // A real cube root, taken as sign times |x|^(1/3), because Mathf.Pow returns NaN
                // for a negative base with a fractional exponent. 0.333333343f is 1/3 in single
                // precision.
                float c3_sq2 = Mathf.Sign(c3_disc)
                    *Mathf.Pow(Mathf.Abs(c3_disc*0.5f), 0.333333343f);

                float f3_inner = (ykBracketSqrd - 3*xk*hk + 12*tanSqrd*clTwo)/(3*tanSqrd*c3_sq2) + c3_sq2/(3*tanSqrd);

                float c3_sq7 = Mathf.Sqrt(xkSqrd/(4*kSquaredSqrd) - 2*ykBracket/(3*tanSqrd) + f3_inner);

                float c3_sq9 = xkSqrd/(2*kSquaredSqrd) - 4*ykBracket/(3*tanSqrd) - f3_inner;

                float c3_sq10 = (-(xkSqrd*xk/(kSquaredSqrd*tanSqrd))
                                       + 4*xk*ykBracket/kSquaredSqrd
                                       - 8*hk/tanSqrd)/(4*c3_sq7);

                // four solutions
                for (int i = 0; i < 4; ++i) {
                    float zSquared = i < 2 ? c3_sq9 - c3_sq10 : c3_sq9 + c3_sq10;
                    float d = 0f;

                    // A negative zSquared means this pair of roots is complex. Skipping it avoids
                    // a NaN from Mathf.Sqrt.
                    if (zSquared < 0f) {
                        continue;
                    }

                    float z = 0.5f*Mathf.Sqrt(zSquared);

                    if (i == 0) {
                        d = -(xk/(4*tanSqrd)) - c3_sq7*0.5f + z;
                    } else if (i == 1) {
                        d = -(xk/(4*tanSqrd)) - c3_sq7*0.5f - z;
                    } else if (i == 2) {
                        d = -(xk/(4*tanSqrd)) + c3_sq7*0.5f + z;
                    } else {
                        d = -(xk/(4*tanSqrd)) + c3_sq7*0.5f - z;
                    }

                    // Each later positive root overwrites an earlier one. If no root is positive,
                    // verticalVelocity stays 0.
                    if (d > 0f) {
                        verticalVelocity = d;
                    }
                }
                // Vertical speed still left when the target is reached after timeOfFlight, from
                // the tangent subtraction identity above.
                verticalComponentAtPeak = terminalVelocity*((verticalVelocity - terminalVelocity*tanT)/(terminalVelocity + verticalVelocity*tanT));
            }
        }

        // peakHeight is relative to the start here. Only the climbing branches set it, so a pure
        // downward shot stores startPoint.y as the peak.
        float maxHeight = startPoint.y + peakHeight;
        timeOfFlightUp = hitClimbTime + timeOfFlightDown;

        // Horizontal speed that covers deltaTotal in the rebuilt flight time under v² drag: v0 =
        // vt²·(e^(g·d/vt²) − 1)/(g·T). For example, vt 20, d 10 and T 2 give about 5.67, against 5
        // with no drag.
        float eTominusFivercTWDividedByM = Mathf.Exp(gravity*deltaTotal/terminalVelocitySquared);
        float horizontalVelocity = terminalVelocitySquared*(eTominusFivercTWDividedByM - 1)/(gravity*timeOfFlightUp);
        // Abs keeps the horizontal velocity pointed toward the target whatever sign the formula
        // gives.
        float velocityX = deltaDirection.x*Mathf.Abs(horizontalVelocity);
        float velocityZ = deltaDirection.z*Mathf.Abs(horizontalVelocity);

        Vector3 velocityComponent = new Vector3(velocityX, verticalVelocity, velocityZ);

        TrajectoryHitVO hitVo;

        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        if (DoParabolicCollisionCheck(projectileVo, velocityComponent, startPoint, ep, timeOfFlightUp, out hitVo, triggerHitVos)) {
            timeOfFlightUp = hitVo.HitTime;
        }

        return new ParabolicTrajectory(new TrajectoryVO(projectileVo, 
                                                        startPoint, 
                                                        ep, 
                                                        velocityComponent, 
                                                        timeOfFlightUp, 
                                                        deltaTotal, 
                                                        maxHeight, 
                                                        hitClimbTime, 
                                                        verticalComponentAtPeak, 
                                                        groundY, 
                                                        projectileVo.Drag > 0), 
            hitVo, 
            triggerHitVos);
    }


    /// <summary>
    /// Creates the parabolic explicit target variable time without air resistance.
    /// </summary>
    /// <returns>The parabolic explicit target variable time without air resistance.</returns>
    /// <param name="projectileVo">Projectile vo.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="timeOfFlight">Time of flight.</param>
    public static Trajectory CreateParabolicExplicitTargetVariableTime(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float timeOfFlight) {
        float groundY = TrajectoryPhysics.GroundY;
        Vector3 ep = new Vector3(endPoint.x, Mathf.Max(groundY + projectileVo.Radius, endPoint.y), endPoint.z);

        bool hasAirResistance = projectileVo.Drag > 0f;

        if (hasAirResistance) {
            // The drag version recomputes its own clamped end point from endPoint.
            return CreateParabolicExplicitTargetVariableTimeWithAirResistance(projectileVo, startPoint, endPoint, timeOfFlight);
        }

        float gravity = Mathf.Abs(Physics.gravity.y);

        float deltaX = ep.x - startPoint.x;
        float deltaZ = ep.z - startPoint.z;
        Vector3 deltaDirection = new Vector3(deltaX, 0f, deltaZ);
        deltaDirection.Normalize();
        float yDelta = ep.y - startPoint.y;
        float deltaTotal = Mathf.Sqrt(deltaX*deltaX + deltaZ*deltaZ);
        // timeOfFlight must be positive. Zero divides by zero here and below.
        float horizontalVelocity = deltaTotal/timeOfFlight;
        float velocityX = deltaDirection.x*horizontalVelocity;
        float velocityZ = deltaDirection.z*horizontalVelocity;
        // Constant-gravity launch speed that covers yDelta in timeOfFlight. For example, yDelta 0
        // and T 2 give 9.81, with a peak 4.905 above the start.
        float verticalVelocity = (yDelta + 0.5f*gravity*timeOfFlight*timeOfFlight)/timeOfFlight;
        float peakHeight = startPoint.y + verticalVelocity*verticalVelocity/(2*gravity);
        // A downward launch never rises, so its highest point is the start.
        if (verticalVelocity < 0) {
            peakHeight = startPoint.y;
        }
        // For an upward launch the argument is 0, giving 0 at the apex. For a downward launch it
        // gives the magnitude of the launch vertical speed, with its sign dropped.
        float verticalComponentAtPeak = Mathf.Sqrt(verticalVelocity*verticalVelocity - 2*gravity*(peakHeight - startPoint.y));
        Vector3 velocityComponent = new Vector3(velocityX, verticalVelocity, velocityZ);

        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        if (DoParabolicCollisionCheck(projectileVo, velocityComponent, startPoint, ep, timeOfFlight, out hitVo, triggerHitVos)) {
            timeOfFlight = hitVo.HitTime;
        }

        return new ParabolicTrajectory(new TrajectoryVO(projectileVo, startPoint, ep, 
                                                        velocityComponent, 
                                                        timeOfFlight, 
                                                        deltaTotal, 
                                                        peakHeight, 
                                                        Mathf.Max(0f, verticalVelocity)/gravity, 
                                                        verticalComponentAtPeak, 
                                                        groundY, 
                                                        hasAirResistance), 
                                       hitVo, 
                                       triggerHitVos);
    }


    /// <summary>
    /// Creates a parabolic trajectory that is freely launched by the user.
    /// </summary>
    /// <returns>
    /// The parabolic trajectory.
    /// </returns>
    /// <param name='projectileVo'>
    /// Projectile vo.
    /// </param>
    /// <param name='startPoint'>
    /// Start point.
    /// </param>
    /// <param name='launchDirection'>
    /// Launch direction.
    /// </param>
    /// <param name='launchVelocity'>
    /// Launch velocity.
    /// </param>
    static Trajectory CreateParabolicFreeTargetWithAirResistance(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity) {
        float groundY = TrajectoryPhysics.GroundY;
        Vector3 launchHorizontalDirection = new Vector3(launchDirection.x, 0f, launchDirection.z);
        launchHorizontalDirection.Normalize();
        // The direction is normalized so that launchVelocity is the launch speed whatever the
        // length of launchDirection.
        Vector3 velocityComponent = launchDirection.normalized*launchVelocity;
        float velocityXz = Mathf.Sqrt(velocityComponent.x*velocityComponent.x + velocityComponent.z*velocityComponent.z);

        float gravity = Mathf.Abs(Physics.gravity.y);
        float terminalVelocity = Mathf.Sqrt(projectileVo.Mass*gravity/projectileVo.Drag);
        float terminalVelocitySquared = terminalVelocity*terminalVelocity;

        float timeOfFlightUp = 0f;
        float timeOfFlightDown = 0f;

        // The starting height is clamped to ground plus radius. yTilda2 is then the signed drop to
        // the landing height, zero or negative.
        float peakHeight = Mathf.Max(startPoint.y, groundY + projectileVo.Radius);

        float yTilda2 = groundY - peakHeight + projectileVo.Radius;

        // calculate delta to ground
        // if it's moving upwards (or parallel to the ground):
        if (velocityComponent.y >= 0f) {
            // Under v² drag the rise lasts vt/g·atan(vy/vt) and climbs vt²/(2g)·ln(1 + vy²/vt²).
            timeOfFlightUp = terminalVelocity/gravity*Mathf.Atan(velocityComponent.y/terminalVelocity);

            // combine our terminal velocity up to the static velocity we projected from the user input
            // compute peak height energy
            peakHeight = startPoint.y + terminalVelocitySquared/(2*gravity)*Mathf.Log((velocityComponent.y*velocityComponent.y + terminalVelocitySquared)/terminalVelocitySquared);
            // compute the vertical distance from the peak down to the ground.
            yTilda2 = groundY - peakHeight + projectileVo.Radius;
            float exUp = Mathf.Exp(gravity*-yTilda2/terminalVelocitySquared);
            float a = 1;
            float b = -2*exUp;
            float c = 1;

            // quadratic formula obtaining the negative solution
            float disc = b*b - 4*a*c;
            // As in the explicit-target case, the smaller root of x² − 2·exUp·x + 1 = 0 is
            // e^(−g·t/vt) for the descent time t.
            float expDown = (-b - Mathf.Sqrt(disc))/(2*a);

            // calculate the time of flight down (solve in terms of t)
            timeOfFlightDown = terminalVelocity/gravity*Mathf.Log(1/expDown);
        }
        // if it's moving downwards.
        else {
            // calculate general terms in the downwards direction, terminal velocity per gravity, and yExp formula.
            // basic integration from F = ma equations
            yTilda2 = groundY - peakHeight + projectileVo.Radius;
            // Launched downward: the drop to the ground becomes a quadratic in tanh(g·t/vt). Each
            // root is mapped back to a time through atanh, and the larger time is kept. A root
            // outside (−1, 1) makes the logarithm NaN.
            float eToTheLessNegTwicerTWTVM = Mathf.Exp(2*gravity*yTilda2/terminalVelocitySquared);
            float vySquared = velocityComponent.y*velocityComponent.y;
            float a = (terminalVelocitySquared - eToTheLessNegTwicerTWTVM*(terminalVelocitySquared - vySquared))/terminalVelocitySquared;
            float b = 1 - a*vySquared/terminalVelocitySquared;
            float c = -2*(velocityComponent.y/terminalVelocity)*(1 - a);
            float d = vySquared/terminalVelocitySquared - a;
            float disc = Mathf.Sqrt(c*c - 4*b*d);
            float testRootPos = (-c + disc)/(2*b);
            float testRootNeg = (-c - disc)/(2*b);

            float timeOfFlightPos = terminalVelocity/gravity*0.5f*Mathf.Log((1 + testRootPos)/(1 - testRootPos));
            float timeOfFlightNeg = terminalVelocity/gravity*0.5f*Mathf.Log((1 + testRootNeg)/(1 - testRootNeg));

            timeOfFlightDown = timeOfFlightPos > timeOfFlightNeg ? timeOfFlightPos : timeOfFlightNeg;
        }
        float timeOfFlight = timeOfFlightUp + timeOfFlightDown;

        // Horizontal range under v² drag over the whole flight: vt²/g·ln(1 + g·v0·t/vt²).
        float deltaXz = terminalVelocitySquared/gravity*Mathf.Log((terminalVelocitySquared + gravity*velocityXz*timeOfFlight)/terminalVelocitySquared);
        float xFormula = deltaXz*launchHorizontalDirection.x;
        float zFormula = deltaXz*launchHorizontalDirection.z;

        // The landing point is at ground plus radius, so the sphere rests on the ground rather
        // than sinking into it.
        Vector3 endPoint = new Vector3(startPoint.x + xFormula, groundY + projectileVo.Radius, startPoint.z + zFormula);

        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        if (DoParabolicCollisionCheck(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight, out hitVo, triggerHitVos)) {
            timeOfFlight = hitVo.HitTime;
        }

        return new ParabolicTrajectory(new TrajectoryVO(projectileVo,
                                                        startPoint, 
                                                        endPoint, 
                                                        velocityComponent, 
                                                        timeOfFlight, 
                                                        deltaXz, 
                                                        peakHeight, 
                                                        timeOfFlightUp, 
                                                        (launchDirection.y < 0) ? velocityComponent.y : 0f, 
                                                        groundY, 
                                                        projectileVo.Drag > 0), 
                                       hitVo, 
                                       triggerHitVos);
    }


    /// <summary>
    /// Creates a parabolic trajectory that is freely launched by the user (similar to throwing a paint can).
    /// </summary>
    /// <returns>
    /// The parabolic trajectory.
    /// </returns>
    /// <param name='projectileVo'>
    /// Projectile vo.
    /// </param>
    /// <param name='startPoint'>
    /// Start point.
    /// </param>
    /// <param name='launchDirection'>
    /// Launch direction.
    /// </param>
    /// <param name='launchVelocity'>
    /// Launch velocity.
    /// </param>
    public static Trajectory CreateParabolicFreeTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity) {
        bool hasAirResistance = projectileVo.Drag > 0;
        if (hasAirResistance) {
            return CreateParabolicFreeTargetWithAirResistance(projectileVo, startPoint, launchDirection, launchVelocity);
        }

        float groundY = TrajectoryPhysics.GroundY;

        float gravity = Mathf.Abs(Physics.gravity.y);
        Vector3 velocityComponent = launchDirection.normalized*launchVelocity;

        float timeOfFlightUp = 0f;
        float timeOfFlightDown = 0f;

        float peakHeight = Mathf.Max(startPoint.y, groundY + projectileVo.Radius);

        // vertical distance from the start height down to the ground.
        float yTilda2 = groundY - peakHeight + projectileVo.Radius;

        // calculate delta to ground
        // if it's not parallel to the ground, moving downwards
        if (velocityComponent.y < 0f) {
            // Using the result of our derived formulations for vertical and horizontal displacement, we calculate the time the projectile travels in the y axis downwards.
            float timeDown = -Mathf.Sqrt(velocityComponent.y*velocityComponent.y - 2*gravity*yTilda2);
            timeOfFlightDown = (velocityComponent.y - timeDown)/gravity;
        }
        // if it's moving up (or parallel to the ground)
        else {
            // calculate rise time
            timeOfFlightUp = velocityComponent.y/gravity;

            // calculate the peak height
            peakHeight = startPoint.y + velocityComponent.y*timeOfFlightUp - 0.5f*gravity*timeOfFlightUp*timeOfFlightUp;

            // calculate vertical distance to ground since peak height
            yTilda2 = groundY - peakHeight + projectileVo.Radius;

            // calculate time down
            timeOfFlightDown = Mathf.Sqrt(-2*yTilda2/gravity);
        }

        // calculate time of Flight
        float timeOfFlight = timeOfFlightUp + timeOfFlightDown;

        // calculate total horizontal distance
        float deltaXz = Mathf.Sqrt(velocityComponent.x*velocityComponent.x + velocityComponent.z*velocityComponent.z)*timeOfFlight;

        // end point is a product of the velocity component, the time of flight, and the start point.
        Vector3 endPoint = new Vector3(startPoint.x + velocityComponent.x*timeOfFlight, 
                                       groundY + projectileVo.Radius, 
                                       startPoint.z + velocityComponent.z*timeOfFlight);

        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        if (DoParabolicCollisionCheck(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlight,
            out hitVo, triggerHitVos)) {
            timeOfFlight = hitVo.HitTime;
        }

        return new ParabolicTrajectory(new TrajectoryVO(projectileVo, 
                                                        startPoint, 
                                                        endPoint, 
                                                        velocityComponent, 
                                                        timeOfFlight, 
                                                        deltaXz, 
                                                        peakHeight, 
                                                        timeOfFlightUp,
                                                        (launchDirection.y < 0) ? velocityComponent.y : 0f,
                                                        groundY, 
                                                        hasAirResistance), 
                                       hitVo, 
                                       triggerHitVos);
    }

    /// <summary>
    /// Creates a linear trajectory that is explicitly based on a target point in space.
    /// </summary>
    /// <returns>
    /// The linear explicit target.
    /// </returns>
    /// <param name='projectileVo'>
    /// Projectile vo.
    /// </param>
    /// <param name='startPoint'>
    /// Start point.
    /// </param>
    /// <param name='endPoint'>
    /// End point.
    /// </param>
    /// <param name='timeOfFlight'>
    /// Time of flight.
    /// </param>
    public static Trajectory CreateLinearExplicitTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 endPoint, float timeOfFlight) {
        float groundY = TrajectoryPhysics.GroundY;
        Vector3 ep = new Vector3(endPoint.x, Mathf.Max(endPoint.y, groundY + projectileVo.Radius), endPoint.z);

        float tofLinear = timeOfFlight;

        float xDelta = ep.x - startPoint.x;
        float zDelta = ep.z - startPoint.z;
        float deltaXz = Mathf.Sqrt(xDelta*xDelta + zDelta*zDelta);
        // A straight line covered at constant velocity with no gravity. timeOfFlight must be
        // non-zero.
        Vector3 velocityComponent = (ep - startPoint)/timeOfFlight;

        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        if (DoLinearCollisionCheck(projectileVo, velocityComponent, startPoint, ep, tofLinear, out hitVo, triggerHitVos)) {
            tofLinear = hitVo.HitTime;
        }

        return new LinearTrajectory(new TrajectoryVO(projectileVo,
                                                     startPoint, 
                                                     ep,   
                                                     velocityComponent, 
                                                     tofLinear, 
                                                     deltaXz, 
                                                     startPoint.y, 
                                                     0f, 
                                                     velocityComponent.y, 
                                                     groundY, 
                                                     projectileVo.Drag > 0), 
                                    hitVo, 
                                    triggerHitVos);
    }


    /// <summary>
    /// Creates a linear trajectory based on how the user freely launches the projectile.
    /// </summary>
    /// <returns>
    /// The linear free target.
    /// </returns>
    /// <param name='projectileVo'>
    /// Projectile vo.
    /// </param>
    /// <param name='startPoint'>
    /// Start point.
    /// </param>
    /// <param name='launchDirection'>
    /// Launch direction.
    /// </param>
    /// <param name='launchVelocity'>
    /// Launch velocity.
    /// </param>
    public static Trajectory CreateLinearFreeTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity) {
        float groundY = TrajectoryPhysics.GroundY;
        // Speeds below 0.1 are raised to 0.1, so the direction always gives a usable velocity.
        float launchVelocityClamped = Mathf.Max(0.1f, launchVelocity);
        Vector3 launchDirectionClamped = launchDirection;
        if (launchVelocity < 0.1f) {
            Debug.Log("[TrajectoryFactory] Launch velocity is too low! Defaults to 0.1f");
        }
        // A straight line only reaches the ground if it points down. The vertical part is forced
        // to −0.1 before normalizing, while x and z are kept.
        if (launchDirection.y >= 0f) {
            Debug.Log("[TrajectoryFactory] Attempting to launch projectile above (or parallel to) to the startPoint! Projectile will never reach ground for this linear trajectory. Defaults to -0.1f.");
            launchDirectionClamped.y = -0.1f;
        }
        Vector3 normalizedLaunchDirection = launchDirectionClamped.normalized;
        Vector3 velocityComponent = normalizedLaunchDirection*launchVelocityClamped;
        // Negative while the start is above ground plus radius. Divided by the negative vertical
        // speed it gives a positive time. For example, a start at y 10, ground 0, radius 0.5 and
        // vy −1 give 9.5 s.
        float yDelta = groundY - startPoint.y + projectileVo.Radius;

        // we want to calculate time to reach the ground, so just figure out the time it would take to reach that available Y distance.
        float timeOfFlightLinear = yDelta/velocityComponent.y;
        Vector3 endPoint = new Vector3(startPoint.x + velocityComponent.x*timeOfFlightLinear, 
                                       groundY + projectileVo.Radius, 
                                       startPoint.z + velocityComponent.z*timeOfFlightLinear);
        float xDelta = endPoint.x - startPoint.x;
        float zDelta = endPoint.z - startPoint.z;
        float deltaXz = Mathf.Sqrt(xDelta*xDelta + zDelta*zDelta);

        TrajectoryHitVO hitVo;
        List<TrajectoryHitVO> triggerHitVos = new List<TrajectoryHitVO>();
        // The linear check works on the same straight segment. Its contact point is approximate,
        // and a hit only shortens the stored flight time.
        if (DoLinearCollisionCheck(projectileVo, velocityComponent, startPoint, endPoint, timeOfFlightLinear, out hitVo, triggerHitVos)) {
            timeOfFlightLinear = hitVo.HitTime;
        }

        return new LinearTrajectory(new TrajectoryVO(projectileVo,
                                                     startPoint, 
                                                     endPoint, 
                                                     velocityComponent, 
                                                     timeOfFlightLinear, 
                                                     deltaXz, 
                                                     startPoint.y, 
                                                     0f, 
                                                     velocityComponent.y, 
                                                     groundY, 
                                                     projectileVo.Drag > 0), 
                                    hitVo, 
                                    triggerHitVos);
    }

    /// <summary>
    /// Creates a flat ground roll trajectory that is freely launched by the user.
    /// </summary>
    /// <returns>
    /// The flat ground roll free target.
    /// </returns>
    /// <param name='projectileVo'>
    /// Projectile vo.
    /// </param>
    /// <param name='startPoint'>
    /// Start point.
    /// </param>
    /// <param name='launchDirection'>
    /// Launch direction.
    /// </param>
    /// <param name='launchVelocity'>
    /// Launch velocity.
    /// </param>
    public static Trajectory CreateFlatGroundRollFreeTarget(ProjectileVO projectileVo, Vector3 startPoint, Vector3 launchDirection, float launchVelocity) {
        float groundY = TrajectoryPhysics.GroundY;

        float gravity = Mathf.Abs(Physics.gravity.y);
        Vector3 normalizedLaunchDirection = launchDirection.normalized;
        Vector3 velocityComponent = Mathf.Max(0.1f, launchVelocity)*normalizedLaunchDirection;
        // Vertical speed is dropped after normalizing, so a tilted direction rolls slower than
        // launchVelocity.
        velocityComponent.y = 0;
        float velocityXz = Mathf.Sqrt(velocityComponent.x*velocityComponent.x + velocityComponent.z*velocityComponent.z);

        // Drag/Mass is added to Friction to form one deceleration factor, scaled by g. The sum
        // must be positive, or the time below divides by zero.
        float friction = projectileVo.Friction + projectileVo.Drag/projectileVo.Mass;
        float timeUp = velocityXz/(friction*gravity);
        // Uniform deceleration to rest: t = v/(μg) and d = v²/(2μg). For example, v 5 and μ 0.5
        // give 1.02 s and 2.55.
        float deltaXz = velocityXz*timeUp - 0.5f*friction*gravity*timeUp*timeUp;
        Vector3 endPoint = new Vector3(startPoint.x + normalizedLaunchDirection.x*deltaXz,
            startPoint.y,
            startPoint.z + normalizedLaunchDirection.z*deltaXz);
        // Rolls are not checked for collisions, and they are always stored without air resistance.
        return new FlatGroundRollTrajectory(new TrajectoryVO(projectileVo,
                                                             startPoint, 
                                                             endPoint,
                                                             velocityComponent,  
                                                             timeUp,
                                                             deltaXz,
                                                             startPoint.y,
                                                             0f,
                                                             0f,
                                                             groundY,
                                                             false));
    }
}
