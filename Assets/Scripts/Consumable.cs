using UnityEngine;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Handles our item class
/// </summary>
public class Consumable : Item
{

	/// <summary>
	/// Without XML attributes, XmlSerializer writes these fields as elements named after them.
	/// </summary>
	public int charges;
	public  int restore_value;

}
