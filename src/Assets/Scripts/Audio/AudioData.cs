using UnityEngine;
using System;
using System.Collections.Generic;

//class to describe scene-specific data on how the audio sounds
[System.Serializable]
public class SceneData
{
    public bool isActive = false;
    public bool isPersistent = false;
    /// <summary>
    /// Holds a key in the GenerateKey form, not a path. GetResourcesToLoad looks it up in assetData
    /// to find the path.
    /// </summary>
    public string clip = string.Empty;
    public float volume = 1.0f;

    public SceneData()
    {
    }

    //we are creating a copy constructor since serializing a class using
    //'Dictionary<string, SceneData>' as the type does not work with Unity
    //and turns our data into a bunch of nulls
    public SceneData(SceneData data)
    {
        clip = data.clip;
        isActive = data.isActive;
        isPersistent = data.isPersistent;
        volume = data.volume;
    }
}

[System.Serializable]
public class SceneDataListWrapper
{
    //we are creating a separate wrapper class since serializing
    //'List<List<SceneData>>' seems to have an issue with
    //how SceneData list is actually serialized
    //(it seems to think that we need a new SceneData even if it exists already)
    public List<SceneData> list = null;
}

/// <summary>
/// The lookups below read only the dictionaries, which OnEnable rebuilds from the serialized
/// parallel lists.
/// </summary>
public class AudioData : ScriptableObject
{
    [SerializeField]
    bool isActive = false;
    [SerializeField]
    List<string> registered_enums = null;
    [SerializeField]
    List<string> asset_keys = null;
    [SerializeField]
    List<string> asset_values = null;
    [SerializeField]
    List<string> scene_keys = null;
    [SerializeField]
    List<SceneDataListWrapper> scene_values = null;

    Dictionary<string, string> assetData = null;    //[enum, path_to_clip_in_resources]
    Dictionary<string, Dictionary<string, SceneData>> sceneData = null;

    private void OnEnable()
    {
        //initialize dictionaries
        assetData = new Dictionary<string, string>();
        sceneData = new Dictionary<string, Dictionary<string, SceneData>>();

        //associate anim type with path of clip
        if (asset_keys != null)
        {
            for (int i = 0; i < asset_keys.Count; ++i)
            {
                // asset_keys and asset_values are parallel lists. asset_values must be at least as
                // long as asset_keys, and a repeated key keeps the later path.
                assetData[asset_keys[i]] = asset_values[i];
            }
        }

        //associate scene with audios to pre-load and its corresponding properties
        if(scene_keys != null)
        {
            for(int i = 0; i < scene_keys.Count; ++i)
            {
                Dictionary<string, SceneData> map = new Dictionary<string, SceneData>();
                for(int j = 0; j < scene_values[i].list.Count; ++j)
                {
                    // The copy gives the dictionary separate objects, so changes made through
                    // sceneData leave the serialized list untouched. scene_values must be as long
                    // as scene_keys, and each list in it must be non-null.
                    SceneData entry = new SceneData(scene_values[i].list[j]);
                    // Entries are keyed by their clip string, so if two entries in one scene share
                    // a clip, only the later one is kept.
                    map[entry.clip] = entry;
                }
                sceneData[scene_keys[i]] = map;
            }
        }
    }

    //returns Resources path of a specific AudioClip
    public string GetAudioPath(Enum e)
    {
        // Returns an empty string, not null, when no path is registered.
        string value = string.Empty;
        string key = GenerateKey(e);
        if (assetData.ContainsKey(key))
        {
            value = assetData[key];
        }
        else
        {
            Debug.Log("[AudioData] Given key <" + e.ToString() + "> has no clip asset assigned!");
        }
        return value;
    }

    //determines whether a specific SceneData entry is to be treated as persistent
    public bool IsAudioPersistent(string scene, Enum e)
    {
        // An unregistered scene or clip counts as not persistent.
        bool persistent = false;
        string key = GenerateKey(e);
        if(sceneData.ContainsKey(scene) && sceneData[scene].ContainsKey(key))
        {
            persistent = sceneData[scene][key].isPersistent;
        }
        return persistent;
    }

    //returns the volume of a specific AudioClip
    public float GetAudioVolume(string scene, Enum e)
    {
        // Falls back to full volume 1.0 when the scene or clip is not registered.
        float value = 1.0f;
        string key = GenerateKey(e);
        if (sceneData.ContainsKey(scene) && sceneData[scene].ContainsKey(key))
        {
            value = sceneData[scene][key].volume;
        }
        return value;
    }
    
