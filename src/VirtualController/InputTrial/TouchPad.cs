using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class TouchPad : MonoBehaviour {		

	public System.Action<string, Vector2> onTouchPad;
	public System.Action onReduceSpeed;

	private float maxDistance = 50;

	private bool touchingThePad = false;
	private int padFingerId;

	public Rect TouchPadGUI;
	public Image TouchPadImage;
	public float Sensetive=40;
	float size;
	Vector2 point;
	public bool KeyBoard = false;
	public bool Mouse =false;

	Vector2 padPos;
	Vector2 padSize;

	float dummyValue;
	float distance;
	Vector3 newPos;
	Vector2 speedPoint;
	float touchNum;

	public Image touchLocation;
	public bool debugMode;

	private List<Vector2> touchList = new List<Vector2>();
	
	void Start()
	{
		if (TouchPadImage == null) {
			TouchPadImage = GameObject.Find("TouchPadUI").GetComponent<Image>();
		}
	}

	void Update()
	{
		if(TouchPadImage != null) {
			TouchPadInput();
			// This runs after input, so Controller uses last frame's bounds; on the first frame
			// padSize is zero and no touch can start.
			Screenfix();
		}
	}
	
	private void Screenfix()
	{
		// On a 1000 x 600 screen the pad is 150 px square at (200, 120), so a touch starts only
		// within x 125..275, y 45..195.
		TouchPadImage.rectTransform.sizeDelta = new Vector2( Screen.width*0.15f , Screen.width*0.15f);
		TouchPadImage.rectTransform.anchoredPosition = new Vector2( Screen.width*0.2f , Screen.height*0.2f);
		padPos  = TouchPadImage.rectTransform.anchoredPosition;
		padSize = TouchPadImage.rectTransform.sizeDelta;
	}

	private void TouchPadInput() {
		int iCount = Input.touchCount; //ตรวจสอบว่าที่สัมผัสทั้งหมดกี่จุด
		if( iCount > 0 ) 
		{
			for ( int i = 0; i < iCount; i++ ) 
			{
				Touch currentTouch = Input.GetTouch(i);
				Controller(currentTouch);
			}
		}			
	}

	void Controller(Touch touch)
	{
		//Is touch position points in the area of DirectionPad's image? (TouchPad Image)
		//หาว่าคำสั่นนั้นอยู่ใน Image TouchPad มั้ย
		if (touch.position.x < padPos.x + (padSize.x * 0.5)) {
			if (touch.position.x > padPos.x - (padSize.x * 0.5)) {
				if (touch.position.y < padPos.y + (padSize.y * 0.5)) {
					if (touch.position.y > padPos.y - (padSize.y * 0.5)) {
						// One finger at a time drives the pad; others are ignored until it lifts.
						if (touch.phase == TouchPhase.Began && !touchingThePad) {
							touchingThePad = true;
							padFingerId = touch.fingerId;
							point = touch.position; //เต้น Touch แรกให้เป็น Point เพื่อเริ่มกำหนดทิศทาง
							touchList.Add(touch.position);
						} 
					}
				}
			}
		}
		
		// Continue tracking if touch began inside DirectionPad but
		// finger is now dragged away from DirectionPad's range.
		// This maneuver keeps tracking touch movement and ignores
		// the range contraints as long as one finger hasn't lifted up.
		//ถ้ากดอยู่แล้วให้ยังสามารถ Control เกมได้แม้ TOUCH จะไม่อยูใน Range ของ Direction Pad แล้ว

		if ((touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)) {
			if (touchingThePad && touch.fingerId == padFingerId) {

				distance = Vector2.Distance (point, touch.position); //TouchPad's position is "point" changes
																	 //เก็บ ตำแหน่ง Distance เป็นค่าบอกระยะห่างระหว่าง point
				touchNum++;
				if (distance > maxDistance) {
					distance = maxDistance;
					if(debugMode){
						touchList.RemoveAt(0);
					}
					// Outside debugMode the trail holds only the first touch, so point does not
					// move.
					point = touchList [0];

				}
					
				float dis = Vector2.Distance (touchList[touchList.Count - 1], touch.position);

				if ( debugMode && touch.phase != TouchPhase.Stationary)
				{ 
					if(dis > 2.5f)
					{
						touchList.Add(touch.position);
					}
				}				
					
				newPos = touch.position - point;
				// Length is 0.5 below 25 px, else 1: 10 px right gives (0.5, 0), 30 px gives (1,
				// 0); ClampMagnitude only shortens, so 0.2 px stays (0.2, 0).
				if (distance < maxDistance * 0.5f) {
					distance	=	maxDistance * 0.5f; //change speed value to 0.5 (Half Speed)
				} else {
					distance	=	maxDistance;//Change speed to fit with the maxDistance value , if not max speed will be 50/50 = 1
				}


				//Speed Fixed From 50 to 1
				newPos	= Vector2.ClampMagnitude(newPos, distance / maxDistance);

				// Also sent on Stationary, so it fires every held frame; it is called without a
				// null check.
				onTouchPad ("Direction Pad", newPos);
				
			}
		}
		
		// Release flag when the pad's finger lifts
		if ((touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)) {
			if (touchingThePad && touch.fingerId == padFingerId) {
				touchingThePad	= false;
				touchList.Clear();
			}
		}
	}
}
