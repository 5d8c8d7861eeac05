// PlayMaker (visual-scripting host): plain stand-in; an FSM only remembers the events sent to it.
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName;
	Fsm fsm = new Fsm();
	public Fsm Fsm { get { return fsm; } }
}

public class Fsm
{
	public List<string> events = new List<string>();
	public void Event(string name) { events.Add(name); }
}
