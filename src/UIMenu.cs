/*
 * Base for menus: Setup stores the AppController first and then calls the OnSetup hook, so
 * subclasses can use appController inside OnSetup.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;

public class UIMenu : UIMenuBase
{
	protected AppController appController;

	public void Setup(AppController controller)
	{
		appController = controller;
		OnSetup ();
	}

	public virtual void OnSetup()
	{

	}
}
