/*
 * Runs a purchase screen that unlocks the pieces of one gallery item with coins: one chosen locked
 * piece, all remaining locked pieces, or the whole item. Initialization binds the item's
 * piece-progress bits, draws each piece as locked (black overlay) or unlocked (mask), and sets the
 * offer prices through CheckPrice. SinglePieces, PiecesPressed, UnlockRemaining and HighlightAll
 * switch between selection modes using the isUnlockAll and isUnlockRemaining flags, SelectedIndex
 * and SelectedList. OnNext reads that state to choose the price to deduct. A successful payment
 * starts ShowPieaces, which animates each bought piece, writes its bit, reloads the item data, and
 * then either shows the finished image or reprices.
 */
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GallerySelection : MonoBehaviour
{
    /// <summary>
    /// -1 means no single piece is chosen; otherwise it is the index of the highlighted locked
    /// piece, which ShowPieaces later passes to UnlockItem.
    /// </summary>
    private int SelectedIndex = -1;
    public List<Image> OutlineList;
    public List<Image> BlackList;
    public List<Sprite> BlackSpriteList;
    public List<Sprite> HighlightSpriteList;
    public List<Image> PreviewList;
    public List<Image> BackgroundList;
    public List<Image> MaskingList;
    /// <summary>
    /// Indices that ShowPieaces reveals; OnNext clears it and refills it only after a successful
    /// deduction.
    /// </summary>
    List<int> SelectedList;
    public InvAndSlotMenu invAndSlotMenu;

    public GameObject NextButton;
    public Sprite DemoSprite;

    public GameObject Heighlight1;
    public GameObject Heighlight2;
    public GameObject Heighlight3;

    public Text ItemTextBoxName;

    /// <summary>
    /// A true bit means the piece is unlocked; its indexes line up with the Outline, Black, Masking
    /// and Preview lists and both sprite lists.
    /// </summary>
    BitArray bitArray;
    ItemData itemGalleryData;

    public Image FullUnlockImage;

    public Canvas canvas;
    public Button onBackButton;

    public GameObject PurchaseButton2;
    public GameObject PurchaseButton3;

    public List<Text> PriceTag;

    /// <summary>
    /// Count of false bits from the last CheckPrice; OnNext prices the remaining-pieces offer from
    /// it.
    /// </summary>
    private int Pieceslocked;
    public UnlockSystem unlockSystem;
    ItemType itemType;
    int ItemIndex;

    float AntiSpamTimer;

    public List<Button> ButtonList;

    public GameObject GrayScreen;

    ItemDatabase itemDataBase;

    bool isUnlockAll = false;
    bool isUnlockRemaining = false;

    bool isPay = false;

    /// <summary>
    /// True while ShowPieaces runs; the mode handlers return early while it is set.
    /// </summary>
    bool isTransiting = false;

    [SerializeField]
    UISoundEffect unlockSoundEffect;

    public ItemDatabase SetIteamDataBase
    {
        set { itemDataBase = value; }
    }

    /// <summary>
    /// Set once the whole item is bought or the last piece is revealed; it stops CheckPrice and the
    /// mode handlers.
    /// </summary>
    bool Completed = false;

    /// <summary>
    /// Must run before any button handler, because it creates SelectedList and binds bitArray; it
    /// also clears every mode flag so that no selection carries over from a previously shown item.
    /// </summary>
    public void Initialization(ItemData itemData, PuzzleType puzzleType)
    {
        for (int i = 0; i < ButtonList.Count; i++)
        {
            ButtonList[i].interactable = true;
        }

        List<bool> bList = new List<bool>();
        SelectedList = new List<int>();
        bitArray = itemData.PiecesProgress;
        itemGalleryData = itemData;
        Completed = false;
        onBackButton.interactable = true;

        isTransiting = false; 
        SelectedIndex = -1;
        isUnlockRemaining = false;
        isUnlockAll = false;

        SetUnlockPuzzle(bitArray, itemData, puzzleType);
        CheckPrice();

        NextButton.SetActive(false);

        Heighlight1.SetActive(true);
        Heighlight2.SetActive(false);
        Heighlight3.SetActive(false);

        GrayScreen.SetActive(false);
    }

    public void CheckPrice()
    {
        if (!Completed)
        {
            PriceTag[0].text = 10000.ToString();
            Pieceslocked = 0;
            for (int i = 0; i < itemGalleryData.PiecesProgress.Count; i++)
            {
                if (itemGalleryData.PiecesProgress[i] == false)
                    Pieceslocked++;
            }


            // With fewer than 9 locked pieces the remaining offer replaces the full offer: with 4
            // locked it costs 8000 × 4 = 32000. With exactly 1 locked, ButtonList[1] is made
            // non-interactable, and only Initialization turns it back on.
            if (Pieceslocked < 9)
            {
                PurchaseButton2.SetActive(true);
                PurchaseButton3.SetActive(false);

                if (Pieceslocked > 1)
                {
                    PriceTag[1].text = (8000 * Pieceslocked).ToString();
                }
                else
                {
                    ButtonList[1].interactable = false;
                }
            }
            else
            {
                // With 9 or more locked pieces the full-item offer is shown at a fixed 36000.
                PriceTag[2].text = 36000.ToString();
                PurchaseButton2.SetActive(false);
                PurchaseButton3.SetActive(true);
            }
        }
    }

    void SetUnlockPuzzle(BitArray bitArray, ItemData itemData, PuzzleType puzzleType)
    {
        ItemTextBoxName.text = itemData.ItemName;

        float modifier = 0;
        Vector3 pos = new Vector3();

        // TEAM previews are drawn at 0.625 of their native sprite size; STADIUM and EFFECT are
        // drawn at native size.
        if (puzzleType == PuzzleType.TEAM)
        {
            modifier =0.625f;
            pos = Vector3.zero;

        }
        else if (puzzleType == PuzzleType.STADIUM)
        {
            modifier = 1;
            pos = new Vector3(0, 10, 0);
        }
        else if (puzzleType == PuzzleType.EFFECT)
        {
            modifier = 1;
            pos = Vector3.zero;
        }

        FullUnlockImage.sprite = itemGalleryData.ItemPreview;
        FullUnlockImage.SetNativeSize();
        FullUnlockImage.transform.localScale = new Vector3(modifier, modifier, modifier);

        // The complete image stays hidden until ShowPieaces finishes the item.
        FullUnlockImage.transform.parent.gameObject.SetActive(false);

        for (int i = 0; i < bitArray.Count; i++)
        {
            PreviewList[i].sprite = itemData.ItemPreview;
            PreviewList[i].SetNativeSize();
            PreviewList[i].transform.localScale = new Vector3(modifier, modifier, modifier);

            // Puts outline alpha back to 1, because completing an item fades the outlines to 0.
            OutlineList[i].color = new Color(OutlineList[i].color.r, OutlineList[i].color.g, OutlineList[i].color.b, 1);
            BlackList[i].sprite = BlackSpriteList[i];
            if (bitArray[i] == false)
            {
                BlackList[i].gameObject.SetActive(true);
                MaskingList[i].gameObject.SetActive(false);
                BlackList[i].sprite = BlackSpriteList[i];
            }
            else
            {
                BlackList[i].gameObject.SetActive(false);
                MaskingList[i].gameObject.SetActive(true);
            }
        }
    }

    public void OnBack()
    {
        if (Time.time > AntiSpamTimer)
        {
            AntiSpamTimer = Time.time + 1;
            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            invAndSlotMenu.isBackButton = true;
            invAndSlotMenu.Load(MenuPage.INVENTORY_MENU);
        }
    }

    public void SinglePieces()
    {
        if (isTransiting == true)
            return;
        
        if (Completed == true)
            return;
        
        // Calling a bulk handler again while its own flag is set adds nothing to SelectedList and
        // only replays the sound; the loop below then puts back the black sprites and clears both
        // flags.
        if (isUnlockAll)
            HighlightAll();
        else if (isUnlockRemaining)
            UnlockRemaining();
        else
            GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

        if (isUnlockRemaining == true || isUnlockAll == true)
        {
            for (int i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i] == false)
                    BlackList[i].sprite = BlackSpriteList[i];
            }
            isUnlockRemaining = false;
            isUnlockAll = false;
        }

        // Both bulk modes leave SelectedIndex at -1, which hides Next; a single piece chosen
        // before entering a bulk mode keeps Next visible.
        if (SelectedIndex == -1)
            NextButton.SetActive(false);

        Heighlight1.SetActive(true);
        Heighlight2.SetActive(false);
        Heighlight3.SetActive(false);
    }

    public void PiecesPressed(int index)
    {
        // the remaining or all pieces are already chosen
        if (bitArray[index] == false && !isUnlockRemaining && !isUnlockAll)
        {
            GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

            // Pressing the chosen piece again deselects it; pressing another piece moves the
            // single highlight to it.
            if (SelectedIndex != index)
            {
                if (SelectedIndex != -1)
                    BlackList[SelectedIndex].sprite = BlackSpriteList[SelectedIndex];

                BlackList[index].sprite = HighlightSpriteList[index];
                SelectedIndex = index;

                NextButton.SetActive(true);
            }
            else
            {
                BlackList[index].sprite = BlackSpriteList[index];
                NextButton.SetActive(false);
                SelectedIndex = -1;
            }
        }
    }
    public void UnlockRemaining()
    {
        if (isTransiting == true)
            return;

        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

        if (Completed == false)
        {
            for (int i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i] == false)
                {
                    // The flag check keeps a repeated press from adding the same indices to
                    // SelectedList twice.
                    if (isUnlockRemaining == false)
                    {
                        BlackList[i].sprite = HighlightSpriteList[i];
                        SelectedList.Add(i);
                    }
                }
            }

            if (isUnlockRemaining == false || !Heighlight2.activeSelf)
            {
                NextButton.SetActive(true);
                Heighlight1.SetActive(false);
                Heighlight2.SetActive(true);
                Heighlight3.SetActive(false);
            }

            // Clearing SelectedIndex stops ShowPieaces from also running the per-piece unlock
            // after a bulk purchase.
            SelectedIndex = -1;
            isUnlockRemaining = true;
        }
    }

    public void HighlightAll()
    {
        if (isTransiting == true)
            return;

        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

        if (Completed == false)
        {
            for (int i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i] == false)
                {
                    if (isUnlockAll == false)
                    {
                        BlackList[i].sprite = HighlightSpriteList[i];
                        SelectedList.Add(i);
                    }
                }
            }

            if (isUnlockAll == false || !Heighlight3.activeSelf)
            {
                Heighlight1.SetActive(false);
                NextButton.SetActive(true);
                Heighlight2.SetActive(false);
                Heighlight3.SetActive(true);
            }

            SelectedIndex = -1;
            isUnlockAll = true;
        }
    }
    public void OnNext()
    {
        SelectedList = new List<int>();
        isPay = false;

        // isUnlockAll is checked first, so if both flags are set the 36000 price is charged.
        if (isUnlockAll)
        {
            if (Singleton<RewardSystem>.Instance.DeductCoins(36000))
            {
                unlockSoundEffect = UISoundEffect.UNLOCK_FULLPIECES;
                StatisticsManager.Instance.LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent.All);
                isPay = true;
                Heighlight3.SetActive(false);
                Completed = isUnlockAll;
                isUnlockAll = false;

                // The whole item is unlocked here in one call; the loop only collects the
                // still-locked indices so that they can be animated.
                unlockSystem.UnlockItem(itemGalleryData.Type, itemGalleryData.ItemID);
                for (int i = 0; i < bitArray.Count; i++)
                {
                    if (bitArray[i] == false)
                        SelectedList.Add(i);
                }
            }
        }
        else if (isUnlockRemaining)
        {
            // Uses Pieceslocked from the last CheckPrice; for example, 3 locked pieces deducts
            // 24000.
            if (Singleton<RewardSystem>.Instance.DeductCoins(8000 * Pieceslocked))
            {
                unlockSoundEffect = UISoundEffect.UNLOCK_FULLPIECES;
                StatisticsManager.Instance.LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent.Remaining);
                isPay = true;
                Heighlight2.SetActive(false);
                Completed = isUnlockRemaining;
                isUnlockRemaining = false;

                unlockSystem.UnlockItem(itemGalleryData.Type, itemGalleryData.ItemID);
                for (int i = 0; i < bitArray.Count; i++)
                {
                    if (bitArray[i] == false)
                        SelectedList.Add(i);
                }
            }
        }
        else
        {
            if (Singleton<RewardSystem>.Instance.DeductCoins(10000))
            {
                unlockSoundEffect = UISoundEffect.UNLOCK_ONEPIECE;
                StatisticsManager.Instance.LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent.Piece);
                // SelectedIndex is kept until ShowPieaces ends, which unlocks that single piece by
                // index.
                SelectedList.Add(SelectedIndex);
                isPay = true;
            }
        }

        if (isPay)
        {
            GrayScreen.SetActive(true);
            NextButton.SetActive(false);
            StartCoroutine(ShowPieaces(0.15f));
        }
        else
        {
            // On a failed deduction the flags and highlights stay as they were, so the player can
            // retry after getting coins.
            MessageEvent message = MessageBox.ShowMessageYesNo(canvas, "Insufficient Coins", "Not enough coins. Get more coins?", (e) =>
            {
                OpenShop(e);
            },
            (e) =>
            {
                CloseMessageBox(e);
            }
            );

            // The back key closes this box; OpenShop and CloseMessageBox remove the same event
            // when a button closes it.
            Singleton<BackNavigation>.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(message);
                Singleton<BackNavigation>.Instance.RemoveEvent();
            });
        }
        // Refreshes the coin display whether or not the payment went through.
        CoinUISystem.Instance.SetCoinValue(Singleton<RewardSystem>.Instance.RealCoinsCount);
    }

    public void OpenShop(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, "UISFX");
        CoinUISystem.Instance.ShowShop();
        MessageBox.Close(e);
    }

    public void CloseMessageBox(MessageEvent e)
    {
        Singleton<BackNavigation>.Instance.RemoveEvent();
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, "UISFX");
        MessageBox.Close(e);
    }

    IEnumerator ShowPieaces(float waitingTime)
    {
        // Read before any bit changes and before itemGalleryData is reloaded below.
        bool LastPieceLeft = itemGalleryData.LastPieceLeft;


        isTransiting = true;
        onBackButton.interactable = false;

        // Each piece scales from zero to full over waitingTime and then waits that long; with 0.15
        // s, three pieces take about 0.45 s plus the final wait.
        for (int i = 0; i < SelectedList.Count; i++)
        {
            MaskingList[SelectedList[i]].gameObject.SetActive(true);
            MaskingList[SelectedList[i]].gameObject.transform.localScale = Vector3.zero;
            OutlineList[SelectedList[i]].gameObject.transform.localScale = Vector3.zero;

            LeanTween.scale(MaskingList[SelectedList[i]].gameObject, Vector3.one, waitingTime).setEase(LeanTweenType.easeInOutCubic);
            LeanTween.scale(OutlineList[SelectedList[i]].gameObject, Vector3.one, waitingTime).setEase(LeanTweenType.easeInOutCubic);

            if (unlockSoundEffect == UISoundEffect.UNLOCK_ONEPIECE)
                GameAudio.Instance.Play(UISoundEffect.UNLOCK_ONEPIECE, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            else
            {
                GameAudio.Instance.Play(UISoundEffect.UNLOCK_FULLPIECES, .1f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            }

            yield return new WaitForSeconds(waitingTime);

            BlackList[SelectedList[i]].sprite = BlackSpriteList[SelectedList[i]];
            // The bit is written only after the piece's wait, one piece at a time.
            bitArray[SelectedList[i]] = true;
        }

        // Only a single-piece purchase reaches this, because both bulk paths leave SelectedIndex
        // at -1 and have already unlocked the item.
        if (SelectedIndex != -1)
            unlockSystem.UnlockItem(itemGalleryData.Type, itemGalleryData.ItemID, SelectedIndex);

        // Reloaded so that LastPieceLeft and the progress read by CheckPrice come from the
        // database after the unlock.
        itemGalleryData = itemDataBase.GetItem(itemGalleryData.Type, itemGalleryData.ItemID);

        if (LastPieceLeft || Completed)
        {
            // The finished branch always walks 9 entries, so the Masking, Black and Outline lists
            // need at least 9 entries.
            for (int i = 0; i < 9; i++)
            {
                MaskingList[i].gameObject.SetActive(false);
                BlackList[i].gameObject.SetActive(false);

                FullUnlockImage.transform.parent.gameObject.SetActive(true);

                LeanTween.alpha(OutlineList[i].rectTransform, 0f, 0.25f);

                Completed = true;
            }
        
            // Every offer button is disabled once the item is complete; only Initialization turns
            // them back on.
            for (int i = 0; i < ButtonList.Count; i++)
            {
                ButtonList[i].interactable = false;
            }

            Heighlight1.SetActive(false);
        }
        else
        {
            CheckPrice();
        }

        // This last wait lets the final tween finish before the back button and the mode handlers
        // work again.
        yield return new WaitForSeconds(waitingTime);

        SelectedIndex = -1;
        onBackButton.interactable = true;
        isTransiting = false;

        GrayScreen.SetActive(false);
    }
}
