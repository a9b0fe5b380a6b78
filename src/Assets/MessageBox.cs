/*
 * Shows dialog boxes on a Canvas and keeps the open ones in a static list. Each ShowMessage*
 * overload loads or takes a prefab, puts its callbacks in button order and passes them to
 * CreateMessageEvent. CreateMessageEvent instantiates the prefab under the canvas and checks that
 * its MessageEvent has exactly one button per callback. If the counts match it wires the callbacks
 * up; if not, it turns the box into a red error report. A box created with an id first closes the
 * newest older box with the same id, and the Close overloads remove boxes from the list and
 * destroy their objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class MessageBox : MonoBehaviour {

	private enum MessageBoxType {OK , YES_NO, YES_NO_CANCEL, CUSTOM};
	/// <summary>
	/// Folder under a Resources directory from which the default prefabs MessageBoxYesNo,
	/// MessageBoxYesNoCancel and MessageBoxOk are loaded.
	/// </summary>
	private static string DefualtPath = "Prefabs/UI/MessageBox/";
	/// <summary>
	/// These default prefabs are cached once a load succeeds. Assigning one beforehand means the
	/// overloads without a prefab argument use it instead of loading.
	/// </summary>
	public static GameObject YesNoPrefab;
	public static GameObject YesNoCancelPrefab;
	public static GameObject OkPrefab;
	/// <summary>
	/// Every box created through CreateMessageEvent, newest last. CreateMessageBox creates the list
	/// lazily. It can hold entries whose objects were destroyed elsewhere, which Unity's null
	/// comparison reports as null.
	/// </summary>
	private static List<MessageEvent> MessageEventList;

	/// <summary>
	/// Callback order must match the prefab's button order: Ok, Yes, No, Cancel, then custom
	/// buttons, skipping unassigned ones. So for a prefab with only Yes and No buttons, the first
	/// callback goes to Yes and the second to No.
	/// </summary>
	public static MessageEvent ShowMessageYesNo(Canvas canvas, string title, string message, System.Action<MessageEvent> YesCallBack, System.Action<MessageEvent> NoCallBack){
		if (YesNoPrefab == null){
			YesNoPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxYesNo", typeof(GameObject));
		}
		if (YesNoPrefab == null)
		{
			Debug.LogError("[MessageBox] Unable to load defualt path Meessage Box");
		}
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (YesCallBack);
        CallBackList.Add (NoCallBack);
		return CreateMessageEvent(canvas ,YesNoPrefab, "DEFAULT", title, message, Vector2.zero, CallBackList);
	}
	/// <summary>
	/// Loads the prefab from the given Resources path on every call, without caching it.
	/// </summary>
	public static MessageEvent ShowMessageYesNo(Canvas canvas, string prefabPath, string title, string message, System.Action<MessageEvent> YesCallBack, System.Action<MessageEvent> NoCallBack){
		GameObject prefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));
		if (prefab == null)
		{
			Debug.LogError("[MessageBox] Unable to load assigned path Meessage Box");
		}
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (YesCallBack);
        CallBackList.Add (NoCallBack);
		return CreateMessageEvent(canvas, prefab, "DEFAULT", title, message, Vector2.zero, CallBackList);
	}
	/// <summary>
	/// Takes the prefab directly, with an explicit id and local position. A non-DEFAULT id keeps
	/// this box out of reach of Close() and lets Close(id) target it.
	/// </summary>
	public static MessageEvent ShowMessageYesNo(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, System.Action<MessageEvent> YesCallBack, System.Action<MessageEvent> NoCallBack){
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (YesCallBack);
        CallBackList.Add (NoCallBack);
		return CreateMessageEvent(canvas, prefab, id, title, message, pos, CallBackList);
	}

	/// <summary>
	/// Same as the Yes/No form with a third callback, which lines up with the Cancel button in the
	/// button order.
	/// </summary>
	public static MessageEvent ShowMessageYesNoCancel(Canvas canvas, string title, string message, System.Action<MessageEvent> YesCallBack, System.Action<MessageEvent> NoCallBack, System.Action<MessageEvent> CancelCallBack){
		if (YesNoCancelPrefab == null){
			YesNoCancelPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxYesNoCancel", typeof(GameObject));
		}
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (YesCallBack);
        CallBackList.Add (NoCallBack);
        CallBackList.Add(CancelCallBack);
		return CreateMessageEvent(canvas ,YesNoCancelPrefab, "DEFAULT", title, message, Vector2.zero, CallBackList);
	}
	public static MessageEvent ShowMessageYesNoCancel(Canvas canvas, string prefabPath, string title, string message, System.Action<MessageEvent> YesCallBack, System.Action<MessageEvent> NoCallBack, System.Action<MessageEvent> CancelCallBack){
		GameObject prefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (YesCallBack);
        CallBackList.Add (NoCallBack);
        CallBackList.Add(CancelCallBack);
		return CreateMessageEvent(canvas, prefab, "DEFAULT", title, message, Vector2.zero, CallBackList);
	}
	public static MessageEvent ShowMessageYesNoCancel(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, System.Action<MessageEvent> YesCallBack, System.Action<MessageEvent> NoCallBack, System.Action<MessageEvent> CancelCallBack){
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (YesCallBack);
        CallBackList.Add (NoCallBack);
        CallBackList.Add(CancelCallBack);
		return CreateMessageEvent(canvas, prefab, id, title, message, pos, CallBackList);
	}
	
	public static MessageEvent ShowMessageOk(Canvas canvas, string title, string message, System.Action<MessageEvent> OkCallBack){
		if (OkPrefab == null){
			OkPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxOk", typeof(GameObject));
		}
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (OkCallBack);
		return CreateMessageEvent(canvas ,OkPrefab, "DEFAULT", title, message, Vector2.zero, CallBackList);
	}
	public static MessageEvent ShowMessageOk(Canvas canvas, string prefabPath, string title, string message, System.Action<MessageEvent> OkCallBack){
		GameObject prefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (OkCallBack);
		return CreateMessageEvent(canvas, prefab, "DEFAULT", title, message, Vector2.zero, CallBackList);
	}
	public static MessageEvent ShowMessageOk(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, System.Action<MessageEvent> OkCallBack){
		List<System.Action<MessageEvent>> CallBackList = new List<System.Action<MessageEvent>> ();	
		CallBackList.Add (OkCallBack);
		return CreateMessageEvent(canvas, prefab, id, title, message, pos, CallBackList);
	}
	
	/// <summary>
	/// Passes callBackList straight through, so its count must match the buttons of the default Ok
	/// prefab or the box shows an error.
	/// </summary>
	public static MessageEvent ShowMessageBox(Canvas canvas, string title, string message, List<System.Action<MessageEvent>> callBackList){
		if (OkPrefab == null){
			OkPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxOk", typeof(GameObject));
		}
		return CreateMessageEvent(canvas, OkPrefab, "DEFAULT", title, message, Vector2.zero, callBackList);
	}
	public static MessageEvent ShowMessageBox(Canvas canvas, string prefabPath, string title, string message, List<System.Action<MessageEvent>> callBackList){
		GameObject prefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));
		return CreateMessageEvent(canvas, prefab, "DEFAULT", title, message, Vector2.zero, callBackList);
	}
	public static MessageEvent ShowMessageBox(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, List<System.Action<MessageEvent>> callBackList){
		return CreateMessageEvent(canvas, prefab, id, title, message, pos, callBackList);
	}
	
	/// <summary>
	/// Instantiates the prefab under the canvas without registering it in the list; it only makes
	/// sure the list exists.
	/// </summary>
	public static GameObject CreateMessageBox(Canvas canvas, GameObject messageBoxPrefab){
		if (MessageEventList == null)
		{
			MessageEventList = new List<MessageEvent>();
		}
		GameObject gameObject = Instantiate(messageBoxPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// worldPositionStays false keeps the prefab's local layout relative to the canvas instead
		// of preserving its world position.
		gameObject.transform.SetParent(canvas.transform, false);
		return gameObject;
	}

	/// <summary>
	/// Needs a prefab whose root has a MessageEvent, because that component's Awake has already
	/// built the button list read by the count check below.
	/// </summary>
	public static MessageEvent CreateMessageEvent(Canvas canvas, GameObject messageBoxPrefab, string id, string title, string message, Vector2 pos, List<System.Action<MessageEvent>> CallBackList){
		MessageEvent _messageEvent = CreateMessageBox(canvas, messageBoxPrefab).GetComponent<MessageEvent>();
		// MessageBox here is the event's RectTransform field. pos becomes its local position, so
		// Vector2.zero puts it at the parent's local origin.
		if(_messageEvent.MessageBox != null){
			_messageEvent.MessageBox.localPosition = pos;
		}
		// Example: a prefab with Yes and No buttons given three callbacks takes the else branch
		// and shows "Number of Unassign Action Delegate: 1". Given one callback, it logs the No
		// button's name and shows "Number of Unassign Button: 1".
		if (_messageEvent.getButtonList.Count != CallBackList.Count)
		{
			_messageEvent.TitleField.color	=	Color.red;
			_messageEvent.TitleField.text = "ERROR";
			_messageEvent.MessageField.color = Color.red;
			if (_messageEvent.getButtonList.Count > CallBackList.Count)
			{
				for ( int i = CallBackList.Count; i < _messageEvent.getButtonList.Count; i++ )
				{
					Debug.LogError("[MessageBox] Unassign Button: " + _messageEvent.getButtonList[i].name );
				}
				_messageEvent.MessageField.text = "Number of Unassign Button: " + ( _messageEvent.getButtonList.Count - CallBackList.Count).ToString();
			}
			else
			{
				for ( int i = _messageEvent.getButtonList.Count; i < CallBackList.Count; i++ )
				{
					Debug.LogError("[MessageBox] Unassign Action Delegate: " + CallBackList[i].Method );
				}
				_messageEvent.MessageField.text = "Number of Unassign Action Delegate: " + (CallBackList.Count - _messageEvent.getButtonList.Count).ToString(); 
			}
			// An error box gets no listeners, no auto-close and no Id. So Close(), and Close(id)
			// with a non-null id, never match it; Close(MessageEvent) or CloseAll remove it.
			MessageEventList.Add (_messageEvent);
		}
		else
		{
			_messageEvent.SetButton(CallBackList);
			_messageEvent.Id = id;
            _messageEvent.MessageField.text = message;
            _messageEvent.TitleField.text = title;
			// Must run before the new box is added. Close(id) searches from the end, so after the
			// Add it would find and destroy this box instead of the older one with the same id.
			Close(id);
            MessageEventList.Add (_messageEvent);
            return _messageEvent;
		}
		return _messageEvent;
	}
	
	
	
	/*========================================================================
	CLOSE MESSAGE BOX
	========================================================================*/
	
	
	public static void Close(MessageEvent messageEvent){
		// Removes the given box from the list and destroys its object. A box that is not in the
		// list is left alone.
		if (MessageEventList != null)
		{
			for ( int i = MessageEventList.Count - 1; i >= 0; i-- )
			{
				if (messageEvent == MessageEventList[ i ])
				{
					MessageEventList.Remove( messageEvent );
					Destroy( messageEvent.gameObject );
					break;
				}
			}
		}
	}
	
	public static void Close(string id){
		if (MessageEventList != null)
		{
			MessageEvent _messageEvent = null;
			for ( int i = MessageEventList.Count - 1; i >= 0; i-- )
			{
				// Walks from the newest entry back, removing destroyed (null) entries it passes,
				// and stops at the first live box with this id. Only that box is destroyed.
				// Example: for [A:DEFAULT, destroyed, B:DEFAULT] and id DEFAULT, B is removed and
				// destroyed, and the destroyed entry stays.
				if (MessageEventList[ i ].Id == id || MessageEventList[ i ] == null)
				{
					_messageEvent = MessageEventList[ i ];
					MessageEventList.Remove( _messageEvent );
					// A destroyed entry is also stored in _messageEvent, but the loop continues
					// past it; only a live match ends the search.
					if (_messageEvent != null)
						break;
				}
			}
			if (_messageEvent != null)
			{
				Destroy( _messageEvent.gameObject );
			}
		}
	}
	
	/// <summary>
	/// Closes only the newest live box whose Id is DEFAULT, the id used by every overload without
	/// an id argument.
	/// </summary>
	public static void Close(){
		
		if (MessageEventList != null)
		{
			for ( int i = MessageEventList.Count - 1; i >= 0; i-- )
			{
				if (MessageEventList[ i ] != null && MessageEventList[ i ].Id == "DEFAULT" )
				{
					MessageEvent _messageEvent = MessageEventList[ i ];
					MessageEventList.Remove( _messageEvent );
					Destroy( _messageEvent.gameObject );
					break;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Destroys every live box in the list, then starts a new list, so destroyed entries are
	/// dropped as well.
	/// </summary>
	public static void CloseAll(){
		if (MessageEventList != null)
		{
			for ( int i = 0; i < MessageEventList.Count; i++ )
			{
				MessageEvent _messageEvent = MessageEventList[ i ];
				if (_messageEvent != null)
					Destroy( _messageEvent.gameObject );
			}
            MessageEventList = new List<MessageEvent> ();
		}
	}
}
