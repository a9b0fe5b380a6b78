/*
 * Runs queued coroutines one after another behind a single loading dialog. Process enqueues a
 * command and starts the pipeline only if none is running. The pipeline turns off back navigation,
 * shows the dialog, runs the commands in order, then closes the dialog and turns back navigation
 * on again.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Galretix.Framework.Util;


public class ConnectingDialog : DialogBehaviour
{
}


public class ConnectingDialogManager : MonoBehaviour
{
    [SerializeField]
    private ConnectingDialog loadingDialog;

    private bool isProcessing;
    private Queue<IEnumerator> queue = new Queue<IEnumerator>();



    private void Awake()
    {
        loadingDialog.Init();
    }

    public void Process(IEnumerator command)
    {
        
        queue.Enqueue(command);
        if (!isProcessing)
        {
            StartCoroutine(ExecutePipeline());
        }
    }

    private IEnumerator ExecutePipeline()
    {
        isProcessing = true;
        Singleton<BackNavigation>.Instance.IsOn = false;
        loadingDialog.Show();
        // Commands enqueued while this loop runs are picked up here rather than starting a second
        // pipeline.
        while (queue.Count > 0)
        {
            yield return StartCoroutine(queue.Dequeue());
        }
        loadingDialog.Close();
        Singleton<BackNavigation>.Instance.IsOn = true;
        isProcessing = false;
    }
}
