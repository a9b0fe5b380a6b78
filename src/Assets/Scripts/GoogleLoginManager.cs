/*
 * Signs the player in to Google Play Games and keeps, in PlayerPrefs, a flag saying whether the
 * last sign-out was the player's own choice. Awake runs Init, which loads or creates that flag and
 * then activates the Play Games platform with saved games enabled, unless game data disables Play
 * Games. Authenticate returns false at once when Play Games is disabled or the device is offline,
 * and true when already signed in. Otherwise the LoginFlow coroutine signs in and passes
 * IsAuthenticated to the callback.
 */
using System;
using System.Collections;
using Galretix.Framework.Data;
using Galretix.Framework.Util;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleLoginManager : Singleton<GoogleLoginManager>
{
    #region Local Resources
    /// <summary>
    /// Stored as a serialized string under configPrefKey and kept across sessions.
    /// </summary>
    [Serializable]
    private class LoginBehaviourData
    {
        public bool isVoluntarySignOut;
    }
    #endregion

    #region Member Variables
    /// <summary>
    /// Total number of sign-in attempts LoginFlow makes, so with 1 a single failure ends the flow.
    /// </summary>
    private const int   LOGIN_ATTEMPT_LIMIT = 1;
    private const string configPrefKey = "GoogleLoginSlot";

    private bool    isInit;
    private LoginBehaviourData behaviourData;
    #endregion
    
    public void Authenticate(Action<bool> callback)
    {
        Debug.Log("Application.internetReachability: " + Application.internetReachability);
        // Checked before IsAuthenticated, so when Play Games is disabled the callback gets false
        // even if a session exists.
        if (Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.NoGPGS || Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        
        if (IsAuthenticated)
        {
            if (callback != null)
            {
                callback(true);
            }
        }
        else
        {
            StartCoroutine(LoginFlow(callback));
        }
    }

    public ILocalUser ActiveLocalUser
    {
        get
        {
            return Social.Active.localUser;
        }
    }

    /// <summary>
    /// Counts as signed in only while a network is reachable, so going offline makes this false
    /// without any sign-out.
    /// </summary>
    public bool IsAuthenticated 
    {
        get 
        {
            return Social.localUser.authenticated && Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public void SignOut(bool isVoluntary = false)
    {
        // Saved before the platform sign-out, and IAPManager reads it through WasVoluntarySignOut
        // to skip cloud pushes.
        behaviourData.isVoluntarySignOut = isVoluntary;
        Save();

        PlayGamesPlatform.Instance.SignOut();
    }

    public bool WasVoluntarySignOut
    {
        get
        {
            return behaviourData.isVoluntarySignOut;
        }
    }

    #region Login Subroutines
    private IEnumerator LoginFlow(Action<bool> callback)
    {
        int     attempt = 0;
        bool    isRunning = true;
        int     step = 0;

        // Each pass yields one frame. Step stays 1 while a request is outstanding, so only one
        // Authenticate call runs at a time until its callback ends the loop.
        do
        {
            yield return null;

            if (step == 0)
            {
                ++step;
                Social.localUser.Authenticate((bool loginSuccess) =>
                {
                    Debug.Log("authentication status: " + loginSuccess);
                    ++attempt;
                    // On failure, lowering step re-sends the request on the next frame while
                    // attempts remain. With a limit of 1, the first failure makes attempt 1, and 1
                    // < 1 is false, so the flow stops.
                    isRunning = !loginSuccess;

                    if (!loginSuccess)
                    {
                        if (attempt < LOGIN_ATTEMPT_LIMIT)
                        {
                            --step;
                        }
                        else
                        {
                            isRunning = false;
                        }
                    }
                    else
                    {
                        behaviourData.isVoluntarySignOut = false;
                        Save();
                    }

                    
                });
            }

        }while(isRunning);

        if (callback != null)
        {
            // Reports IsAuthenticated rather than loginSuccess, so a success while the device is
            // offline is reported as false.
            callback(IsAuthenticated);
        }
    }

    #endregion

    #region MonoBehaviour Implementation
    private void Awake()
    {
        base.Awake();

        Init();
    }

    private void Init()
    {
        if (isInit)
        {
            return;
        }

        // A stored flag always wins. A default is created and saved only when nothing is stored
        // yet.
        if (PlayerPrefs.HasKey(configPrefKey))
        {
            behaviourData = Serializer.DeserializeFromString<LoginBehaviourData>(PlayerPrefs.GetString(configPrefKey));
        }
        else if (behaviourData == null)
        {
            behaviourData = new LoginBehaviourData();
            Save();
        }

        // Returning here leaves isInit false and the platform unconfigured.
        if (Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.NoGPGS)
        {
            return;
        }

        // enables saving game progress
        PlayGamesClientConfiguration conf = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(conf);

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        isInit = true;
    }

    private void Save()
    {
        if (behaviourData != null)
        {
            string s = Serializer.SerializeToString(behaviourData);
            PlayerPrefs.SetString(configPrefKey, s);
            PlayerPrefs.Save();
        }
    }
    #endregion
}
