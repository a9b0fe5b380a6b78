/*
 * Blinks a group of UI images by flipping each image between two sprites every TimeInterver
 * seconds while isOn is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightBulbAnimation : MonoBehaviour 
{
	public List<Image> LightBulbList;
	public Sprite LightBulbOn;
	public Sprite LightBulbOff;
	public bool isOn = true;
	public float TimeInterver = 0.5f;
	private float currentTime;

	// Use this for initialization
	void Start () 
	{
		LightBulb();
		currentTime = TimeInterver;

	}
	
	void LightBulb()
	{
		for(int i = 0; i <LightBulbList.Count ; i ++)
		{
			// Any sprite other than LightBulbOn, including an initial one, counts as off, so bulbs
			// starting in different states keep alternating.
			if(LightBulbList[i].sprite == LightBulbOn )
			{ 
				LightBulbList[i].sprite = LightBulbOff ;
			}
			else
			{
				LightBulbList[i].sprite = LightBulbOn ;
			}
		}

	}

	// Update is called once per frame
	void Update () 
	{
		if(isOn == true )
		{
			currentTime -= Time.deltaTime;
			if(currentTime <= 0)
			{
				// Resets to the full interval, dropping any overshoot from this frame.
				currentTime = TimeInterver ;
				LightBulb();
			}
		}
	}
}
