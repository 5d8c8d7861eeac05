using UnityEngine;

/// <summary>
/// Shared base for monsters: it spawns a floating damage label under the HUD root, removed with
/// the monster, and keeps the melee and death flags.
/// </summary>
public class BaseMonsterScript : MonoBehaviour 
{	
	public bool canAttackMelee;
	public bool isDead;

	private HUDText hudtext;
	private GameObject ht;

	[SerializeField]	
	private GameObject hudTextPrefab;

	[SerializeField]	
	private Transform htTarget;

	// Use this for initialization
	public virtual void Start () 
	{	
		initHudText();
	}

	public virtual void onMonsterDeath()
	{
		
	}

	// The damage label lives under the shared HUD root, so it goes with the monster.
	public virtual void OnDestroy()
	{
		Destroy(ht);
	}

	private void initHudText()
	{
		// The label follows htTarget, so htTarget has to be assigned before Start runs.
		ht = NGUITools.AddChild(HudRootCon.go, hudTextPrefab);
		UIFollowTarget htf = ht.GetComponentInChildren<UIFollowTarget>();
		htf.target = htTarget;

		hudtext = ht.GetComponentInChildren<HUDText>();
	}

	public void ShowReceivedDamage(float damage, bool isCrit)
    {
        // Critical hits are shown as red text and normal hits as a white number.
        if (isCrit)
        {
            hudtext.Add(damage.ToString(), Color.red, 0);
        }
        else
        {
            hudtext.Add(damage, Color.white, 0);
        }
    }
}
