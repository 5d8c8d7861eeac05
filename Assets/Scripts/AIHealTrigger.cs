using UnityEngine;

/// <summary>
/// Trigger volume that the healer switches on briefly; any collider whose parent is tagged
/// "enemies" gets healed.
/// </summary>
public class AIHealTrigger : MonoBehaviour 
{	
	public AIHealer parentHeal;

	void OnTriggerEnter(Collider other)
	{
		// Reads the parent's tag; a collider that has no parent transform is not an enemy's.
		if(other.transform.parent != null && other.transform.parent.tag.Equals("enemies"))
		{
			other.transform.parent.gameObject.SendMessage("receiveHeal", parentHeal.healAmount, SendMessageOptions.DontRequireReceiver);
		}
	}
}
