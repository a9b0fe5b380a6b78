/*
 * Sets up the settings panel on wake: it shows or hides the Google Play Games entries, sets the
 * board height to match (444 with them, 330 without), and starts the panel hidden. Dismiss removes
 * a back-navigation event and hides the panel; the credit tap loads the credits scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : OptionsMenu
{
    [SerializeField]
    private List<GameObject> gpgsObjects;

    [SerializeField]
    private RectTransform board;

    private const float BOARD_HEIGHT_GPGS_ON = 444;
    private const float BOARD_HEIGHT_GPGS_OFF = 330;

    public void Awake()
    {
        base.Awake();
        foreach (GameObject go in gpgsObjects)
        {
            go.SetActive(!Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.NoGPGS);
        }
        board.sizeDelta = new Vector2(board.sizeDelta.x, Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.NoGPGS ? BOARD_HEIGHT_GPGS_OFF : BOARD_HEIGHT_GPGS_ON);
        gameObject.SetActive(false);
    }

    public void OnTapDismiss()
    {
        Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
        gameObject.SetActive(false);
    }

    public void OnTapCredit()
    {
        Galretix.Framework.Util.Singleton<LoadingManager>.Instance.LoadLevel("CreditsScene");
    }
}
