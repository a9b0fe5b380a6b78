/*
 * Holds the fixed string keys for the interactive tutorial steps. Each of the nine static
 * read-only properties returns a lowercase string literal, and the class keeps no state and has no
 * instance members.
 */
using UnityEngine;

public class InteractiveTutorialAction 
{
    /// <summary>
    /// Each getter returns the same interned literal on every call, so keys compare equal with ==
    /// and callers cannot reassign them.
    /// </summary>
    public static string ServeToss
    {
        get
        {
            return "serve-toss";
        }
    }

    public static string ServeStrike
    {
        get
        {
            return "serve-strike";
        }
    }

    public static string Retrieve
    {
        get
        {
            return "retrieve";
        }
    }

    public static string Pass
    {
        get
        {
            return "pass";
        }
    }

    public static string SwitchTarget
    {
        get
        {
            return "switch-target";
        }
    }

    public static string RollSpikeChance
    {
        get
        {
            return "rollspike-chance";
        }
    }

    public static string BallLanding
    {
        get
        {
            return "ball-landing";
        }
    }

    public static string ServiceOver
    {
        get
        {
            return "service-over";
        }
    }

    public static string ThreeTouchesRule
    {
        get
        {
            // The key begins with a digit, unlike the property name, so anything matching keys
            // must use this exact literal.
            return "3-touches-rule";
        }
    }
}
