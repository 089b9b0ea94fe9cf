// The console host's game: builds the scene, runs frames, takes typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public partial class Game
	{
		/// <summary>
		/// Printed once at startup, and returned by Run for any unknown command and for any known
		/// one whose case guard fails, such as "tap 10" with one number.
		/// </summary>
		public const string Help = "Commands: tap X Y (screen pixels, 0 0 = bottom left) | click NAME | toggle NAME on|off | type NAME TEXT | wait SECONDS | menu OBJECT ITEM | quit";

		/// <summary>
		/// Resets the engine host before configuring it, so each Game starts on a fresh host.
		/// Platform, the 1080x1920 screen and the prefs path are set before Build, so every
		/// component created there sees them. Thirty frames then run before the caller prints the
		/// first screen.
		/// </summary>
		public Game(string prefsPath)
		{
			EngineHost.Reset();
			EngineHost.SetPlatform(RuntimePlatform.Android);
			EngineHost.SetScreen(1080, 1920);
			EngineHost.PlayerPrefsPath = prefsPath;
			Build();
			Frames(30);
		}

		/// <summary>
		/// Steps the host n times and then syncs the settings menu with its animator. An n of zero
		/// or less runs no frame but still does the sync.
		/// </summary>
		public void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				EngineHost.Frame();
			// The settings menu's animation shows it while its "visible" bool is set.
			settings.SetActive(settingsAnim.GetBool("visible"));
		}

		/// <summary>Runs one command line and returns the screen (or a message and the screen).</summary>
		public string Run(string commandLine)
		{
			// Splits at the first space only, so parts[1] keeps names that contain spaces. Null or
			// blank input yields no parts and just reprints the screen.
			var parts = (commandLine ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return Screen();
			string cmd = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "", msg = null;
			// args feeds argument counts and single-word arguments, while rest keeps the full
			// multi-word remainder.
			var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (cmd)
			{
				// Coordinates parse with the invariant culture, so "540.5" works under any locale.
				// The press and the release land on separate host frames. Frames(1) also re-syncs
				// the settings menu, and this case returns before the two extra frames below.
				case "tap" when args.Length == 2 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					&& float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y):
					EngineHost.SetMouse(new Vector2(x, y), true);
					EngineHost.Frame();
					EngineHost.SetMouse(new Vector2(x, y), false);
					Frames(1);
					return Screen();
				// The whole remainder is the name, so "click No Cohort" looks up "No Cohort"; Find
				// tries object names before labels.
				case "click":
					var button = Find<Button>(rest);
					if (button == null)
						msg = "No active button '" + rest + "'.";
					else
						button.onClick.Invoke();
					break;
				case "toggle" when args.Length >= 2:
					// The state is the last word and the name is everything before the last space,
					// so "toggle Infinite Balls on" looks up "Infinite Balls". The guard of two or
					// more args ensures rest contains a space, so LastIndexOf is not -1. Assigning
					// isOn runs the toggle's onValueChanged listeners when the value changes.
					var toggle = Find<Toggle>(rest.Substring(0, rest.LastIndexOf(' ')).Trim());
					string state = args[^1].ToLowerInvariant();
					if (toggle == null || (state != "on" && state != "off"))
						msg = "Usage: toggle NAME on|off (an active toggle).";
					else
						toggle.isOn = state == "on";
					break;
				case "type" when args.Length >= 1:
					// Only the first word names the field. The text is rest after that word and
					// may contain spaces. rest starts with args[0] because both come from the same
					// trimmed string. Setting text does not raise onEndEdit, so it is invoked
					// explicitly.
					var field = Find<InputField>(args[0]);
					if (field == null)
						msg = "No active input field '" + args[0] + "'.";
					else
					{
						field.text = rest.Substring(args[0].Length).Trim();
						field.onEndEdit.Invoke(field.text);
					}
					break;
				case "wait" when args.Length == 1 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float s):
					// Counts 60 frames per second, rounded, with a minimum of one: "wait 0.5" runs
					// 30 frames, and "wait 0" or a negative value runs 1.
					Frames(Math.Max(1, (int)Math.Round(s * 60)));
					return Screen();
				case "menu" when args.Length >= 2:
					// The first word is the object name and the rest is the menu item, so item
					// names may contain spaces.
					msg = ContextMenu(args[0], rest.Substring(args[0].Length).Trim());
					break;
				case "quit":
					// Prints nothing; stopping the session is left to the caller.
					return "";
				default:
					msg = Help;
					break;
			}
			// Gives the command's listeners two frames to take effect before the screen is read.
			Frames(2);
			return (msg != null ? msg + "\n" : "") + Screen();
		}

		/// <summary>
		/// Strips the "(Clone)" suffix Unity adds to instantiated copies, so copies match their
		/// template's name; null becomes "".
		/// </summary>
		static string Norm(string s) => (s ?? "").Replace("(Clone)", "").Trim();

		/// <summary>The active, enabled T whose object name matches, else whose label matches; the one drawn on top (last) wins.</summary>
		T Find<T>(string name) where T : Selectable
		{
			// GetComponentsInChildren without includeInactive skips objects that are inactive in
			// the hierarchy. Reversing puts later siblings first. A name match anywhere beats any
			// label match.
			var all = Root.GetComponentsInChildren<T>().Where(c => c.enabled).Reverse().ToList();
			return all.FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase))
				?? all.FirstOrDefault(c => string.Equals(LabelOf(c), name, StringComparison.OrdinalIgnoreCase));
		}

		static string LabelOf(Component c)
		{
			// A skin slot shows its skin asset's name. A slot whose skinDef value is not a
			// SkinBase reads as "Random". Other selectables use their first child Text, else their
			// cleaned object name.
			var slot = c.GetComponent<UISkinSlotBase>();
			if (slot != null)
				return (Wire.Get(slot, "skinDef") as SkinBase)?.name ?? "Random";
			var text = c.GetComponentInChildren<Text>();
			return text != null ? text.text : Norm(c.name);
		}

		/// <summary>Invokes an editor [ContextMenu] item on the first object of that name that offers it (active ones first; a GameObject's components or an asset).</summary>
		string ContextMenu(string objectName, string item)
		{
			var targets = new List<object>();
			// OrderBy is stable, so hierarchy order is kept within the active group and within the
			// inactive group. A Resources asset of the same name is tried after all game objects.
			foreach (var go in EngineHost.AllGameObjects.Where(g => string.Equals(Norm(g.name), objectName, StringComparison.OrdinalIgnoreCase)).OrderBy(g => g.activeInHierarchy ? 0 : 1))
				targets.AddRange(go.GetComponents<MonoBehaviour>());
			var asset = Resources.Load<ScriptableObject>(objectName);
			if (asset != null)
				targets.Add(asset);
			// Walks each target's own type and every base type with DeclaredOnly, so each declared
			// method is visited once. Only parameterless methods qualify, with one entry per
			// ContextMenu attribute.
			var items = (from t in targets
				from type in Chain(t.GetType())
				from m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				from a in m.GetCustomAttributes<UnityEngine.ContextMenu>()
				where m.GetParameters().Length == 0
				select (t, m, a.menuItem)).ToList();
			// The first match in target order wins. A default tuple with a null method means no
			// match. The error lists the distinct item names that do exist.
			var found = items.FirstOrDefault(i => string.Equals(i.menuItem, item, StringComparison.OrdinalIgnoreCase));
			if (found.m == null)
				return targets.Count == 0 ? "No object '" + objectName + "'." : "No menu item '" + item + "' on " + objectName + " (items: " + string.Join(", ", items.Select(i => i.menuItem).Distinct()) + ").";
			// An exception thrown by the item is unwrapped and logged instead of ending the
			// session. Returning null tells Run there is no message.
			try { found.m.Invoke(found.t, null); }
			catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
			return null;
		}

		/// <summary>
		/// Yields t, then each base type up to object; a null t yields nothing.
		/// </summary>
		static IEnumerable<Type> Chain(Type t)
		{
			for (; t != null; t = t.BaseType)
				yield return t;
		}
	}
}
