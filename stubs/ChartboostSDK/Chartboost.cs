// Stand-in for the ad service's SDK, not the service: showing an interstitial only logs it.
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name) { this.name = name; }

		public override string ToString() { return name; }
	}

	public class Chartboost : MonoBehaviour
	{
		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Interstitial shown at " + location);
		}
	}
}
