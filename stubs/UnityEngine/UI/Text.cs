// Stand-in for UnityEngine.UI.Text (Unity engine): the string a label shows (the Player's `screen` command prints it).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = "";
	}
}
