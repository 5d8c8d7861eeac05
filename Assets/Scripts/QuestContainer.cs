using System.Collections.Generic;

/// <summary>
/// The game's quests; enemies broadcast the ids of those naming their monster_id when they die.
/// </summary>
public class QuestContainer {
	public List<QuestVO> quest_list = new List<QuestVO>() {
		new QuestVO(1, 1),
		new QuestVO(2, 1),
		new QuestVO(3, 2)
	};
}
