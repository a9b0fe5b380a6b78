using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;

public class TutorialDataCollection {
	/// <summary>
	/// Image is empty or null for text-only items; the two-argument constructor leaves Title null.
	/// </summary>
	private class TutorialItemData {
		public readonly string Title;
		public readonly string Image;
		public readonly string Description;

		public TutorialItemData(string title, string image, string description) {
			this.Title = title;
			this.Image = image;
			this.Description = description;
		}

		public TutorialItemData(string image, string description) {
			this.Image = image;
			this.Description = description;
		}

		public TutorialItemData(string description) {
			this.Image = string.Empty;
			this.Description = description;
		}

		public bool IsPictorial {
			get {
				// True only when Image is non-empty.
				return (string.IsNullOrEmpty(Image)) ? false : true;
			}
		}
	}

	private class TutorialData {
		/// <Summary> Tutorial name for Unity UI Text Component </Summary>
		public readonly string Name;
		private readonly List<TutorialItemData> items;

		public TutorialData(string name, List<TutorialItemData> items) {
			this.Name = name;
			this.items = items;
		}

		/// <Summary> Retrieve the title in string format </Summary>
		public string GetTitle(int index) {
			var title = string.Empty;
			// Only the upper bound is checked, so a negative index throws.
			if (index < items.Count) {
				title = items[index].Title;
			}
			return title;
		}

		/// <Summary> Retrieve the image in string format </Summary>
		public string GetImage(int index) {
			var image = string.Empty;
			if (index < items.Count) {
				image = items[index].Image;
			}
			return image;
		}

		/// <Summary> Retrieve the description in string format </Summary>
		public string GetDescription(int index) {
			var hint = string.Empty;
			if (index < items.Count) {
				hint = items[index].Description;
			} else {
				Debug.Log("[TutorialData] Given index (" + index + ") does not exist!");
			}
			return hint;
		}

		public bool IsPictorial(int index) {
			var result = false;
			if (index < items.Count) {
				result = items[index].IsPictorial;
			}
			return result;
		}

		/// <summary>
		/// Always returns an empty string, whatever the index.
		/// </summary>
		public string GetHint(int index) {
			string hint = string.Empty;
			return hint;
		}
		
		public int Count {
			get {
				return items.Count;
			}
		}
	}

	private Dictionary<string, TutorialData> dataLookup;

	#region Query Data Shortcut
	private string dataFilename = "Data/Gameplay/TutorialData";
	private string imageFolderPath = "UI/Tutorial";
	#endregion

	public TutorialDataCollection(string language) {
		var txtasset = Resources.Load(dataFilename) as TextAsset;

		var xmldoc = new XmlDocument();
		// No resolver, so external entities and DTDs referenced by the file are not fetched.
		xmldoc.XmlResolver = null;
		xmldoc.LoadXml(txtasset.text);

		// The document's first node is taken as the root, and each of its children as one
		// tutorial.
		var rootnode = xmldoc.FirstChild;
		if (rootnode.HasChildNodes) {
			dataLookup = new Dictionary<string, TutorialDataCollection.TutorialData>();

			XmlNode node;

			string id = string.Empty,
					 name = string.Empty;

			var items = new List<TutorialItemData>();

			for (var i = 0; i < rootnode.ChildNodes.Count; i++) {
				node = rootnode.ChildNodes[i];
				// Every tutorial node needs an id attribute, or this throws.
				id = node.Attributes["id"].Value;
				name = string.Empty;

				if (node.HasChildNodes) {
					// The language string goes into the XPath. A missing translation gives an
					// empty string rather than an error.
					var nameLanguageNode = node.SelectSingleNode("Name/Language[@id='" + language + "']");
					name = (nameLanguageNode == null) ? string.Empty : nameLanguageNode.InnerText;

					var itemsNode = node.SelectNodes("Item");

					string title, image, description;

					for (var ii = 0; ii < itemsNode.Count; ii++) {
						nameLanguageNode = itemsNode[ii].SelectSingleNode("Title/Language[@id='" + language + "']");
						title = (nameLanguageNode == null) ? string.Empty : nameLanguageNode.InnerText;

						nameLanguageNode = itemsNode[ii].SelectSingleNode("Image/Language[@id='" + language + "']");
						image = (nameLanguageNode == null) ? string.Empty : nameLanguageNode.InnerText;

						// Several Language entries are joined with newlines; "A", "B", "C" become
						// "A\nB\nC".
						var descNodes = itemsNode[ii].SelectNodes("Description/Language[@id='" + language + "']");
						description = string.Empty;

						for (int iii = 0; iii < descNodes.Count; iii++) {
							description += descNodes[iii].InnerText;
							if (iii < descNodes.Count - 1) {
								description += "\n";
							}
						}

						items.Add(
							new TutorialItemData(
								title,
								image,
								description
							)
						);
					}
				}

				// The list is copied because the same buffer is cleared and refilled for the next
				// tutorial; without the copy every entry would share it. A duplicate id throws
				// here. A tutorial with no children is still added, with an empty name and no
				// items.
				dataLookup.Add(id, new TutorialData(name, new List<TutorialItemData>(items)));

				items.Clear();
			}
		}
	}

