using System.Collections.Generic;

/// <summary>
/// Every enemy skill, by id.
/// </summary>
public class SkillManager {

	public List<Skill> skill_list = new List<Skill> {
		new Skill { id = 1, skillCD = 5f },
		new Skill { id = 2, skillCD = 8f },
		new Skill { id = 3, skillCD = 12f },
		new Skill { id = 4, skillCD = 20f }
	};
}
