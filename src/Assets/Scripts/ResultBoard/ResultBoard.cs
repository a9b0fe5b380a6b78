/*
 * Shows the end-of-match result board: it sizes the board to the number of matches, fills a pooled
 * grid of score slots per match and player, highlights the higher score and the player with more
 * match wins, and offers main menu, replay and Facebook share actions. Init must run first to seed
 * the slot pool. UpdateInfo and UpdateResult forward the same data to the capture layout and the
 * share preview. Showing the board starts a thumbnail coroutine, and opening the share preview
 * lazily runs GenerateScreenshot, which builds a static composed texture that the share tap
 * uploads once the generating flags allow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultBoard : MonoBehaviour
{
    [SerializeField]
    private ScreenCaptureSetup screenCaptureSetup;

    [SerializeField]
    private RectTransform board;

    [SerializeField]
    private ScoreSlot slotTemplate;

    [SerializeField]
    private GameObject imgResultWin;

    [SerializeField]
    private GameObject imgResultLose;

    [SerializeField]
    private Image imgCountryTop;

    [SerializeField]
    private Image imgCountryBottom;

    [SerializeField]
    private Text labelCountryTop;

    [SerializeField]
    private Text labelCountryBottom;

    [SerializeField]
    private Text labelMatchTop;

    [SerializeField]
    private Text labelMatchBottom;

    [SerializeField]
    private FBSharePhotoIcon shareIconPhoto;

    [SerializeField]
    private FBShareButton shareButton;

    [SerializeField]
    private FBSharePreview sharePreview;

    [SerializeField]
    private SocialManager socialManager;

    [SerializeField]
    private ConnectingDialogManager connectingDialogManager;

    [SerializeField]
    private GameCameraManager gameCameraManager;

    [SerializeField]
    private EffectManager effectManager;

    /// <summary>
    /// Colour for the higher score in a match and for the larger match-win count; every other score
    /// and count is drawn in plain white.
    /// </summary>
    private Color leadingColor = new Color(1.0f, 0.92f, 0.14f);
    private Color normalColor = new Color(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Board width for a single match; each further match adds 100 px (see ComputeTargetWidth).
    /// </summary>
    private const float BASE_WIDTH_PX = 540f;
    private const float ADDITIONAL_PER_MATCH_WIDTH_PX = 100f;

    /// <summary>
    /// Gate checked first by every tap handler; both upload callbacks set it back to true.
    /// </summary>
    private bool isInteractable;

    /// <summary>
    /// Flat list of score slots, two per match: index matchIndex*2 for player 1 and that index +1
    /// for player 2. Entry 0 is the scene template itself.
    /// </summary>
    private List<ScoreSlot> slotPool;

    /// <summary>
    /// Static, so these textures outlive any one board; each is created once, at the capture size
    /// of the first GenerateScreenshot run, and is reused after that.
    /// </summary>
    private static Texture2D finalComposition;
    private static Texture2D inFramePhoto;
    private static Texture2D backgroundPhoto;
    private static Material transparentZWriteMat;

    /// <summary>
    /// hasRollSpikeCapture records whether the camera already held a capture when the board was
    /// shown; together with isWin it decides whether the effect overlay is blended in. The two
    /// generating flags stop GenerateScreenshot from running twice and hold off uploads until it
    /// finishes.
    /// </summary>
    private bool isWin;
    private bool hasRollSpikeCapture;
    private bool isGeneratingScreenshot;
    private bool hasGeneratedScreenshot;

    public bool IsInteractable
    {
        get { return isInteractable; }
    }

    public void SetInteractable(bool state)
    {
        isInteractable = state;
    }

    public void Init()
    {
        screenCaptureSetup.Init();
        sharePreview.Init();

        // The template is the first pool entry, so a one-match board needs no clones; the board
        // starts hidden until Show.
        slotPool = new List<ScoreSlot>();
        slotPool.Add(slotTemplate);
        Hide();
    }

    private ScoreSlot GetSlot(int matchIndex, PlayerSlot player)
    {
        // Example: match 2 for player 2 gives flatIndex 2*2+1 = 5.
        int flatIndex = matchIndex * 2 + ((player == PlayerSlot.PLAYER_1) ? 0 : 1);
        // The bound is re-evaluated against the growing Count. UpdateResult asks for indices in
        // ascending order, so each call finds the pool long enough or exactly one short, and one
        // clone is then added under the template's parent.
        for (int i = 0; i < flatIndex - slotPool.Count + 1; i++)
        {
            ScoreSlot slot = Instantiate(slotTemplate);
            slot.transform.SetParent(slotTemplate.transform.parent, false);
            slotPool.Add(slot);
        }

        return slotPool[flatIndex];
    }

    private float ComputeTargetWidth(int matchCount)
    {
        // Example: 3 matches give 540 + 2 × 100 = 740 px; one match gives the base 540 px.
        return BASE_WIDTH_PX + (matchCount - 1) * ADDITIONAL_PER_MATCH_WIDTH_PX;
    }

    public void UpdateInfo(PlayerSlot player, Sprite flag, string country)
    {
        screenCaptureSetup.UpdateInfo(player, flag, country);
        sharePreview.UpdateInfo(player, flag, country);

        // Player 1 fills the top row; any other player fills the bottom row.
        Image imgCountry = (player == PlayerSlot.PLAYER_1) ? imgCountryTop : imgCountryBottom;
        imgCountry.sprite = flag;

        Text labelCountry = (player == PlayerSlot.PLAYER_1) ? labelCountryTop : labelCountryBottom;
        labelCountry.text = country.ToUpperInvariant();
    }

    public void UpdateResult(int achievedMatchCount, int maxMatchCount, Dictionary<PlayerSlot, Dictionary<int, int>> resultTable)
    {
        screenCaptureSetup.UpdateResult(achievedMatchCount, maxMatchCount, resultTable);
        sharePreview.UpdateResult(achievedMatchCount, maxMatchCount, resultTable);

        // Target board size
        Vector2 size = board.sizeDelta;
        size.x = ComputeTargetWidth(maxMatchCount);
        board.sizeDelta = size;

        int player1Match = 0;
        int player2Match = 0;
        // Slots for every possible match are filled in ascending order. Scores are read only for
        // matches below achievedMatchCount, so resultTable needs entries only for those; later
        // matches are capped.
        for (int i = 0; i < maxMatchCount; i++)
        {
            ScoreSlot player1Slot = GetSlot(i, PlayerSlot.PLAYER_1);
            ScoreSlot player2Slot = GetSlot(i, PlayerSlot.PLAYER_2);
            if (i < achievedMatchCount)
            {
                // Completed
                if (resultTable[PlayerSlot.PLAYER_1][i] > resultTable[PlayerSlot.PLAYER_2][i])
                {
                    player1Match++;
                    player1Slot.SetScore(resultTable[PlayerSlot.PLAYER_1][i], leadingColor);
                    player2Slot.SetScore(resultTable[PlayerSlot.PLAYER_2][i], normalColor);
                }
                else
                {

                    player2Match++;
                    player1Slot.SetScore(resultTable[PlayerSlot.PLAYER_1][i], normalColor);
                    player2Slot.SetScore(resultTable[PlayerSlot.PLAYER_2][i], leadingColor);
                }
            }
            else
            {
                // Incomplete
                player1Slot.Cap();
                player2Slot.Cap();
            }
        }

        labelMatchTop.text = "" + player1Match;
        labelMatchBottom.text = "" + player2Match;

        // Equal match counts, e.g. 2–2, also highlight the bottom (player 2) label.
        if (player1Match > player2Match)
        {
            labelMatchBottom.color = normalColor;
            labelMatchTop.color = leadingColor;
        }
        else
        {
            labelMatchBottom.color = leadingColor;
            labelMatchTop.color = normalColor;
        }
    }

    #region From MenuInterface

    public void Show(bool isWin)
    {
        ShowInternal(isWin);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion

    public void OnTapMainMenu()
    {
        if (!IsInteractable)
        {
            return;
        }

        Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.TOUCH_TO_PLAY;
        Galretix.Framework.Util.Singleton<LoadingManager>.Instance.LoadLevel("MainMenu");
    }
    public void OnTapReplay()
    {
        if (!IsInteractable)
        {
            return;
        }

        Galretix.Framework.Util.Singleton<LoadingManager>.Instance.LoadLevel("GameScene");
    }

    public void OnTapFBShare()
    {
        if (!IsInteractable)
        {
            return;
        }

        // Uploading waits until GenerateScreenshot has completed; a tap before that is ignored.
        if (!hasGeneratedScreenshot || isGeneratingScreenshot)
        {
            // Screenshot in process
            return;
        }

        // Success closes the preview and logs the share; failure shows an error unless the user
        // cancelled.
        UploadScreenShot(finalComposition, sharePreview.Caption, OnUploadScreenShotSuccess, OnUploadScreenShotFail);
    }

    public void OnTapFBSharePreview()
    {
        if (!IsInteractable)
        {
            return;
        }

        // Lazily generate screenshot
        if (!hasGeneratedScreenshot && !isGeneratingScreenshot)
        {
            // StartCoroutine runs the coroutine synchronously up to its first yield, so the static
            // textures exist when the preview receives inFramePhoto. Their pixels are filled
            // later, or in this same call when no new capture is needed.
            StartCoroutine(GenerateScreenshot());
        }
        sharePreview.UpdatePhoto(inFramePhoto);
        sharePreview.Show();
        // Can be tapped all time but will not be uploaded until screenshot finish (screenshot should be finished soon)
    }

    public void DoFBIconBounce()
    {
        shareIconPhoto.DoAppearanceEffect();
    }

    private void OnDisable()
    {
        // Frees the thumbnail RenderTexture that SetIconThumbnail assigned from GetLastCapture, so
        // it does not outlive the board.
        if (shareIconPhoto.Photo.texture != null)
        {
            (shareIconPhoto.Photo.texture as RenderTexture).Release();
            Destroy(shareIconPhoto.Photo.texture);
        }
    }

    private void ShowInternal(bool isWin)
    {
        imgResultWin.SetActive(isWin);
        imgResultLose.SetActive(!isWin);

        GameDataManager GDM = Galretix.Framework.Util.Singleton<GameDataManager>.Instance;
        // Sharing is hidden in the tutorial and when NoFacebook is set; the thumbnail is skipped
        // in the tutorial as well.
        bool enableShareButton = (GDM.GameData.GamePlayMode != GamePlayMode.TUTORIAL) && !GDM.GameData.NoFacebook;
        shareButton.SetActive(enableShareButton);
        gameObject.SetActive(true);

        screenCaptureSetup.UpdateWinState(isWin);

        this.isWin = isWin;
        // Read before either coroutine can take a new capture, so it reflects the camera state at
        // show time.
        hasRollSpikeCapture = gameCameraManager.HasScreenCapture();
        if (GDM.GameData.GamePlayMode != GamePlayMode.TUTORIAL)
        {
            // Generate the icon thumbnail
            StartCoroutine(SetIconThumbnail());
        }
    }

    private void OnUploadScreenShotSuccess()
    {
        SetInteractable(true);
        sharePreview.Close();
        StatisticsManager.Instance.LogFBShareEvent();
    }

    private void OnUploadScreenShotFail(bool isCancelled)
    {
        SetInteractable(true);
        if (!isCancelled)
        {
            // Only non-cancelled failures show a message. Both its OK button and a back press
            // close the box and remove the back event registered below.
            var messageBox = MessageBox.ShowMessageOk(board.GetComponentInParent<Canvas>(), "Connection Error", "Could not establish a connection with Facebook. Please try again later.", delegate (MessageEvent e)
            {
                Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
                MessageBox.Close(e);
            });
            Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RegisterEvent(delegate()
            {
                MessageBox.Close(messageBox);
                Galretix.Framework.Util.Singleton<BackNavigation>.Instance.RemoveEvent();
            });
        }
    }

    private IEnumerator SetIconThumbnail()
    {
        int thumbnailHeight = 60;
        // The thumbnail is 60 px high with the screen's aspect, e.g. 1920×1080 gives
        // (int)(1.777…×60) = 106 px wide.
        int thumbnailWidth = (int)(Screen.width / (float)Screen.height * thumbnailHeight);
        RenderTexture thumbnail = null;
        // An existing capture is reused only on a win; otherwise a new one is taken, and waiting
        // for end of frame lets it complete before it is read.
        if (!gameCameraManager.HasScreenCapture() || !isWin)
        {
            gameCameraManager.CaptureScreen();
            yield return new WaitForEndOfFrame();
        }
        thumbnail = gameCameraManager.GetLastCapture(thumbnailWidth, thumbnailHeight);
        shareIconPhoto.Photo.texture = thumbnail;
        shareIconPhoto.Photo.SetNativeSize();
    }

    private IEnumerator GenerateScreenshot()
    {
        if (isGeneratingScreenshot || hasGeneratedScreenshot)
        {
            yield break;
        }

        isGeneratingScreenshot = true;

        // Capture size is the screen scaled by the share sample rate; all three static textures
        // and every ReadPixels rectangle use it.
        int screenWidth = (int)(Screen.width * SocialManager.SCREENSHOT_SAMPLE_RATE);
        int screenHeight = (int)(Screen.height * SocialManager.SCREENSHOT_SAMPLE_RATE);
        // The overlay applies only to a win capture already present at show time; it is switched
        // off below if a fresh capture has to be taken.
        bool hasEffectOverlay = hasRollSpikeCapture && isWin;

        // Prepare textures
        if (inFramePhoto == null)
        {
            inFramePhoto = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
        }
        if (finalComposition == null)
        {
            finalComposition = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
        }
        if (backgroundPhoto == null)
        {
            backgroundPhoto = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
        }

        // Prepare captures
        RenderTexture rt = null;
        if (!gameCameraManager.HasScreenCapture() || !isWin)
        {
            gameCameraManager.CaptureScreen();
            yield return new WaitForEndOfFrame();
            hasEffectOverlay = false;
        }
        rt = gameCameraManager.GetLastCapture();

        // First, read the whole captured buffer into in-frame texture
        RenderTexture.active = rt;
        // backgroundPhoto keeps the plain capture, read before any overlay is drawn into rt.
        backgroundPhoto.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        backgroundPhoto.Apply();
        RenderTexture.active = null;

        // Try to extract overlay from board and blit ontop of captures - Fit like painting
        if (hasEffectOverlay && effectManager.CheckOverlay(PlayerSlot.PLAYER_1) != null)
        {
            if (transparentZWriteMat == null)
            {
                transparentZWriteMat = new Material(Shader.Find("Unlit/Transparent ZWrite"));
            }

            Sprite overlay = effectManager.CheckOverlay(PlayerSlot.PLAYER_1);
            Graphics.Blit(overlay.texture, rt, transparentZWriteMat);
        }

        // Then, use another half-backed screen capture rendering as the photo
        // (only the part we need will be copied to texture.)
        RenderTexture.active = rt;
        // inFramePhoto is the capture with the overlay applied.
        inFramePhoto.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        inFramePhoto.Apply();
        RenderTexture.active = null;

        // Render captured photo with layout prepared behind-the-scene
        // then, read the whole buffer into final texture
        screenCaptureSetup.UpdateBackground(backgroundPhoto);
        screenCaptureSetup.UpdatePhoto(inFramePhoto);
        screenCaptureSetup.AssignRenderTexture(rt);
        screenCaptureSetup.Show();
        screenCaptureSetup.Render();

        RenderTexture.active = rt;
        finalComposition.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        finalComposition.Apply();
        RenderTexture.active = null;

        // Hide behind-the-scene layout
        screenCaptureSetup.UnAssignRenderTexture();
        screenCaptureSetup.UpdateBackground(null);
        screenCaptureSetup.UpdatePhoto(null);
        screenCaptureSetup.Hide();

        // The capture is released and destroyed here, then the flags let OnTapFBShare upload
        // finalComposition.
        rt.Release();
        Destroy(rt);

        isGeneratingScreenshot = false;
        hasGeneratedScreenshot = true;
    }

    private void UploadScreenShot(Texture2D screenshot, string caption, Action onSuccessCallback, Action<bool> onFailCallback)
    {
        // The connecting dialog runs the share enumerator returned by SocialManager.
        connectingDialogManager.Process(socialManager.FBShareScreenshot(screenshot, caption, onSuccessCallback, onFailCallback));
    }

    #region Maths
    private Vector2 GetWideScreenResolution(int width, int height)
    {
        // Gives the 16:9 width for the given height, e.g. 1080 → 1920.
        return new Vector2(Mathf.RoundToInt(1.7777778f * height), height);
    }
    #endregion

    #region Texture Manipulators

    private void Tint(Texture2D target, Color color)
    {
        // Each pixel keeps its own lightness but takes the hue of color and 70% of its saturation;
        // Apply runs once after all pixels are set.
        Color[] pixels = target.GetPixels();

        for (int y = 0; y < target.height; ++y)
        {
            for (int x = 0; x < target.width; ++x)
            {
                Color originalPixel = pixels[(target.width * y) + x];

                float h;
                float s;
                float l;
                RGB2HSL(color, out h, out s, out l);

                float rh;
                float rs;
                float rl;
                RGB2HSL(originalPixel, out rh, out rs, out rl);

                target.SetPixel(x, y, HSL2RGB(h, s * 0.7f, rl));
            }
        }

        target.Apply();
    }

    private void Crop(Texture2D original, int x, int y, int width, int height)
    {
        // Reads the region first, because Resize replaces the texture's contents; the texture then
        // holds only that region.
        Color[] pixels = original.GetPixels(x, y, width, height);

        original.Resize(width, height);
        original.SetPixels(pixels);
        original.Apply();
    }

    private void SuperImpose(Texture2D destination, Texture2D source, int x, int y)
    {
        Color[] srcPixels = source.GetPixels();

        for (int py = 0; py < destination.height; ++py)
        {
            if (py >= y && py < y + source.height)
            {
                for (int px = 0; px < destination.width; ++px)
                {
                    if (px >= x && px < x + source.width)
                    {
                        int spx = px - x;
                        int spy = py - y;

                        // Source pixels are row-major, so (spx, spy) maps to source.width*spy +
                        // spx.
                        Color srcPixel = srcPixels[(source.width * spy) + spx];
                        Color destPixel = destination.GetPixel(px, py);
                        // Adds half the source colour to the destination (additive, not alpha
                        // blending).
                        Color r = srcPixel * 0.5f + destPixel;

                        destination.SetPixel(px, py, r);
                    }
                }
            }
        }

        destination.Apply();
    }
    #endregion
    #region Color Manipulators

    /// <summary>
    /// HSL in 0–1 ranges to RGB. Example: h 0, s 1, l 0.5 gives v = 1 and m = 0; sextant 0 then
    /// yields r 1, g 0, b 0. A v of 0 leaves r = g = b = l.
    /// </summary>
    public static Color HSL2RGB(float h, float sl, float l)
    {
        float v;
        float r, g, b;

        r = l;
        g = l;
        b = l;
        v = (l <= 0.5f) ? (l * (1.0f + sl)) : (l + sl - l * sl);

        if (v > 0)
        {
            float m;
            float sv;
            int sextant;
            float fract;
            float vsf;
            float mid1, mid2;

            m = l + l - v;
            // h*6 splits the hue circle into six sextants; fract is the position inside the
            // current one and moves the middle component between m and v.
            sv = (v - m) / v;
            h *= 6.0f;
            sextant = (int)h;
            fract = h - sextant;
            vsf = v * sv * fract;
            mid1 = m + vsf;
            mid2 = v - vsf;

            switch (sextant)
            {
                case 0:
                    r = v;
                    g = mid1;
                    b = m;
                    break;
                case 1:
                    r = mid2;
                    g = v;
                    b = m;
                    break;
                case 2:
                    r = m;
                    g = v;
                    b = mid1;
                    break;
                case 3:
                    r = m;
                    g = mid2;
                    b = v;
                    break;
                case 4:
                    r = mid1;
                    g = m;
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = m;
                    b = mid2;
                    break;
            }
        }

        return new Color(r, g, b);
    }

    /// <summary>
    /// RGB to HSL in 0–1 ranges. Example: green (0,1,0) gives v 1, m 0, l 0.5, s 1, and h (1+1)/6 ≈
    /// 0.333.
    /// </summary>
    public static void RGB2HSL(Color rgb, out float h, out float s, out float l)
    {
        float r = rgb.r;
        float g = rgb.g;
        float b = rgb.b;

        float v;
        float m;
        float vm;
        float r2, g2, b2;

        h = 0;
        s = 0;
        l = 0;
        v = Mathf.Max(r, g);
        v = Mathf.Max(v, b);
        m = Mathf.Min(r, g);
        m = Mathf.Min(m, b);
        l = (m + v) / 2.0f;
        // Black returns with all zeros; a grey returns below with s 0 and h 0.
        if (l <= 0.0)
        {
            return;
        }

        vm = v - m;
        s = vm;
        if (s > 0.0f)
        {
            s /= (l <= 0.5f) ? (v + m) : (2.0f - v - m);
        }
        else
        {
            return;
        }

        r2 = (v - r) / vm;
        g2 = (v - g) / vm;
        b2 = (v - b) / vm;
        // The hue offset comes from the component that holds the maximum, adjusted by how far the
        // others sit below it.
        if (r == v)
        {
            h = (g == m ? 5.0f + b2 : 1.0f - g2);
        }

        else if (g == v)
        {
            h = (b == m ? 1.0f + r2 : 3.0f - b2);
        }

        else
        {

            h = (r == m ? 3.0f + g2 : 5.0f - r2);
        }

        h /= 6.0f;
    }
    #endregion
}
