/*
 * Shows local and remote GameProgress side by side as coins, unlocked/total items and
 * unlocked/total pieces, then reports the player's pick. Show fills the texts, registers the
 * response callback and opens the dialog; OnTapSaveSelection closes it and calls the callback with
 * true for local, false for remote.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class ConflictDialog : DialogBehaviour {
    [SerializeField] private Text localCoin;
    [SerializeField] private Text localItems;
    [SerializeField] private Text localPieces;
    [SerializeField] private Text remoteCoin;
    [SerializeField] private Text remoteItems;
    [SerializeField] private Text remotePieces;

    private Action<bool> onResponseCallback = null;

    public void Show(GameProgress local, GameProgress remote, Action<bool> onResponseCallback, Action onDismissCallback) {
        PopulateData(local, remote);

        // Removing before adding keeps the same delegate from being registered twice when Show is
        // called again with it.
        this.onResponseCallback -= onResponseCallback;
        this.onResponseCallback += onResponseCallback;

        Show(onDismissCallback);
    }

    public void OnTapSaveSelection(bool isLocal) {
        Close();

        if (onResponseCallback != null) {
            onResponseCallback(isLocal);
            // Clearing makes one response fire per Show.
            onResponseCallback = null;
        }
    }

    private void PopulateData(GameProgress local, GameProgress remote) {
        var progress = local;
        var coin = localCoin;
        var item = localItems;
        var piece = localPieces;

        const int maxUi = 2;

        // Pass 0 fills the local texts; pass 1 swaps all four references to the remote side.
        for (var i = 0; i < maxUi; i++) {
            if (i == 1) {
                progress = remote;
                coin = remoteCoin;
                item = remoteItems;
                piece = remotePieces;
            }

            coin.text = progress.Coins.ToString();
            item.text = string.Format("{0}/{1}", progress.TotalUnlockItems, progress.TotalItems);
            piece.text = string.Format("{0}/{1}", progress.TotalUnlockPieces, progress.TotalPieces);
        }
    }
}
