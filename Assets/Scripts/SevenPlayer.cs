/*
 * Serializable holder of the player's equipment list, which starts empty.
 */
using System.Collections.Generic;

[System.Serializable]
public class SevenPlayer {
	public List<Equipment> playerItems = new List<Equipment>();
}
