// AdColony (ad service): plain stand-in; availability and the answer come from Host.
using System;
using UnityEngine;

public static class AdColony
{
	public static Action<bool, string, int> OnV4VCResult;
	public static void Configure(string storeDef, string appId, params string[] zoneIds) { }
	public static bool IsV4VCAvailable(string zone) { return Host.AdColonyReady; }
	public static void ShowV4VC(bool popup, string zone) { OnV4VCResult?.Invoke(Host.AdColonySuccess, zone, 1); }
}
