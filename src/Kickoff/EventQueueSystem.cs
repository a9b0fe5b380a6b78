/*
 * Runs queued callbacks one at a time. Enqueue starts an item straight away only when none is
 * active. An item that is not instant and has a callback stays active until End or Next is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class EventQueueSystem : Singleton<EventQueueSystem>
{

    class QueueItem
    {
        public readonly System.Action callback;
        public bool instantConsumption;

        public QueueItem(System.Action callback, bool instantConsumption)
        {
            this.callback = callback;
            this.instantConsumption = instantConsumption;
        }
    }

    private Queue<QueueItem> queue;
    private QueueItem activeQueueItem;

    protected override void Awake()
    {
        base.Awake();
        queue = new Queue<QueueItem>();
    }

    public void Enqueue(System.Action executeCallback, bool instantConsumption = false)
    {
        queue.Enqueue(new QueueItem(executeCallback, instantConsumption));

        // An item added while another is active waits until that one is ended.
        if (activeQueueItem == null)
        {
            Next();
        }
    }

    public void End()
    {
        Next();
    }

    public void Next()
    {
        if (queue.Count > 0)
        {
            activeQueueItem = queue.Dequeue();

            // Instant items run and the queue advances at once by recursion. A null callback on a
            // non-instant item is skipped the same way.
            if (activeQueueItem.instantConsumption)
            {
                if (activeQueueItem.callback != null)
                {
                    activeQueueItem.callback();
                }

                Next();
            }
            else
            {
                if (activeQueueItem.callback != null)
                {
                    activeQueueItem.callback();
                }
                else
                {
                    Next();
                }
            }
        }
        else
        {
            // Clearing the active item marks the queue idle, so the next Enqueue starts at once.
            activeQueueItem = null;
        }
    }
}
