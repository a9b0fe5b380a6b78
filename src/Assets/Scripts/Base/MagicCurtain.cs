/*
 * Covers the screen with a full-screen texture whose opacity is animated over one second of real
 * time, to fade between scenes. A lazily created singleton survives scene loads. FadeOut and
 * FadeIn set the direction and restart the clock, Update advances it, and OnGUI draws the texture
 * with the alpha derived from it.
 */
using System.Collections;
using UnityEngine;

public class MagicCurtain : MonoBehaviour {
	
	private static MagicCurtain instance = null;
	public static MagicCurtain Instance {
		get {
			// Adding the component runs Awake, which counts it and stores it as the instance.
			if(instance == null) {
				container = new GameObject("_MagicCurtain");
                instance = container.AddComponent<MagicCurtain>();	
                DontDestroyOnLoad(container);
			}
			return instance;
		}
	}
	
	private const float fadeDuration = 1f;
	
	private Texture2D tex;
	private bool isDraw;
	private float t;
	private bool isForward = true;
	
	private static GameObject container;
	private static int instances;
	
	private float oldTime;
	
	void Awake ()
	{
		oldTime = Time.realtimeSinceStartup;
		instances++;
		
		// Any further component destroys itself, so only the first one counted remains as the
		// instance.
		if (instances > 1)
		{
			Destroy(this);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void OnDestroy ()
	{
		instances--;
		if (instances <= 0)
			instance = null;
	}
	
	void Start ()
	{
		tex = new Texture2D(1, 1);
		tex.SetPixel(1, 1, Color.black);
		tex.Apply();
	}
	
	void Update ()
	{
		// The clock advances even while idle, so the first step after a fade starts is one frame
		// long rather than the time since the last fade.
		float now = Time.realtimeSinceStartup;
		float dt = now - oldTime;
		oldTime = now;
		
		if (!isDraw)
		{
			return;
		}
		
		t = Mathf.Min(fadeDuration, t + dt);

		// Only a finished fade in stops drawing; a finished fade out keeps the screen covered at
		// full alpha until FadeIn is called.
		if (t >= fadeDuration && isForward)
		{
			isDraw = false;
		}
	}
	
	void OnGUI ()
	{
		if (!isDraw)
		{
			return;
		}
		
		// Example: t = 0.25 gives alpha 0.75 while fading in and 0.25 while fading out.
		float progress = t / fadeDuration;
		Color c = GUI.color;
		
		if (isForward)
		{
			c.a = 1f - progress;
		}
		else
		{
			c.a = progress;
		}
		
		GUI.color = c;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), tex);
	}
	
	/// <summary>
	/// Returns the duration so a caller can wait exactly as long as the fade runs.
	/// </summary>
	public float FadeIn ()
	{
		t = 0f;
		isForward = true;
		isDraw = true;
		
		return fadeDuration;
	}
	
	public float FadeOut ()
	{
		t = 0f;
		isForward = false;
		isDraw = true;
		
		return fadeDuration;
	}
	
	public void TransitionToScene (string scene, float delay = 0f)
	{
		StartCoroutine(DoTransitionToScene(scene, delay));
	}
	
	/// <summary>
	/// The fade out finishes before the load begins and the fade in starts only after the load
	/// completes, so the scene switch happens while the screen is fully covered.
	/// </summary>
	private IEnumerator DoTransitionToScene (string scene, float delay)
	{
		yield return StartCoroutine(WaitForRealTime(delay));
		
		yield return StartCoroutine(WaitForRealTime(FadeOut()));

		yield return Application.LoadLevelAsync(scene);
		
		yield return StartCoroutine(WaitForRealTime(FadeIn()));
	}
	
	private IEnumerator WaitForRealTime (float delay)
	{
		// Real time is used so that waits and fades keep running when the game time scale is zero.
		float pauseTime = Time.realtimeSinceStartup + delay;
		
		while (Time.realtimeSinceStartup < pauseTime)
			yield return null;
	}
}
