using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[XmlRoot("AnimationList")]
public class animationContainer {

	[XmlElement("AnimationType")]
	public List<AnimationTypeGroup> animationTypeList = new List<AnimationTypeGroup>();
}

//This is the container class of Animation Walking, Serve, etc...
public class AnimationTypeGroup {

	[XmlAttribute("groupName")]
	public string groupName;

	[XmlElement("Animation")]
	public List<AnimationDetails> animationList = new List<AnimationDetails>();
}

//This contains the data of:
//Animation Clip Name
//Offset X, Y, Z
//HitTime Adjustements for Clip Offset
public class AnimationDetails{
	[XmlAttribute("clipName")]
	public string clipName;

	[XmlElement("offsetX")]
	public float clipOffX;

	[XmlElement("offsetY")]
	public float clipOffY;

	[XmlElement("offsetZ")]
	public float clipOffZ;

	[XmlElement("hitTime")]
	public float hitTime;

	[XmlElement("totalClipTime")]
	public float totalClipTime;

	[XmlElement("parameterName")]
	public string paramName;

	[XmlElement("goodStatePoint")]
	public Vector3 goodStatePoint;

	[XmlElement("normalStatePoint")]
	public Vector3 normalStatePoint;

	[XmlElement("badStatePoint")]
	public Vector3 badStatePoint;
}
