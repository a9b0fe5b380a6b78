/*
 * Binds two toggle panels to the saved music and sound-effect flags in the game config. Awake
 * subscribes to both toggles' change events and then syncs both toggles from the config. Each
 * toggle change writes its flag, saves the config, re-syncs both toggles, and asks the framework
 * to apply the config.
 */
using UnityEngine;
using Galretix.Framework.Util;

public abstract class OptionsMenu : MonoBehaviour
{
    [SerializeField]
    private TogglePanel musicControl;

    [SerializeField]
    private TogglePanel sfxControl;

    protected void Awake()
    {
        this.musicControl.OnStateChange += this.OnMusicStateChange;
        this.sfxControl.OnStateChange += this.OnSFXStateChange;

        this.InvalidateStates();
    }

    /// <summary>
    /// Copies the stored flags into both toggles, then applies the whole config, so audio follows
    /// whatever the config holds.
    /// </summary>
    void InvalidateStates()
    {
        this.musicControl.State = Singleton<GameDataManager>.Instance.GameConfig.BGMOn;
        this.sfxControl.State = Singleton<GameDataManager>.Instance.GameConfig.SFXOn;

        Singleton<GameFramework>.Instance.ApplyGameConfig();
    }

    void OnMusicStateChange(bool state)
    {
        Singleton<GameDataManager>.Instance.GameConfig.BGMOn = state;
        // Saving before the re-sync means the stored config already holds the new flag when
        // ApplyGameConfig runs.
        Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);

        this.InvalidateStates();
    }

    void OnSFXStateChange(bool state)
    {
        Singleton<GameDataManager>.Instance.GameConfig.SFXOn = state;
        Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);

        this.InvalidateStates();
    }
}
