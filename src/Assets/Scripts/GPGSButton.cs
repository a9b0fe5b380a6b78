/*
 * Shows one of two icons depending on whether the Google login manager reports an authenticated
 * session, and refreshes that pair on enable, on disable and when the app regains focus. Tapping
 * while signed out asks the cloud save manager to pull remote data, then refreshes the icons and
 * either shows an error box or refreshes achievements. Tapping while signed in opens a yes/no
 * sign-out prompt. Each message box registers a back-navigation handler, and every way of closing
 * it removes one handler, so back presses stay paired with open boxes.
 */
using UnityEngine;

public class GPGSButton : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private GameObject activeIcon;
    [SerializeField] private GameObject inActiveIcon;

    private void OnEnable()
    {
        Invalidate();
    }

    private void OnDisable()
    {
        Invalidate();    
    }

    private void Invalidate()
    {
        // The two icons always get opposite states, so exactly one is active.
        activeIcon.SetActive(Galretix.Framework.Util.Singleton<GoogleLoginManager>.Instance.IsAuthenticated);
        inActiveIcon.SetActive(!Galretix.Framework.Util.Singleton<GoogleLoginManager>.Instance.IsAuthenticated);
    }

    public void OnTapGPGSButton()
    {
        if (!Galretix.Framework.Util.Singleton<GoogleLoginManager>.Instance.IsAuthenticated) // is not logged in, trigger manual login
        {
            CloudSaveManager.Instance.PullFromRemote(true, false, (result, requireReboot) =>
            {
                // Runs first whatever the outcome, so the icons match the state after the attempt.
                Invalidate();

                if (!result)
                {
                    MessageEvent errorMessage = MessageBox.ShowMessageOk(canvas, "Connection Error", "Failed to establish cloud saving connection!\n\nPlease try again later", (e) =>
                    {
                        MessageBox.Close(e);
                        Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
                    });

                    // The back handler and the OK callback each close the box and pop the single
                    // handler registered here.
                    Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RegisterEvent(() =>
                    {
                        MessageBox.Close(errorMessage);
                        Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
                    });
                }
                else
                {
                    Galretix.Framework.Util.Singleton<AchievementSystem>.Instance.Refresh();
                }

                // Checked separately from result, so a failed pull can still reload the menu,
                // which opens on its main page.
                if (requireReboot)
                {
                    Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
                    Galretix.Framework.Util.Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", 0f);
                }
            });
        }
        else // is logged in, confirm sign out
        {
            MessageEvent signOutMessage = MessageBox.ShowMessageYesNo(canvas, "Sign Out", "Are you sure you want to disconnect Google Play Games?\n Cloud saving will be disabled!", ok_event =>
            {
                Galretix.Framework.Util.Singleton<GoogleLoginManager>.Instance.SignOut(true);
                Invalidate();

                MessageBox.Close(ok_event);
                Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
            }, (n_event) =>
            {
                MessageBox.Close(n_event);
                Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
            });

            Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(signOutMessage);
                Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
            });
        }
    }

    private void OnApplicationFocus(bool state)
    {
        // Only regaining focus refreshes the icons.
        if (state)
        {
            Invalidate();
        }
    }
}
