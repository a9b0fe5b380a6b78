/*
 * Hides optional main-menu buttons in Start. The Facebook button is hidden when NoFacebook is set
 * in game data. When NoGPGS is set, the achievement button is hidden and the play, inventory,
 * lucky draw and tutorial buttons move to the positions of their ...2 counterparts. The trigger
 * field forces both.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class MainMenuOptional : MonoBehaviour
{

    public bool trigger;

    public RectTransform PlayButton;
    public RectTransform PlayButton2;
    public RectTransform InventoryButton;
    public RectTransform InventoryButton2;
    public RectTransform LuckyDrawButton;
    public RectTransform LuckyDrawButton2;
    public RectTransform AchievementButton;
    public RectTransform TutorialButton;
    public RectTransform TutorialButton2;
    public RectTransform FacebookButton;

    void Start()
    {
        // trigger and the game-data flags can both apply, so a method may run twice; repeating it
        // copies the same positions again and gives the same result.
        if (trigger)
        {
            NoFacebook();
            NoGPGS();
        }

        if (Singleton<GameDataManager>.Instance.GameData.NoGPGS)
        {
            NoGPGS();
        }

        if (Singleton<GameDataManager>.Instance.GameData.NoFacebook)
        {
            NoFacebook();
        }
    }

    public void NoGPGS()
    {
        AchievementButton.gameObject.SetActive(false);
        // Only the anchoredPosition of each ...2 transform is read; those transforms serve as
        // target positions.
        PlayButton.anchoredPosition = PlayButton2.anchoredPosition;
        InventoryButton.anchoredPosition = InventoryButton2.anchoredPosition;
        LuckyDrawButton.anchoredPosition = LuckyDrawButton2.anchoredPosition;
        TutorialButton.anchoredPosition = TutorialButton2.anchoredPosition;
    }

    public void NoFacebook()
    {
        FacebookButton.gameObject.SetActive(false);
    }

}
