/*
 * Popup that counts the score up from 0 and the level up from one below the new level, then waits
 * duration seconds, shows an interstitial and destroys itself in the interstitial's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit.UI;
using UnityEngine.UI;
using OHM.UnityToolkit;

public class UILevelCleared : MonoBehaviour
{
	[SerializeField]
	UIIncrementableCounter scoreCounter;
	[SerializeField]
	UIIncrementableCounter newLevelCounter;
	[SerializeField]
	float duration;

	public void Setup(int newLevel, int score)
	{
		scoreCounter.Init (0);
		scoreCounter.SetTargetValue (score);

		// Starting one below lets the counter step up to the new level, for example 4 to 5.
		newLevelCounter.Init (newLevel - 1);
		newLevelCounter.SetTargetValue (newLevel);

		StartCoroutine (DelayClose ());
	}

	IEnumerator DelayClose()
	{
		yield return new WaitForSeconds (duration);

		VoodooSauce.ShowInterstitial (() =>
		{
			Destroy (this.gameObject);
		});

	}
}
