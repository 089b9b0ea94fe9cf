/*
 * Debug panel for testing in play. In Awake it clones the serialized template buttons into lists,
 * with one button per ambiance, per basic and boss section and per running A/B cohort, and each
 * click forwards to the matching controller. The template buttons themselves act as reset entries.
 * Typed section names and hex colours are checked before use, and the public Toggle methods show
 * or hide scene and UI objects, set the infinite-balls cheat and switch the background layer.
 */
using UnityEngine;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit;
using System;
using System.Linq;
using UnityEngine.UI;
using OHM.UnityToolkit.Pooling;
using Voodoo.Sauce.Internal;

public class UIDebug : MonoBehaviour
{
	[SerializeField]
	AppController app;

	[SerializeField]
	GameObject canon;
	[SerializeField]
	GameObject chest;

	[SerializeField]
	GameObject uiObject;
	[SerializeField]
	GameObject uiProgressionBar;
	[SerializeField]
	GameObject uiPopping;
	[SerializeField]
	GameObject uiBallCount;

	[SerializeField]
	GameObject fingerTrackingObject;
	[SerializeField]
	UIDebugToggle debugToggle;

	[SerializeField]
	new
	Camera camera;

	[SerializeField]
	Button ambianceButtonDefault;
	[SerializeField]
	Transform ambiancesList;

	[SerializeField]
	Button sectionButtonDefault;
	[SerializeField]
	Transform sectionsList;

	[SerializeField]
	InputField sectionInput;
	[SerializeField]
	GameObject testSectionButton;

	[SerializeField]
	InputField bgHex;
	[SerializeField]
	Image bgColorImg;

	[SerializeField]
	TextWrapper infos;

	[SerializeField]
	AmbiancesDef allAmbiances;

	[SerializeField]
	private Transform abList;
	[SerializeField]
	private Button abCohortDefault;

	Color uniBgColor;
	Section currentTestSection;

	void Awake()
	{
		bgHex.onEndEdit.AddListener(onEditBgColor);

		bgHex.text = "#" + ColorUtility.ToHtmlStringRGB(uniBgColor);
		bgColorImg.color = uniBgColor;

		if (sectionInput != null)
		{
			sectionInput.onEndEdit.AddListener(onEditSectionName);
		}

		camera.backgroundColor = uniBgColor;

		// Each lambda captures its own loop variable, because C# foreach variables are scoped to
		// each iteration.
		foreach (var am in allAmbiances.ambiances)
		{
			var bt = Instantiate(ambianceButtonDefault, ambiancesList);
			bt.onClick.AddListener(() =>
				                {
					UniqueInstance<AmbianceController>.Instance.TryAmbiance(am);
				} );
			bt.GetComponentInChildren<Text>().text = am.name;
		}

		// The template button clears the test ambiance and tells the ambiance controller the level
		// changed.
		ambianceButtonDefault.onClick.AddListener(() =>
			                                    {
			UniqueInstance<AmbianceController>.Instance.TryAmbiance(null);
			UniqueInstance<AmbianceController>.Instance.OnLevelChanged();
		} );

		// Section buttons
	if ( sectionsList != null )
			{
				// Basic sections come first, then boss sections, each taken from its element
				// field.
				var sections = app.coreGame.coreDef.basicSections.Concat(app.coreGame.coreDef.bossSections).Select(sp => sp.element).ToList();

				foreach (var sec in sections)
				{
					var bt = Instantiate(sectionButtonDefault, sectionsList);
					bt.onClick.AddListener(() =>
					                        {
						app.coreGame.TestSection(sec);
					} );
					bt.GetComponentInChildren<Text>().text = sec.name;
				}
			}

		InitAbTest();

		// The test button stays hidden until a typed name matches a section.
		testSectionButton.SetActive(false);
		currentTestSection = null;
	}

	void InitAbTest()
	{
		app.onCohortChanged.AddListener(UpdateInfo);

		// The settings asset is loaded from Resources by the name "VoodooSettings", and one button
		// is made for each running A/B test cohort.
		VoodooSettings settingsInstance = Resources.Load<VoodooSettings>("VoodooSettings");
		var cohorts = settingsInstance.RunningABTests;
		foreach (string cohort in cohorts)
		{
			var go = Instantiate(abCohortDefault, abList);
			go.onClick.AddListener(() =>
					{
					app.SetPlayerCohort(cohort);
					UpdateInfo();
					}
				);
			go.GetComponentInChildren<Text>().text = cohort;
		}

		abCohortDefault.onClick.AddListener(() =>
			{
			// The template button sets the cohort to null.
			app.SetPlayerCohort(null);
			UpdateInfo();
			});
	}

	void onEditSectionName(string arg0)
	{
		var sections = app.coreGame.coreDef.basicSections.Concat(app.coreGame.coreDef.bossSections).Select(sp => sp.element).ToList();
		// Find returns the first exact name match or null; a name shared by a basic and a boss
		// section picks the basic one.
		var found = sections.Find(s => s.name == arg0);

		currentTestSection = found;

		testSectionButton.SetActive(currentTestSection != null);
	}

	public void TestSection()
	{
		if (currentTestSection != null)
		{
			app.coreGame.TestSection(currentTestSection);
		}
	}

	void Start()
	{
		UpdateInfo();
	}

	void UpdateInfo()
	{
		infos.text = "Version : " + VersionUtils.GetVersionData().GetFullDebugVersion() +
			"\n A/B Cohort : " + VoodooSauce.GetPlayerCohort();
	}

	void onEditBgColor(string arg0)
	{
		Color newColor;
		// Input that fails to parse, for example a bad hex string, is ignored and leaves the
		// current colour unchanged.
		if (ColorUtility.TryParseHtmlString(arg0, out newColor))
		{
			camera.backgroundColor = newColor;
			bgColorImg.color = newColor;
		}
	}

	public void ToggleUi(bool on)
	{
		uiObject.gameObject.SetActive(on);
	}

	public void ToggleUiProgression(bool on)
	{
		uiProgressionBar.gameObject.SetActive(on);
	}

	public void ToggleCanon(bool on)
	{
		canon.gameObject.SetActive(on);
	}

	public void ToggleChest(bool on)
	{
		chest.gameObject.SetActive(on);
	}

	public void ToggleuiPopping(bool on)
	{
		uiPopping.gameObject.SetActive(on);
	}

	public void ToggleuiBallCount(bool on)
	{
		uiBallCount.gameObject.SetActive(on);	
	}

	public void ToggleFingerTracking(bool on)
	{
		fingerTrackingObject.gameObject.SetActive(on);
	}

	public void ToggleToggleVisible(bool on)
	{
		// Inverted: turning visibility on clears forceUnlockHideToggle.
		debugToggle.forceUnlockHideToggle = !on;
	}

	public void ToggleCheatInfinite(bool on)
	{
		app.coreGame.CheatInfiniteBalls = on;
	}

	public void ToggleHideBg(bool on)
	{
		if (!on)
		{
			// NameToLayer gives the BG layer index; the shift makes its mask bit, OR adds it with
			// a skybox clear, and AND NOT removes it so the solid backgroundColor shows.
			camera.cullingMask = camera.cullingMask | (1 << LayerMask.NameToLayer("BG"));
			camera.clearFlags = CameraClearFlags.Skybox;
		}
		else
		{
			camera.cullingMask = camera.cullingMask & ~(1 << LayerMask.NameToLayer("BG"));
			camera.clearFlags = CameraClearFlags.SolidColor;
		}
	}

}
