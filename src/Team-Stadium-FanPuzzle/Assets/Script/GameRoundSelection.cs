/*
 * Keeps the number of rounds picked on a menu page, 3 by default, exposes it through GetRound, and
 * sends back and next to MainMenuScript.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using Galretix.Framework.Util;

public class GameRoundSelection : MonoBehaviour
{
    private int Round = 3;
    MainMenuScript mainMenu;
    public List<GameObject> HeighlightList;

    public MainMenuScript SetMainMenuScript
    {
        set { mainMenu = value; }
    }

    public int GetRound
    {
        get { return Round; }
    }

    public void OnBack()
    {
        // needReset is set only here and nothing in this class clears it, including Reset.
        needReset = true;
        mainMenu.isBackButton = true;
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, .25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        mainMenu.Load(MenuPage.EFFECT);
    }

    public bool needReset = false;
    public void OnNext()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, .25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        mainMenu.onLoadGameScene();
    }

    public void OnRound(int round)
    {
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        // OnRound changes only the stored count and sound; it does not change HeighlightList.
        Round = round;
    }

    public void Reset()
    {
        // Restores the default of 3 and shows only the middle entry of HeighlightList.
        Round = 3;
        HeighlightList[0].SetActive(false);
        HeighlightList[1].SetActive(true);
        HeighlightList[2].SetActive(false);
    }
}
