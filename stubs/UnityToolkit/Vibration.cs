// Replacement for the toolkit library OHM.UnityToolkit (vibration: a device stand-in that logs): small, written from its callers.
using UnityEngine;

namespace OHM.UnityToolkit.Vibration
{
	public static class VibrationManager
	{
		public enum VibrationType { LIGHT, TapSimple, TapImpact }

		public static bool Enabled = true;

		public static void Vibrate(VibrationType type)
		{
			if (Enabled)
				Debug.Log("Vibrate " + type);
		}
	}
}
