using UnityEngine;
using OHM.UnityToolkit.UI;

/// <summary>
/// The controller of the root UI which holds all menus as sub controllers.
/// 
/// The menu presenting logic in this controller is kept simple and should be
/// modified according to the game-specific needs.
/// </summary>
public class UIRootController : MonoBehaviour
{
	[SerializeField]
	private AppController appController = null;

	// The sub menus are linked via the inspector.
	// They are activated by the menus controller as necessary.
	public UIMainMenu mainMenu = null;
	public UICoreGame coreGame = null;
	public UIGameOver gameOver = null;

	/// <summary>
	/// appController must be assigned in the inspector, or subscribing throws.
	/// </summary>
	private void Awake()
	{
		// Initializes the sub menus.
		InitSubMenus();

		// And add menu transition logic to the events.
		appController.onGameExited.AddListener(OnGameExited);
		appController.coreGame.onGameStarted.AddListener(OnCoreGameStarted);
		// Continuing a game reuses the start handler, so it also shows the in-game screen and
		// hides the others.
		appController.coreGame.onGameContinued.AddListener(OnCoreGameStarted);
		appController.coreGame.onGameOver.AddListener(OnGameOver);
	}

	private void Start()
	{
		// Start with displaying the main menu.
		if (mainMenu != null)
		{
			mainMenu.Show();
		}
	}

	private void InitSubMenus()
	{
		// Retrieve all sub menus and perform menus setup.
		// Generally, you only need to do this if sub menus
		// need to reference each other.
		UIMenu[] subMenus = GetComponentsInChildren<UIMenu>(true);
		// Inactive children are included, so menus disabled in the scene still get Setup.
		foreach (var subMenu in subMenus)
		{
			subMenu.Setup(appController);
		}
	}

	public void OnGameExited()
	{
		// Show main menu on top of the rest.
		if (mainMenu != null)
		{
			mainMenu.Show();
		}
		GetComponent<UIMenusController>().HideAllExcept(mainMenu);
	}

	public void OnCoreGameStarted()
	{
		// Show core game menu on top of the rest.
		if (coreGame != null)
		{
			coreGame.Show();
		}
		GetComponent<UIMenusController>().HideAllExcept(coreGame);
	}

	/// <summary>
	/// Nothing is hidden here, so the game-over screen stays layered over the in-game screen.
	/// </summary>
	public void OnGameOver()
	{
		// Show game over on top of the rest.
		if (gameOver != null)
		{
			gameOver.Show();
		}
	}
}
