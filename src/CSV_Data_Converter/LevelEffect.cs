/*
 * These classes set the XML shape of effect data: an EffectData root holding a list of
 * EffectPackage elements. Each element names its hit, ball-travel, ground-impact, overlay and
 * preview assets by string. The XmlIgnore prefab and sprite fields are neither read from nor
 * written to the XML.
 */
using System.Collections.Generic ;
using System.Xml.Serialization;
using UnityEngine ;

[XmlRoot("EffectData")]
public class EffectContainer{
	 
	[XmlElement("EffectPackage")]
	public List<EffectPackages> EffectPackageList = new List<EffectPackages>();

}

public class EffectPackages
{
	[XmlAttribute("packageName")]
	public string PackageName ;	

	[XmlElement("ID")]
	public string ID ;

	[XmlIgnore]
	public GameObject HitEffectPrefab;
	[XmlElement("HitEffect")]
	public string hitEffect ;

	[XmlElement("HitType")]
	public EffectType hitType ;

	[XmlIgnore]
	public GameObject BallTravelPrefab;
	[XmlElement("BallTravelEffect")]
	public string BallTravelEffect ;
	[XmlElement("BallTravelType")]
	public EffectType BallTravelType ;

	[XmlIgnore]
	public GameObject GroundImpactPrefab;
	[XmlElement("GroundImpactEffect")]
	public string GroundImpactEffect ;
	/// <summary>
	/// The XML element must use this exact spelling, or the value is not read.
	/// </summary>
	[XmlElement("GroundImapctType")]
	public EffectType GroundImpactType ;

	[XmlIgnore]
	public Sprite OverlaySprite;
	[XmlElement("OverlayEffect")]
	public string OverlayEffect ;

	[XmlIgnore]
	public Sprite PreviewSprite;
	[XmlElement("EffectPreview")]
	public string EffectPreview ;

	[XmlElement("Probability")]
	public float Probability ;
	
	[XmlElement("UnlockDefault")]
	public int unlockDefault ;
	[XmlIgnore]
	public bool UnlockDefault {
		// The int is what the XML stores; any nonzero value reads as true, and the setter writes 1
		// or 0.
		get {return System.Convert.ToBoolean(unlockDefault);}
		set {unlockDefault = System.Convert.ToInt16(value) ;}
	}
	[XmlElement("Visible")]
	public int available ;

	[XmlIgnore]
	public bool Available{
		get{return System.Convert.ToBoolean(available);}
		set{available = System.Convert.ToInt16 (value);}
	}
}
