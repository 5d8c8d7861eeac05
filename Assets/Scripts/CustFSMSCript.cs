/*
 * On start, fires "Open Lid" on an attached PlayMakerFSM, if any.
 */
using UnityEngine;

public class CustFSMSCript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		PlayMakerFSM fsms = GetComponent<PlayMakerFSM>();
		if(fsms != null) {
			fsms.Fsm.Event("Open Lid");
		}
	}
}
