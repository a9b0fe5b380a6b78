/*
 * Shows one string on a main label and its shadow, looked up once in Awake before SetText is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextModule : MonoBehaviour 
{

	private Text textMain;
	private Text textShadow;

	void Awake()
	{
		textMain = this.transform.FindChild("Text").GetComponent<Text>();
		textShadow = this.transform.FindChild("TextShadow").GetComponent<Text>();
	}

	public void SetText(string text)
	{
		textMain.text = text ;
		textShadow.text = text;
	}
}
