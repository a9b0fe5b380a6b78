/*
 * Wraps Application.OpenURL in a component method, so a scene object can open a given address.
 */
using UnityEngine;

public class URL : MonoBehaviour {
		public void OpenURL(string url)
		{
			Application.OpenURL(url);
		}
}
