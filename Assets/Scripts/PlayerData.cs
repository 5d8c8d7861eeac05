/// <summary>
/// The player's saved progress: stat levels (0 to 10), orbs to spend on them, and energy.
/// </summary>
[System.Serializable]
public class PlayerData {

	public int weaponLevel, armorLevel, healthLevel, attackOrb, defenseOrb, healthOrb, energy;
}
