/*
 * Shares through use the index of the selected talent slot.
 */
using UnityEngine;

public class UISkillTreeManager : MonoBehaviour {

	public static UISkillTreeManager use;

	public int currTalentSlotSelected;

	void Awake () {
		use = this;
	}
}
