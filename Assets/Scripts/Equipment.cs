using UnityEngine;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Handles our item class
/// </summary>
public class Equipment : Item
{

	public int min_damage;
	public int max_damage;
	public int invId;
	public int rarity;
	public bool hasGeneratedStats;
	public int equipment_type;      
	public bool isEquiped;
	public int LevelRequired;
	/// <summary>
	/// Arrays default to null and nothing here sizes them, so check before indexing.
	/// </summary>
	public int[] bonus_stats;

	//for defense (this stat is applied toplayer)
	public int defense;
	public int[] defense_bonus_attributes;
	
}
