using UnityEngine;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine.UI;

//drop the treasure
public class DropTreasureManager : MonoBehaviour {

	public ItemType treasureType;
	public int quantity;
	/// <summary>
	/// Stays -1 unless a weapon id is assigned.
	/// </summary>
	public int weaponId = -1;

	//weapon is any type of weapon eg: wand or sword
	public enum ItemType
	{
		WeaponOrb,
		DefenseOrb, 
		HealthOrb,
		Weapon,
		POTION
	}
	
	
}
