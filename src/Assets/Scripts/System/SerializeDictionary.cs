using System;
using System.Collections.Generic;

// A dictionary that the Serializer can save as part of GameProgress (the base of ItemProgressData).
[Serializable]
public class SerializeDictionary<TKey, TValue>
{
	protected Dictionary<TKey, TValue> data = new Dictionary<TKey, TValue>();

	public int Count
	{
		get { return data.Count; }
	}

	public Dictionary<TKey, TValue>.KeyCollection Keys
	{
		get { return data.Keys; }
	}

	public bool ContainsKey(TKey key)
	{
		return data.ContainsKey(key);
	}

	public void Add(TKey key, TValue value)
	{
		data.Add(key, value);
	}
}
