/*
 * Shares a screenshot to Facebook through the Facebook SDK. Awake initializes the SDK unless it
 * already is. FBShareScreenshot is a coroutine that logs in with publish permission when needed,
 * waits until login succeeds or fails, then uploads the image as a PNG to me/photos with up to
 * three attempts. Success and failure reach the caller through callbacks, and the failure flag
 * tells whether login was cancelled. Log prints only when isVerbose is true.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SocialManager : MonoBehaviour
{
    private const string HOST = "https://graph.facebook.com";

    private Action pendingAction;
    private bool isVerbose;

    // worked out when read: the screen may not be queried while the component is being created
    public static float SCREENSHOT_SAMPLE_RATE
    {
        get
        {
            // Scales wide screens down to 1024 pixels across: a 2048-wide screen gives .5, and any
            // width up to 1024 gives 1.
            if (Screen.width > 1024)
            {
                return 1f / (Screen.width / 1024f);
            }
            else
            {
                return 1f;
            }
        }
    }

    void Awake()
    {
        Init();
    }

    private void Log(string message)
    {
        if (!isVerbose)
        {
            return;
        }

        Debug.Log("[SocialManager] " + message);
    }

    private void Init()
    {
        if (FB.IsInitialized)
        {
            return;
        }

        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void Login(Action onSuccessCallback, Action<bool> onFailCallback)
    {
        // This early path calls onSuccessCallback without a null check, so a caller passing null
        // must first make sure the user is not logged in, as FBShareScreenshot does.
        if (FB.IsLoggedIn)
        {
            onSuccessCallback();
            return;
        }

        FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, delegate (ILoginResult result)
        {           
            string logText = string.Empty;

            if (!string.IsNullOrEmpty(result.Error))
            {
                // Error Handling
                logText = result.Error;
            }
            else if (result.Cancelled)
            {
                // Cancelled
                logText = "Login cancelled";
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                // Success
                logText = "Login successful";
            }
            else
            {
                // This shouldn't happen!
                logText = "No result returned";
            }

            Log("[SocialManager] " + logText);

            // Success is decided by the SDK's login state, not by the log text above. On failure
            // the callback learns whether the user cancelled.
            if (FB.IsLoggedIn)
            {
                if (onSuccessCallback != null)
                {
                    onSuccessCallback();
                }
            }
            else
            {
                if (onFailCallback != null)
                {
                    onFailCallback(result.Cancelled);
                }
            }            
        });
    }

    private void OnInitComplete()
    {
        Log("[SocialManager] Facebook SDK initialized!");
    }

    private void OnHideUnity(bool state)
    {
    }



    private void UploadPhoto(Texture2D screenshot, string caption, Action<string> onSuccessCallback, Action onFailCallback)
    {
        WWWForm form = new WWWForm();
        form.AddBinaryData("image", screenshot.EncodeToPNG());
        form.AddField("caption", caption);

        // Posts the PNG and caption as a form. Only a response carrying an id counts as success; a
        // cancel, an error or a missing id all go to onFailCallback.
        FB.API("me/photos", HttpMethod.POST,
        delegate (IGraphResult result)
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                onFailCallback();
            }
            else if (result.ResultDictionary.ContainsKey("id"))
            {
                onSuccessCallback(result.ResultDictionary["id"].ToString());
            }
            else
            {
                onFailCallback();
            }
        }
            , form);
    }


    public IEnumerator FBShareScreenshot(Texture2D screenshot, string caption, Action onSuccessCallback, Action<bool> onFailCallback)
    {
        bool isLoginFailed = false;
        bool isLoginCancelled = false;

        if(!FB.IsLoggedIn)
        {
            Login(null, delegate (bool isCancelled)
            {
                isLoginFailed = true;
                isLoginCancelled = isCancelled;
            });
        }


        // Polls each frame. If login neither succeeds nor reports failure, this loop keeps
        // waiting.
        while(!FB.IsLoggedIn)
        {
            if(isLoginFailed)
            {
                onFailCallback(isLoginCancelled);
                yield break;                
            }
            else
            {
                yield return null;
            }
        }

        bool done = false;
        int step = 0;
        int attemptLimit = 3;
        int attempts = 0;
        do
        {
            // Each pass yields first, so the upload starts a frame after login. Step moves to 1
            // while a request is in flight, so later passes only wait. A failure steps back to 0
            // to retry until three attempts have failed.
            yield return null;
            switch(step)
            {
                case 0:
                    step++;
                    UploadPhoto(screenshot, caption,
                        delegate (string photoId)
                        {
                            Log("photoId: " + photoId);
                            onSuccessCallback();
                            done = true;
                        },
                        delegate ()
                        {
                            attempts++;
                            if(attempts < attemptLimit)
                            {
                                step--;
                            }
                            else
                            {
                                onFailCallback(false);
                                done = true;
                            }                            
                        }
                    );
                    break;
            }

        }
        while (!done);
    }
}
