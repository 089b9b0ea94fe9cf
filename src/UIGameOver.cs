/*
 * Game-over screen showing the final score and the one-based level. While the core game allows a
 * continue, a continue button with a filling gauge and countdown is shown for continueDuration
 * seconds if a rewarded video is available (or always in the editor); after that, or when a
 * continue is not allowed, only retry is shown. Continue resumes the game only when the video
 * reports success, and Quit shows an interstitial before quitting.
 */
using UnityEngine;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit;
using UnityEngine.UI;
using Voodoo.Sauce.Internal;

public class UIGameOver : UIMenu
{
	[SerializeField]
	UIIncrementableCounter scoreCounter;
	[SerializeField]
	UIIncrementableCounter levelCounter;
	[SerializeField]
	GameObject best;

	[SerializeField]
	GameObject continueBtn;
	[SerializeField]
	Image continueGauge;
	[SerializeField]
	UIIncrementableCounter continueBallCount;
	[SerializeField]
	UIIncrementableCounter continueTimer;
	[SerializeField]
	GameObject retryButton;

    [SerializeField]
    string rewardReasonTxt;

    float showTime;

	public void Start()
	{
	}

	public override void Show()
	{
		base.Show();	

		scoreCounter.Init(0);
		scoreCounter.SetTargetValue (appController.coreGame.Score);
		levelCounter.Init (appController.GetPlayerLevel() + 1);

		continueBtn.SetActive(appController.coreGame.CanContinue() && VoodooSauce.IsRewardedVideoAvailable());

		continueBallCount.Init (appController.coreGame.coreDef.continueBallCount);
	
		// Anchors the continue countdown that Update measures from.
		showTime = Time.time;
	}

    void Update()
    {
        float elapsed = Time.time - showTime;
        // With continueDuration 5 and 2s elapsed, the gauge fill is 0.4 and the timer shows
        // (int)(5 - 2 + 1) = 4.
        float gaugeT = elapsed / appController.coreGame.coreDef.continueDuration;

        // In the editor, video availability is not required here.
        bool show = gaugeT <= 1 && appController.coreGame.CanContinue () && ( VoodooSauce.IsRewardedVideoAvailable() || Application.isEditor );
    
		
		if ( !show )
		{
			continueBtn.SetActive(false);
			retryButton.SetActive(true);
		}
		else
		{
			continueBtn.SetActive(true);
			continueGauge.fillAmount = gaugeT;
			continueTimer.Init((int)(appController.coreGame.coreDef.continueDuration-elapsed+1));
		
			retryButton.SetActive(false);
		}
    }

    public void Continue()
    {
		VoodooSauce.ShowRewardedVideo (success =>
		{
			
			if(success == true)
			{
				appController.coreGame.Continue();
			}
		});
    }

    public void Quit()
    {
		VoodooSauce.ShowInterstitial (() =>
			{
				appController.Quit();
			});
    }
}
