using UnityEngine;
using Seven;

public class DestroyableScript : MonoBehaviour {
	public bool isHit;
	public int hitPoints = 2;
	public GameObject destroyFX;
	public GameObject goHitBox;
	
	ObstacleAnimationControl animationControl;

	// Use this for initialization
	void Start () {
		initEventHandler();
		animationControl =GetComponent<ObstacleAnimationControl>();
	}
	
	private void initEventHandler()
	{
		// Every obstacle hears every enemy-damage event, so each hit counts against all obstacles
		// with isHit set.
		Messenger.AddListener<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, ApplyDamage);
	}
	
	void OnDestroy()
	{
		// Removing the listener here stops the messenger from calling a destroyed object.
		Messenger.RemoveListener<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, ApplyDamage);
	}

	public void ApplyDamage(PlayerDamageVO damageVO)
	{
		if(isHit) {
			if(hitPoints > 0) {

				if(animationControl == null) {
					animationControl = GetComponent<ObstacleAnimationControl>();
				} 

				if(animationControl) {
					animationControl.PlayHitAnimation();
				}
				
				hitPoints --;
			}
			
			// Checked after the decrement so the hit that reaches zero also starts the death;
			// clearing isHit keeps later events from running it again.
			if(hitPoints == 0) {
				isHit = false;
				PlayDeathFX();
				Destroy(GetComponent<BoxCollider>());
				Destroy(goHitBox);
				//reset any attack animation
				PlayerManager.use.mPlayer.GetComponent<WarriorScript>().cancelAttackAnimation();
				// The 0.2 second delay keeps the object alive long enough for the effect child to
				// start.
				Destroy(gameObject, 0.2f);
			}
		}

	}

	private void PlayDeathFX()
	{
		GameObject fxObject = NGUITools.AddChild(gameObject, destroyFX);
		fxObject.SetActive(true);
	}
}
