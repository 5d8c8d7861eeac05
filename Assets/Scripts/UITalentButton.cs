/*
 * When clicked, stores this button's slot as UISkillTreeManager.use's selected talent slot.
 */
using UnityEngine;


public class UITalentButton : MonoBehaviour
{
	public int slot;

	public UISprite icon;
	public UILabel label;

	public void OnTalentSkillClick ()
	{
		UISkillTreeManager.use.currTalentSlotSelected = slot;
	}
}
