/*
 * Keeps a stack of back actions that the Escape key fires while IsOn is true. BackEvent runs the
 * top action without popping it, so a separate RemoveEvent call is needed to pop it. After each
 * push, pop or clear, onUpdate receives the new stack size.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class BackNavigation : Galretix.Framework.Util.Singleton<BackNavigation>
{
	public Action<int> onUpdate;
	private Stack<Action> EventStacking = new Stack<Action>();
    private bool isOn = true;
    public bool IsOn
    {
        get
        {          
            return isOn;
        }
        set
        {          
            isOn = value;
        }
    }

    private void Update()
    {
        if (IsOn && Input.GetKeyUp(KeyCode.Escape))
        {
            BackEvent();
        }
    }

    public void RegisterEvent(Action _event)
    {
        EventStacking.Push(_event);
		if (onUpdate != null)
			onUpdate (EventStacking.Count);
    }

    public void BackEvent()
    {
        if (EventStacking.Count > 0)
        {
            // Peek leaves the action on the stack, so pressing Escape again reruns it until
            // RemoveEvent is called.
            Action action = EventStacking.Peek();
		    action();
        }
        else
        {
            Debug.LogError("[BackNavigation]: Attempt to remove event, but EventStacking is empty");
        }
    }

    public void RemoveEvent()
    {
        if (EventStacking.Count > 0)
        {
            EventStacking.Pop();
			if (onUpdate != null) 
				onUpdate (EventStacking.Count);
		}
        else
        {
            Debug.LogError("[BackNavigation]: Attempt to remove event, but EventStacking is empty");
        }
    }

	public void Clear()
	{
		EventStacking.Clear ();
		if (onUpdate != null)
			onUpdate (EventStacking.Count);
	}

	/// <summary>
	/// This drops every onUpdate subscriber at once.
	/// </summary>
	public void ClearDelegate() {
		onUpdate = null;
	}

	public int EventStackCount() {
		return EventStacking.Count;
	}
}
