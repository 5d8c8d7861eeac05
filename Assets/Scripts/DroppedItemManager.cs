/*
 * Drives a dropped pickup. Each enable pushes it sideways and up and starts a 30 second
 * self-destroy timer. DestroyMeNow, called on pickup, applies the item's effect and replaces the
 * item with a particle effect at the collector's position.
 */
using UnityEngine;
using System.Collections;

public class DroppedItemManager : MonoBehaviour {
	public GameObject particlePrefab;
	public GameObject particlePrefabTarget;

	bool isPendingForDestroy;

	public int itemType;
	public int itemId;
	public Equipment equipment;

	public GameObject item_drop_target;
	URandom.ShuffleBagCollection<float> thebag;

	private float m_JumpSpeed = 5.0f;
	float particleLifeTime = 30f;

	UnityRandom urand = new UnityRandom();

	// Use this for initialization
	void Start () {
	}

	void OnEnable() {
		doJumpAnim();
		StartCoroutine(onParticleDurationEnd());
	}

	/// <summary>
	/// isPendingForDestroy turns repeat calls into no-ops. itemType 1 clears the flag and leaves
	/// the item in place, 2 heals the player by 50 before removal, and other types go straight to
	/// removal.
	/// </summary>
	public void DestroyMeNow(Transform targetTransform)
	{
		if(isPendingForDestroy){
			return;
		}

		if(!isPendingForDestroy) {
			isPendingForDestroy = true;
		}

		switch(itemType) {
		case 2:
			WarriorScript script = PlayerManager.use.mPlayer.GetComponent<WarriorScript>();
			script.ApplyConsumableOrbHeal(50);
			break;
		case 1:
			isPendingForDestroy = false;
			return;
		}
			

		// The coroutine is started by name, so renaming _destroyMe breaks this call.
		StartCoroutine("_destroyMe", targetTransform);
	}

	private IEnumerator _destroyMe(Transform targetTransform)
	{
		yield return new WaitForSeconds(0);
		GameObject go = NGUITools.AddChild(particlePrefabTarget, particlePrefab);
		go.SetActive(true);
		go.transform.position = targetTransform.position;
		go.transform.rotation = targetTransform.rotation;

		// Deactivating stops the 30 second timer, so the picked-up item is destroyed here.
		this.gameObject.SetActive(false);
		Destroy(gameObject);
	}

	private IEnumerator onParticleDurationEnd()
	{
		yield return new WaitForSeconds(particleLifeTime);
		Destroy (gameObject);
	}

	private void doJumpAnim()
	{
		// Range excludes 100, so 51 to 99 (49 of 99 values) push right with 200 and the rest push
		// left with -200.
		int ran = Random.Range(1, 100);
		int jumpSpeed = 0;
		if(ran > 50) {
			jumpSpeed = 200;
		} else {
			jumpSpeed = -200;
		}
		this.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.right * jumpSpeed);

		GetComponent<Rigidbody>().velocity += GetComponent<Rigidbody>().transform.up * m_JumpSpeed;
	}
}
