/*
 * Counts returns to the main menu from the game scene and, on every fifth return, shows a
 * thank-you message box two seconds after Start. The box can be dismissed with its OK button or
 * the back button, and each path removes the back-navigation handler it registered.
 */
using UnityEngine;
using System.Collections;
using Galretix.Framework.Util;
using System;


public class MainMenuDialogManager : MonoBehaviour
{
    private const int ANNOUNCEMENT_SHOW_COUNT = 5;
    private const int RATING_SHOW_COUNT = 3;

    [SerializeField]
    private Canvas canvas;

    private Action pendingAction;

    /// <summary>
    /// Static, so the count carries over to each new instance of this component.
    /// </summary>
    private static int occurenceCount = 0;

	void Start ()
    {
        if (Singleton<LoadingManager>.Instance.PreviousLevel == "GameScene")
        {
            occurenceCount++;
        }

        if (occurenceCount > 0 && occurenceCount % ANNOUNCEMENT_SHOW_COUNT == 0)
        {
            pendingAction = () =>
            {
                MessageEvent message = MessageBox.ShowMessageOk(canvas, "Thank You", "Stay tuned for updates!", OnTapAnnouncementOk);
                Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                {
                    MessageBox.Close(message);
                    Singleton<BackNavigation>.Instance.RemoveEvent();
                });
            };
            // Reset so the next announcement needs five more returns from the game scene.
            occurenceCount = 0;
        }

        StartCoroutine(DoExecutePendingAction(2));
    }

    private void OnTapAnnouncementOk(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        MessageBox.Close(e);
    }

    private void OnTapRatingYes(MessageEvent e)
    {
        Application.OpenURL("market://details?id=com.vgalretix.rollspike/");
        MessageBox.Close(e);
    }

    private void OnTapRatingLater(MessageEvent e)
    {

    }


    /// <summary>
    /// Runs and then clears pendingAction after the delay, so it fires at most once per Start.
    /// </summary>
    private IEnumerator DoExecutePendingAction(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (pendingAction != null)
        {
            pendingAction();
            pendingAction = null;
        }
    }
}
