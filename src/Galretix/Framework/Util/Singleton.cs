using UnityEngine;

namespace Galretix.Framework.Util
{
	// One live instance of T for the whole run: found in the scene or made on demand, kept across scene loads.
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}

		// Subclasses override or hide this and call base.Awake() first.
		protected virtual void Awake()
		{
			if (instance == null || instance == this)
			{
				instance = this as T;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				Debug.Log("[Singleton] Duplicate " + typeof(T).Name + " destroyed");
				Destroy(gameObject);
			}
		}
	}
}
