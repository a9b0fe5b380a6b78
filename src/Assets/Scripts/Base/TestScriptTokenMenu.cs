/*
 * Test menu that captures the current screen and passes it to the social manager for sharing, with
 * the connecting dialog shown while it runs; the result callbacks only log.
 */
using UnityEngine;
using System.Collections;
using Galretix.Framework.Util;


public class TestScriptTokenMenu : MonoBehaviour
{
    public SocialManager            socialManager;
    public ConnectingDialogManager  loadingDialogManager;

    private void Start()
    {
        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static);
    }

    IEnumerator TakeScreenshot()
    {
        // Pixels are read only after the frame has finished rendering, so the capture holds the
        // complete frame.
        yield return new WaitForEndOfFrame();
        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        loadingDialogManager.Process(socialManager.FBShareScreenshot(texture, string.Empty, onSuccessPostAndShare, onFailPostAndShare));
    }

    void onSuccessPostAndShare()
    {
        Debug.Log("successfully posted and shared screenshot!");
    }

    void onFailPostAndShare(bool isCancelled)
    {
        Debug.Log("failed to post and share screenshot...");
    }

    /// <summary>
    /// The capture runs as a coroutine because it must wait for the end of the frame.
    /// </summary>
    public void OnUploadAndShare()
    {
        StartCoroutine(TakeScreenshot());
    }
}
