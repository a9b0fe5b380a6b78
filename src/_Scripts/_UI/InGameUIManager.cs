/*
 * Scene-level holder for the in-game canvas, scoreboard, result board, pause menu and hint box.
 * Awake keeps the first instance, destroys later duplicates, and initializes three of the boards.
 * The getters hand out the serialized references unchanged.
 */
using UnityEngine;

public class InGameUIManager : MonoBehaviour 
{
    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private ScoreBoard scoreBoardInScene;

    [SerializeField]
    private ResultBoard resultBoardInScene;

    [SerializeField]
    private PauseMenu pauseMenuInScene;

    [SerializeField]
    private HintBox hintBoxInScene;

    /// <summary>
    /// This field is private and only used for the duplicate check in Awake. OnDestroy clears it.
    /// </summary>
    static InGameUIManager instance;

    void Awake()
    {
        if (InGameUIManager.instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        InGameUIManager.instance = this;

        // Init runs once, on the surviving instance. The scoreboard gets no Init call here.
        this.resultBoardInScene.Init();
        this.pauseMenuInScene.Init();
        this.hintBoxInScene.Init();
    }

    void OnDestroy()
    {
        InGameUIManager.instance = null;
    }

    public ScoreBoard GetScoreboard()
    {
        return this.scoreBoardInScene;
    }

    public ResultBoard GetResultBoard()
    {
        return this.resultBoardInScene;
    }

    public PauseMenu GetPauseMenu()
    {
        return this.pauseMenuInScene;
    }

    public HintBox GetHintBox()
    {
        return this.hintBoxInScene;
    }

    public Canvas Canvas
    {
        get
        {
            return this.canvas;
        }
    }
}
