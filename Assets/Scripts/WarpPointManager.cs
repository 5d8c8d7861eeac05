using UnityEngine;

/// <summary>
/// Trigger volume that marks the player as standing in the portal to area_id.
/// </summary>
public class WarpPointManager : MonoBehaviour {

	public int area_id;

	WarriorScript ws;

	/// <summary>
	/// Set on every physics step while inside, so the target area follows whichever portal the
	/// player is currently in.
	/// </summary>
	void OnTriggerStay(Collider trigger){
		if (trigger.gameObject.tag == "Player") {
			ws = trigger.transform.root.gameObject.GetComponent <WarriorScript> ();
			ws.targetAreaID = area_id;
			ws.isInPortal = true;
		}
	}

	void OnTriggerExit(Collider trigger){
		if (trigger.gameObject.tag == "Player") {
			// ws is only assigned in OnTriggerStay; an exit with no prior stay has nothing to clear.
			if (ws != null && ws.isInPortal){
				ws.isInPortal = false;
			}
		}
	}
}
