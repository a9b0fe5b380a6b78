/*
 * Component on a message box prefab that gathers its buttons and binds click callbacks to them.
 * Awake builds the button list once, in the order Ok, Yes, No, Cancel, then the custom buttons,
 * skipping unassigned ones. MessageBox relies on that order and count when it calls SetButton,
 * which binds callback i to button i and, if isAutoClose is set, makes No and Cancel close the
 * box.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageEvent : MonoBehaviour {
    public RectTransform MessageBox;
    public string Id{get;set;}
    [Header("------ [Text Field] ------")]

	[Tooltip ("Title Text")]
	public Text TitleField;
	
    [Tooltip ("Message Text")]
    public Text MessageField;

    [Header("------ [Default Button] ------")]
	
	[Tooltip ("Preset Button")]
	public Button OkButton;
	
	[Tooltip ("Preset Button")]
	public Button YesButton;
	
	[Tooltip ("Preset Button")]
	public Button NoButton;
	
	[Tooltip ("Preset Button")]
	public Button CancelButton;
	
	[Tooltip ("Preset Button Text")]
    [Header("------ [Default Button Test] ------")]
	public Text OkButtonText;
	
	[Tooltip ("Preset Button Text")]
	public Text YesButtonText;
	
	[Tooltip ("Preset Button Text")]
	public Text NoButtonText;
	
	[Tooltip ("Preset Button Text")]
	public Text CancelButtonText;


    [Header("------ [Extra: Custom Button] ------")]

	[Tooltip ("Use this Custom Button to add extra button or unrelated to preset button, Note: Do not assign the same button that assigned on above")]
	public List<Button> CustomButtonList;
	
	[Tooltip ("Custom Button Text")]
	public List<Text> CustomButtonTextList;
	
	private List<Button> ButtonList;
	
	public GameObject TitleBox;
	[Header("------ [Extra Feature] ------")]

	[Tooltip ("After press Cancel or No Button, it will auto destory the message box")]
	public bool isAutoClose = true;

	
	public void Awake(){
		ButtonList = new List<Button>();
		if (OkButton != null)
		{
			ButtonList.Add( OkButton );
		}
		
		if (YesButton != null)
		{
			ButtonList.Add( YesButton );
		}
		
		if (NoButton != null)
		{
			ButtonList.Add( NoButton );
		}
		
		if (CancelButton != null)
		{
			ButtonList.Add( CancelButton );
		}
		
		foreach (Button _button in CustomButtonList)
		{
			if (_button != null)
			{
				ButtonList.Add( _button );
			}
		}
	}
	
	
	
	public List<Button> getButtonList{
		get{
			return ButtonList;
		}
	}
	
	
	
	/// <summary>
	/// Needs at least as many callbacks as buttons, which CreateMessageEvent ensures by requiring
	/// equal counts. A null entry leaves that button without a listener.
	/// </summary>
	public void SetButton(List<System.Action<MessageEvent>> CallBack){
		
		
		for ( int i = 0; i < ButtonList.Count; i++ )
		{
			if (CallBack[i] != null)
			{
				// Copied to a local so each lambda keeps this iteration's callback instead of
				// reading CallBack[i] with the loop's final i.
				System.Action<MessageEvent>	callback	=	CallBack[i];
				ButtonList[ i ].onClick.AddListener( () => {
					callback( this );} );
			}
		}
		
		if (isAutoClose)
		{
			AssignAutoClose();
		}
	}
	
	
	
	/// <summary>
	/// These listeners are added after the callbacks, so a No or Cancel click runs the box's own
	/// callback before the box closes.
	/// </summary>
	private void AssignAutoClose(){
		if (NoButton != null)
			NoButton.onClick.AddListener(AutoClose );
		if (CancelButton != null)
			CancelButton.onClick.AddListener(AutoClose );
	}
	
	private void AutoClose(){
		// global:: is needed because inside this class the name MessageBox refers to the
		// RectTransform field, not the class.
		global::MessageBox.Close( this );
		Destroy( this.gameObject );
	}
	
	
	
}
