/*
 * Forwards animation events to the sand worm script, toggling its melee damage trigger and
 * reporting when the death animation ends.
 */
using UnityEngine;

public class SWAnimationProxy : MonoBehaviour 
{	
	public SandWormScript monsterScript;
	
	//Callback from Animation Event
	public void enableMeleeDamageBox()
	{
		monsterScript.enableMeleeDamageTrigger(true);
	}

	public void disableMeleeDamageBox()
	{
		monsterScript.enableMeleeDamageTrigger(false);
	}

	public void onDeathAnimationComplete()
	{
		monsterScript.onDeathAnimComplete();            
	}
}
