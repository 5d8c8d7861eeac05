public class Skill {

	public int id;
	/// <summary>
	/// Cooldown in seconds after each cast.
	/// </summary>
	public float skillCD;
}
