using UnityEngine;

// attach this script in the scene you like to load the stadium
// and add the stadium script that you like to have in here

public class StadiumSwitcher : MonoBehaviour {

	private static StadiumSwitcher instance = null;
	public static StadiumSwitcher Instance
	{	get{
            // Created on first access and kept across scene loads.
            if (instance == null)
			{
				container = new GameObject("_StadiumSwitcher");
				instance = container.AddComponent<StadiumSwitcher>();	
				DontDestroyOnLoad(container);
			}

			return instance;
		}
	}
	protected void Awake()
	{
		// Counts live copies. Any copy after the first destroys itself, so the first stays the
		// instance.
		instances++;
		if(instances > 1)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	protected void OnDestroy()
	{
		instances--;
		if(instances <= 0)
			instance = null;
	}

    private static GameObject container;
    private static int instances;
    public Stadium StadiumToLoad;
    public uint StadiumVariation = 1;
    
    private string GetPrefabPath()
    {
        string path = "Prefabs/Stadiums/env_stadium_{0}";
        return string.Format(path, StadiumToLoad);
    }
    
    public void LoadStadium()
    {
        // Resources.Load gives null if no prefab exists at this path, and Instantiate then throws.
        GameObject.Instantiate(Resources.Load<GameObject>(GetPrefabPath()));
    }
}
