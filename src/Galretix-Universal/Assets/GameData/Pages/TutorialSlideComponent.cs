/*
 * Shows one tutorial slide: the title in upper case, a sprite loaded from Resources by path, and
 * the description text.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

public class TutorialSlideComponent : MonoBehaviour
{
    [SerializeField] private Text name;

    [SerializeField] private Image image;

    [SerializeField] private Text description;

    public void SetTitle(string title)
    {
        name.text = title.ToUpper();
    }

    public void Load(string title, string image, string description)
    {
        name.text = title.ToUpper();
        this.image.sprite = Resources.Load<Sprite>(image);
        this.description.text = description;
    }

    /// <summary>
    /// Updates only the image and description and leaves the current title as it is.
    /// </summary>
    public void Load(string image, string description)
    {
        this.image.sprite = Resources.Load<Sprite>(image);
        this.description.text = description;
    }
}
