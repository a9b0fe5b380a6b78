using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class XMLController
{
	// Reads Resources/<resourcesPath>.xml (a TextAsset) into T.
	public static T LoadByResources<T>(string resourcesPath)
	{
		TextAsset textAsset = Resources.Load<TextAsset>(resourcesPath);
		if (textAsset == null)
		{
			Debug.LogError("[XMLController] Failed to load XML: " + resourcesPath);
			return default(T);
		}

		using (StringReader reader = new StringReader(textAsset.text))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}

	// Writes obj as XML to a file path (the editor tools pass Application.dataPath + "/Resources/...xml").
	public static void SaveXML<T>(string filePath, T obj)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		using (StreamWriter writer = new StreamWriter(filePath))
		{
			new XmlSerializer(typeof(T)).Serialize(writer, obj);
		}
		Debug.Log("[XMLController] Saved: " + filePath);
	}
}
