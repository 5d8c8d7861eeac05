/*
 * Plain item data, extended by Consumable and Equipment, whose public fields XmlSerializer reads
 * and writes.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using DG.Tweening;
using UnityEngine.UI;

public class Item
{
	/// <summary>
	/// Serialized as an "id" attribute rather than a child element.
	/// </summary>
	[XmlAttribute("id")]
	public int id;
	public string name;
	public string description;    
	public int type;
	public string spriteName;		
	public int listArrayID;
	public bool isPickedUp;

}
