/// <summary>
/// A quest to kill monsters of monster_id.
/// </summary>
public class QuestVO {
	public int id;
	public int monster_id;

	public QuestVO (int id, int monster_id) {
		this.id = id;
		this.monster_id = monster_id;
	}
}