	/// <summary>
	/// Retrieve the hint of the tutorial item.
	/// </summary>
	/// <param name="id">Id (e.g.: T0 for Tutorial 0)</param>
	/// <param name="index">Child index</param>
	public string GetHint(string id, int index) {
		var hint = string.Empty;
		if (dataLookup.ContainsKey(id)) {
			hint = dataLookup[id].GetHint(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return hint;
	}
	
	/// <summary>
	/// Retrieve the name in logic, used to identify what tutorial it is.
	/// </summary>
	/// <param name="id">Id (e.g.: T0 for Tutorial 0).</param>
	/// <returns>Tutorial name in names given in code</returns>
	public string GetName(string id) {
		var name = string.Empty;
		if (dataLookup.ContainsKey(id)) {
			name = dataLookup[id].Name;
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return name;
	}
	
	/// <summary>
	/// Retrieve the title of the tutorial item.
	/// </summary>
	/// <param name="id">Id (e.g.: T0 for Tutorial 0)</param>
	/// <param name="index">Child index</param>
	/// <returns>The title from the given index in string format</returns>
	public string GetTitle(string id, int index) {
		var title = string.Empty;
		if (dataLookup.ContainsKey(id)) {
			title = dataLookup[id].GetTitle(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return title;
	}
	
	/// <summary>
	/// Retrieve the image filename, if any.
	/// </summary>
	/// <param name="id">Id (e.g.: T0 for Tutorial 0)</param>
	/// <param name="index">Child index</param>
	/// <returns>The image path inside the tutorial image folder for the given index</returns>
	public string GetImage(string id, int index) {
		var image = string.Empty;
		if (dataLookup.ContainsKey(id)) {
			image = dataLookup[id].GetImage(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}

		// The name is joined to the tutorial image folder with the platform separator. When there
		// is no image, the folder path alone is returned.
		return Path.Combine(imageFolderPath,image);
	}

	/// <summary> Get the tutorial info, like hints about the tutorial </summary>
	/// <param name="id">Id (e.g.: T0 for Tutorial 0)</param>
	/// <param name="index">Child index</param>
	public string GetDescription(string id, int index) {
		var hint = string.Empty;
		if (dataLookup.ContainsKey(id)) {
			hint = dataLookup[id].GetDescription(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return hint;
	}

	/// <summary>
	/// Retrieve the number of items the tutorial has in the dialog's paging
	/// </summary>
	/// <param name="id">Id (e.g.: T0 for Tutorial 0)</param>
	/// <returns>Number of items of the tutorial</returns>
	public int GetItemCount(string id) {
		var count = 0;
		if (dataLookup.ContainsKey(id)) {
			count = dataLookup[id].Count;
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return count;
	}
}