    //returns list of AudioClip volumes we are supposed to pre-load
    public void GetResourcesToLoad(string scene, out List<float> volumes)
    {
        volumes = new List<float>();
        // An unregistered scene gives an empty list, never null.
        if (!sceneData.ContainsKey(scene))
        {
            Debug.Log("[AudioData] Given scene <" + scene + "> is not registered for audio pre-load! Please register scene first via AudioData. Returning empty list...");
        }
        else
        {
            // Uses the same filter as the other overloads. Use the three-list overload when values
            // must be matched to their paths.
            foreach (SceneData sd in sceneData[scene].Values)
            {
                string key = sd.clip;
                if (sd.isActive)
                {
                    //let's hope it's already in the data bank
                    if (assetData.ContainsKey(key))
                    {
                        volumes.Add(sd.volume);
                    }
                    else
                    {
                        Debug.Log("[AudioData] There is no AudioClip associated with " + key + "! Please assign it first via AudioData. Omitting entry...");
                    }
                }
            }
        }
    }
    //returns list of AudioClip persistence values we are supposed to pre-load
    public void GetResourcesToLoad(string scene, out List<bool> persistence)
    {
        persistence = new List<bool>();
        if (!sceneData.ContainsKey(scene))
        {
            Debug.Log("[AudioData] Given scene <" + scene + "> is not registered for audio pre-load! Please register scene first via AudioData. Returning empty list...");
        }
        else
        {
            foreach (SceneData sd in sceneData[scene].Values)
            {
                string key = sd.clip;
                if (sd.isActive)
                {
                    //let's hope it's already in the data bank
                    if (assetData.ContainsKey(key))
                    {
                        persistence.Add(sd.isPersistent);
                    }
                    else
                    {
                        Debug.Log("[AudioData] There is no AudioClip associated with " + key + "! Please assign it first via AudioData. Omitting entry...");
                    }
                }
            }
        }
    }

    //returns list of AudioClip Resources paths we are supposed to pre-load
    public void GetResourcesToLoad(string scene, out List<string> paths)
    {
        paths = new List<string>();
        if (!sceneData.ContainsKey(scene))
        {
            Debug.Log("[AudioData] Given scene <" + scene + "> is not registered for audio pre-load! Please register scene first via AudioData. Returning empty list...");
        }
        else
        {
            foreach (SceneData sd in sceneData[scene].Values)
            {
                string key = sd.clip;
                if (sd.isActive)
                {
                    //let's hope it's already in the data bank
                    if (assetData.ContainsKey(key))
                    {
                        paths.Add(assetData[key]);
                    }
                    else
                    {
                        Debug.Log("[AudioData] There is no AudioClip associated with " + key + "! Please assign it first via AudioData. Omitting entry...");
                    }
                }
            }
        }
    }

    //returns enum types, paths and persistence for a specific scene
    public void GetResourcesToLoad(string scene, out List<string> keys, out List<string> paths, out List<bool> persistence)
    {
        //initialize return values
        keys = new List<string>();
        paths = new List<string>();
        persistence = new List<bool>();
        if (!sceneData.ContainsKey(scene))
        {
            Debug.Log("[AudioData] Given scene <" + scene + "> is not registered for audio pre-load! Please register scene first via AudioData. Returning empty list...");
        }
        else
        {
            // All three lists are filled in one pass, so index i refers to the same entry in each.
            // Inactive entries and clips with no path are left out of all three, so the counts can
            // be lower than the scene's entry count.
            foreach(SceneData sd in sceneData[scene].Values)
            {
                string key = sd.clip;
                if (sd.isActive)
                { 
                    //let's hope it's already in the data bank
                    if (assetData.ContainsKey(key))
                    {
                        keys.Add(key);
                        paths.Add(assetData[key]);
                        persistence.Add(sd.isPersistent);
                    }
                    else
                    {
                        Debug.Log("[AudioData] There is no AudioClip associated with " + key + "! Please assign it first via AudioData. Omitting entry...");
                    }
                }
            }
        }
    }

    /// <summary>
    /// The key is the enum's full type name, a dot and the value name, e.g. "SoundType.Hit" for an
    /// enum outside any namespace, or "Outer+Inner.Hit" for a nested one. Entries in asset_keys and
    /// every SceneData.clip must use this exact form, or lookups miss.
    /// </summary>
    private string GenerateKey(Enum e)
    {
        return string.Format("{0}.{1}", e.GetType(), e);
    }
}
