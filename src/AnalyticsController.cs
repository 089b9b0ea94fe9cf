/*
 * Forwards game events to VoodooSauce analytics. Start subscribes to the core game's start,
 * game-over, section and continue events and to the app's level change. Each handler builds event
 * strings from the player level, the current section's name or its index. Every handler except
 * OnLevelUp wraps its calls in try/catch and logs any exception, so the event invocation carries
 * on.
 */
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{

	[SerializeField]
	private AppController app;
	
	void Start ()
	{
		app.coreGame.onGameStarted.AddListener (OnGameStarted);
		app.coreGame.onGameOver.AddListener (OnGameOver);
		app.coreGame.onSectionEnded.AddListener (OnSectionEnded);
		app.coreGame.onSectionStarted.AddListener (OnSectionStarted);
		app.coreGame.onGameContinued.AddListener (OnGameContinued);
		app.onLevelChanged.AddListener (OnLevelUp);
	}

	void OnLevelUp ()
	{
		VoodooSauce.TrackCustomEvent ("LevelUp:" + app.GetPlayerLevel ().ToString ());
	}

	void OnGameStarted ()
	{
		try
		{
			VoodooSauce.OnGameStarted ();
			// Example: a player level of 2 sends "Level:2:Started".
			VoodooSauce.TrackCustomEvent ("Level:" + app.GetPlayerLevel ().ToString () + ":Started");
		}
		catch (System.Exception e)
		{
			Debug.LogException (e);
		}
	}

	void OnGameOver ()
	{
		try
		{
			VoodooSauce.OnGameFinished (app.coreGame.Score);
			// The section reported is the one where the game ended; its name and its index go out
			// as two separate events.
			VoodooSauce.TrackCustomEvent ("SectionFailed:" + app.coreGame.CurrentSection.name);
			VoodooSauce.TrackCustomEvent ("SectionFailedIndex:" + app.coreGame.CurrentSectionIdx.ToString ());
			VoodooSauce.TrackCustomEvent ("Level:" + app.GetPlayerLevel ().ToString () + ":Failed");
		}
		catch (System.Exception e)
		{
			Debug.LogException (e);
		}
	}

	void OnSectionStarted ()
	{
		try
		{
			VoodooSauce.TrackCustomEvent ("SectionStarted:" + app.coreGame.CurrentSection.name);
		}
		catch (System.Exception e)
		{
			Debug.LogException (e);
		}
	}

	void OnSectionEnded ()
	{
		try
		{
			VoodooSauce.TrackCustomEvent ("SectionSucceed:" + app.coreGame.CurrentSection.name);
		}
		catch (System.Exception e)
		{
			Debug.LogException (e);
		}

		// Finishing the last section counts as a finished game, so the score is reported here as
		// well as in OnGameOver.
		if (app.coreGame.IsLastSection)
		{
			try
			{
				VoodooSauce.OnGameFinished (app.coreGame.Score);
				// The app's listener, added in Awake, has already raised the level past the one played.
				VoodooSauce.TrackCustomEvent ("Level:" + (app.GetPlayerLevel () - 1).ToString () + ":Won");
			}
			catch (System.Exception e)
			{
				Debug.LogException (e);
			}
		}
	}

	void OnGameContinued ()
	{
		try
		{
			VoodooSauce.TrackCustomEvent ("SectionContinued:" + app.coreGame.CurrentSection.name);
			VoodooSauce.TrackCustomEvent ("SectionContinuedIndex:" + app.coreGame.CurrentSectionIdx.ToString ());
		}
		catch (System.Exception e)
		{
			Debug.LogException (e);
		}
	}
}
