/*
 * Keeps an energy count, reachable through Instance, that OnVideoAdRewardsComplete refills to
 * maxEnergy.
 */
using UnityEngine;

public class InGameEnergyManager : MonoBehaviour {

	public static InGameEnergyManager Instance;

	public int maxEnergy = 5;
	public int energy;

	void Awake () {
		Instance = this;
	}

	public void OnVideoAdRewardsComplete () {
		energy = maxEnergy;
	}
}
