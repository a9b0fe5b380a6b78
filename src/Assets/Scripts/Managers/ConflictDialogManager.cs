/*
 * Initializes the serialized ConflictDialog in Awake, then hands ShowDialog's local and remote
 * progress and callbacks straight to it.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;

public class ConflictDialogManager : MonoBehaviour {
    [SerializeField]
    private ConflictDialog conflictDialog;

    private void Awake() {
        conflictDialog.Init();
    }

    public void ShowDialog(GameProgress local, GameProgress remote, Action<bool> onResponseCallback, Action onDismissCallback) {
        conflictDialog.Show(local, remote, onResponseCallback, onDismissCallback);
    }
}
