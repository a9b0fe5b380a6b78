using System.Collections;
using UnityEngine;

// A coroutine step that waits until its WWW has its answer or its error.
public class WWWRequest : IEnumerator
{
	private readonly WWW www;

	public WWWRequest(WWW www)
	{
		this.www = www;
	}

	public object Current
	{
		get { return null; }
	}

	public bool MoveNext()
	{
		return !www.isDone;
	}

	public void Reset()
	{
	}
}
