/*
 * Fades the last image in PictureList in and out on a repeating timer. Start makes every image
 * except the first fully transparent, and each toggle takes fadeDuration plus waitDuration, which
 * is 10.5 s with the defaults.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class ChangePicture : MonoBehaviour {


	public List<Image> PictureList;//List Picture ที่ต้องการchange pic
	float Timer;
	public float fadeDuration = 10;
	public float waitDuration = 0.5f;
	bool isFadeOut = true;

	void Start () {
		//เปลี่ยน Alpha ของรูปทั้งหมดให้เป็น 0
		for(int i = 0;i<PictureList.Count;i++){
			if(i!=0){
				PictureList[i].CrossFadeAlpha(0,0,true);
			}
		}
	}
	
	void Update () {
		Timer -= Time.deltaTime;//ถอยเวลาที่ใช้เป็นระยะเวลาการเปลี่ยนรูปครั้วถัดไป

		CrossFade ();
	}

	void CrossFade(){
		if(Timer <= 0) {
			if(isFadeOut) {
				PictureList[PictureList.Count-1].CrossFadeAlpha(1,fadeDuration,true);
				isFadeOut = false;
			}else {
				PictureList[PictureList.Count-1].CrossFadeAlpha(0,fadeDuration,true);
				isFadeOut = true; 
			}
			// Adding instead of resetting carries any overshoot forward; Timer starts at 0, so the
			// first fade-in begins on the first frame.
			Timer += fadeDuration + waitDuration;
		}
	}
}
