/*
 * Drives a two-page menu, a main page and a stadium selection page, built from the children of
 * menuPage. Start indexes the pages, stadium sprites, thumbnail slots and audio clips into
 * hashtables keyed by name, starts the background music, then shows the main page after a
 * half-second delay. Page changes are chained: ShowPage starts the hide animation of the current
 * page, which hands TurnPage to uiSystemController as its completion callback, and TurnPage swaps
 * the active page and runs the show steps of the new one. The shared menu and uiTransition fields
 * carry which page is wanted and which transition TurnPage must unregister from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour 
{
	/// <summary>
	/// Each sprite's name must match a StadiumName in the stadium database, since SelectStadium
	/// looks up both the preview and the thumbnail by that name; element i also fills the i-th
	/// child of thumbnailContainer.
	/// </summary>
	public Sprite[] previewStadium;
	public GameObject menuPage;
	public GameObject logo1;
	public GameObject logo2;
	public GameObject exitButton;
	public GameObject touchScreen;
	public Text touchPlay;
	public GameObject preview;
	public GameObject thumbnailContainer;
	public AudioSource audioSource;
	public AudioClip[] audioClips;



	/// <summary>
	/// Page objects keyed by the child's name under menuPage; the keys "MainMenu" and
	/// "StadiumSelection" used by ShowPage and TurnPage must exist here.
	/// </summary>
	private Hashtable pageList;
	private Hashtable previewList;
	private Hashtable thumbnailSlot;
	private Hashtable audioList;
	private GameObject lastActivePage;
	/// <summary>
	/// Kept so the next SelectStadium can shrink this thumbnail back to .7 scale and turn its glow
	/// off.
	/// </summary>
	private GameObject lastActiveThumbnail;
	private DatabaseManager database;


	//private variable
	private string menu = string.Empty;
	/// <summary>
	/// Name of the transition TurnPage is registered on; set just before each ActivateUI call so
	/// TurnPage removes itself from the right one.
	/// </summary>
	private string uiTransition = string.Empty;
	public UISystemController uiSystemController;

	// Use this for initialization
	void Start () 
	{
		// Nothing is set up without menuPage, and the other methods use these tables without
		// checks.
		if(menuPage!=null)
		{
			pageList = new Hashtable();

			foreach(Transform child in menuPage.transform)
			{
				// Hashtable.Add throws on a duplicate key, so children of menuPage need distinct
				// names; every page starts hidden.
				pageList.Add(child.name,child.gameObject);
				child.gameObject.SetActive(false);
			}

			previewList = new Hashtable();

			for(int i = 0;i<previewStadium.Length;i++)
			{
				previewList.Add(previewStadium[i].name,previewStadium[i]);
			}

			thumbnailSlot = new Hashtable();

			for(int i = 0;i<previewStadium.Length;i++)
			{
				// Needs at least previewStadium.Length children in thumbnailContainer, or GetChild
				// throws.
				Transform thumbnail = thumbnailContainer.transform.GetChild(i);

				thumbnail.Find("ThumbnailMask/ThumbnailImage").GetComponent<Image>().sprite = previewStadium[i];
				thumbnail.Find("ThumbnailBoxGlow").gameObject.SetActive(false);

				thumbnailSlot.Add(previewStadium[i].name,thumbnail.gameObject);

			}

			audioList = new Hashtable();
			// Clips are mapped by position, so audioClips needs at least five entries in this
			// order.
			audioList.Add("BGM",audioClips[0]);
			audioList.Add("BackButton",audioClips[1]);
			audioList.Add("GameEnter",audioClips[2]);
			audioList.Add("StadiumSelect",audioClips[3]);
			audioList.Add("TouchPlay",audioClips[4]);

			audioSource.clip = audioList["BGM"] as AudioClip;
			audioSource.Play();


			ShowPage("MainMenu");

			// SelectStadium reads this database; its first call comes from ShowStadium, later in
			// the page chain, not from Start.
			database = this.gameObject.AddComponent<DatabaseManager>();
			database.LoadDatabase(DatabaseType.StadiumDatabase);

		}
	}

	public void PlaySoundEffect(string audioClip)
	{
		audioSource.PlayOneShot(audioList[audioClip] as AudioClip);
	}

	/// <summary>
	/// The stadium's StadiumName is the key into previewList and thumbnailSlot for the preview
	/// image, title and highlight; the chosen data is also stored in the shared game data.
	/// </summary>
	public void SelectStadium(string stadiumID)
	{
		StadiumData data = database.StadiumDatabase.GetStadiumData(stadiumID);

		preview.transform.Find("PreviewMask/PreviewImage").GetComponent<Image>().sprite = previewList[data.StadiumName] as Sprite;
		preview.transform.Find("PreviewTitleBox/TextModule").GetComponent<UITextModule>().SetText(data.StadiumName);

		// The previous thumbnail goes back to .7 scale with no glow and the new one goes to .85
		// with glow; picking the same stadium twice resets it and then highlights it again.
		if(lastActiveThumbnail!=null)
		{
			//Reset
			lastActiveThumbnail.transform.transform.localScale = new Vector3(.7f,.7f,.7f);
			lastActiveThumbnail.transform.Find("ThumbnailBoxGlow").gameObject.SetActive(false);
		}

		(thumbnailSlot[data.StadiumName] as GameObject).transform.transform.localScale = new Vector3(.85f,.85f,.85f);
		(thumbnailSlot[data.StadiumName] as GameObject).transform.Find("ThumbnailBoxGlow").gameObject.SetActive(true);
		lastActiveThumbnail = (thumbnailSlot[data.StadiumName] as GameObject);

		Singleton<GameDataManager>.Instance.GameData.Stadium = data;
	}

	

	/// <summary>
	/// Hides the menu, plays the enter clip and asks MagicCurtain to move to GameScene.
	/// </summary>
	public void ConfirmStadium()
	{
		menuPage.SetActive(false);
		PlaySoundEffect("GameEnter");
		MagicCurtain.Instance.TransitionToScene("GameScene");
	}


	public void ExitGame()
	{
		Debug.Log("Exit Game");
		Application.Quit();
	}



	#region Series of actiosn that happen when Menu Page is shown.
	//This a series of methods that occurs when Menu Page is shown.

	public void ShowPage(string menu)
	{
		// Stored for TurnPage, which runs later as a callback and opens pageList[menu].
		this.menu = menu;

		switch(menu)
		{
		case "MainMenu":
			// lastActivePage is null only before the first TurnPage, so the first MainMenu request
			// skips hiding and goes through FirstMenu; later requests hide the stadium page, whose
			// completion runs TurnPage.
			if(lastActivePage == null)
			{
				//If the GUI is showed for the first time.
				StartCoroutine(FirstMenu());
			}
			else
			{
				HideStadium();
			}
			break;

		case "StadiumSelection":
			// Hiding the main menu ends in HideMenuTransition, which passes TurnPage as the
			// callback.
			HideMenu(); 

			break;
		}
	}


	void TurnPage()
	{
		//close the last menu.
		if(lastActivePage!=null)
		{
			lastActivePage.SetActive(false);
		}

		(pageList[menu] as GameObject).SetActive(true);
		lastActivePage = (pageList[menu] as GameObject);

		Debug.Log("Clear TurnPage: "+menu);
		// Unregisters TurnPage so the same transition does not call it again on a later run.
		uiSystemController.RemoveOnCompleteTransition(TurnPage,uiTransition);

		switch(menu)
		{
		case "MainMenu":
			ShowMenu(); 
			break;
		case "StadiumSelection":
			ShowStadium();
			break;
		}
	}


	IEnumerator FirstMenu()
	{
		yield return new WaitForSeconds(.5f);
		TurnPage();

	}

	void ShowMenu()
	{
		logo2.SetActive(false);
		touchScreen.GetComponent<Button>().interactable = false;
		touchScreen.GetComponent<Image>().color = new Color(1f,1f,1f,0);
		exitButton.SetActive(false);
		touchPlay.gameObject.SetActive(false);

		logo1.SetActive(true);
		logo1.transform.localScale = new Vector3(5f,5f,5f);

		// Logo1 shrinks from 5x to 1x in .2s, then logo2 does the same, then the touch screen
		// image fades to full alpha over .7s before ShowMenuTransition turns input on.
		LeanTween.scale(logo1,new Vector3(1f,1f,1f),.2f).setEase(LeanTweenType.easeOutElastic).onComplete += ()=>{

			logo2.transform.localScale = new Vector3(5f,5f,5f);
			logo2.SetActive(true);

			LeanTween.scale(logo2,new Vector3(1f,1f,1f),.2f).setEase(LeanTweenType.easeOutElastic).onComplete += ()=>{
			
				LeanTween.alpha(touchScreen.GetComponent<Image>().rectTransform,1,0.7f).onComplete += ShowMenuTransition;
			};
		
		};

	}

	void ShowMenuTransition()
	{
		Debug.Log("ShowMenu");
		touchScreen.GetComponent<Button>().interactable = true;
		touchScreen.GetComponent<Image>().color = new Color(1f,1f,1f,0);
		exitButton.SetActive(true);
		touchPlay.gameObject.SetActive(true);
		touchPlay.color = new Color(1f,1f,1f,1f);
		// The touch-to-play text pulses between full and zero alpha every .75s until HideMenu
		// cancels it.
		LeanTween.textAlpha(touchPlay.rectTransform,0,.75f).setLoopPingPong();

		uiTransition = "MainMenu";
		uiSystemController.ActivateUI(true,null,"MainMenu");
	}

	void HideMenu()
	{
		Debug.Log("HideMenu");
		LeanTween.cancel(touchPlay.gameObject);
		touchPlay.color = new Color(1f,1f,1f,1f);
		// Stops the slow pulse, then blinks the text quickly, two ping-pong loops of .1s, before
		// the menu transition starts.
		LeanTween.textAlpha(touchPlay.rectTransform,0,.1f).setLoopPingPong(2).onComplete+=HideMenuTransition;
	}

	void HideMenuTransition()
	{
		LeanTween.cancel(touchPlay.gameObject);
		touchPlay.color = new Color(1f,1f,1f,0);

		uiTransition = "MainMenu";
		// When the MainMenu transition ends, TurnPage opens StadiumSelection, because ShowPage
		// already set menu.
		uiSystemController.ActivateUI(false,TurnPage,"MainMenu");
	}

	void ShowStadium()
	{
		Debug.Log("ShowStadium");

		// Stadium S2 is preselected each time this page opens.
		SelectStadium("S2");

		uiTransition = "StadiumSelection";
		uiSystemController.ActivateUI(true,null,"StadiumSelection");
		uiSystemController.ActivateUI(true,null,"StadiumSelection-OKButton");
	}

	void HideStadium()
	{
		Debug.Log("HideStadium");

		// Only the OK button transition carries TurnPage, so uiTransition names that one for the
		// removal in TurnPage.
		uiTransition = "StadiumSelection-OKButton";
		uiSystemController.ActivateUI(false,null,"StadiumSelection");
		uiSystemController.ActivateUI(false,TurnPage,"StadiumSelection-OKButton");

	}


	#endregion
}
