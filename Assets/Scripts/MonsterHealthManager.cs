using UnityEngine;
using System.Collections;
using URandom;
using System.Collections.Generic;

/// <summary>
/// Health and dodge or crit rolls for monsters built on BaseMonsterScript, driven by the global
/// enemy damage event.
/// </summary>
public class MonsterHealthManager : MonoBehaviour 
{	
	public MonsterStats stats;
	
	public float TotalHitPoints;
	public float HitPoints;
	public bool isInRangeForDamage;

	private ShuffleBagCollection<float> thebag;

	UnityRandom urand = new UnityRandom();

	[SerializeField]
	private BaseMonsterScript baseScript;
    // Use this for initialization
	void Start () 
	{	
		initObject();
	}

	private void initObject()
	{
		if(baseScript == null)
		{
			baseScript = GetComponent<BaseMonsterScript>();
		}
	}

	void OnEnable()
	{
		// Subscribes on every enable, as OnDisable unsubscribes, so a re-enabled monster still
		// takes damage.
		Messenger.AddListener<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, ApplyDamage);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<PlayerDamageVO>(SevenConstants.eventEnemyTakeDmg, ApplyDamage);
	}

	public void ApplyDamage(PlayerDamageVO damageVO)
	{
		// Dead monsters ignore damage, so the death handling runs only once.
		if(baseScript.isDead)
		{
			return;
		}

		ArrayList dData = damageVO.damageData;
		bool hitTrigger = (bool)dData[2];
		// When hitTrigger is true, the target check is skipped and the hit reaches every listening
		// monster that is in range.
		if(!hitTrigger && !damageVO.target.Equals(gameObject))
		{
			return;
		}
		int[] dataInt = (int[])dData[0];
		string atkType = (string)dData[1];
		
		if(isInRangeForDamage || atkType.Equals("atktypeparticle"))
		{
			// this will be applied to all monsters at the moment, but may be capped.
			stats.baseDodge = (int)(stats.baseDex*.45f);
			if(HitPoints > 0)
			{
				// dodging
				int chancetoDodge = (int)((float)dataInt[0]/stats.baseDodge*100f);

				// this may never happen because the hit rating is always going to be higher than baseDodge
				chancetoDodge = chancetoDodge > 100 ? 99 : chancetoDodge;

				Dictionary<float,int> myWeightedDictionaryC = new System.Collections.Generic.Dictionary<float, int>();
				// From 100 upward the value is capped at 99, so the weights are 1 miss to 99 hits.
				myWeightedDictionaryC[1f] = 100 - chancetoDodge <= 0 ? 1 : 100 - chancetoDodge;
				myWeightedDictionaryC[2f] = 100 - chancetoDodge <= 0 ? 99 : chancetoDodge;

				thebag = urand.ShuffleBag(myWeightedDictionaryC);
				
				if (thebag.Next() == 2f) 
				{
					// Defence is a fraction of the incoming damage, with the result rounded up.
					float damage = Mathf.CeilToInt(dataInt[1] - (stats.baseDef*dataInt[1]));
					
					//crit
					int chanceToCrit = dataInt[2];
					bool didCrit = false;
					
					myWeightedDictionaryC = new System.Collections.Generic.Dictionary<float, int>();
					myWeightedDictionaryC[1f] = chanceToCrit;
					myWeightedDictionaryC[2f] = 100 - chanceToCrit <= 0 ? 1 : 100 - chanceToCrit;

					// critical hit
					thebag = urand.ShuffleBag(myWeightedDictionaryC);

					if (thebag.Next() == 1f) 
					{
						damage *= 1.5f;
						didCrit = true;
						// shaker
						PlayerManager.use.mCamera.doShake(0.12f);
					}
					
					// The number is shown before HitPoints is reduced, including on the killing
					// blow.
					baseScript.ShowReceivedDamage(damage, didCrit);

					HitPoints = HitPoints - damage;
					if(HitPoints <= 0)
					{
						baseScript.isDead = true;
						baseScript.onMonsterDeath();
					}
				}
				else 
				{
					// miss
				}
			}
			else
			{
				// do nothing because I'm dead
			}
		}
	}

}
