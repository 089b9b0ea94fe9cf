// Prints what the screen shows: each open panel's texts, counters, toggles, gauges and buttons, then the targets to tap.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public partial class Game
	{
		/// <summary>
		/// Holds the Time.time at which Screen first printed each popup object; entries stay for
		/// the session.
		/// </summary>
		readonly Dictionary<GameObject, float> popupSeen = new Dictionary<GameObject, float>();
		const float PopupTime = 1.5f;

		/// <summary>
		/// Prints the active panels under the menus root, any unlock notice, then the stage and the
		/// debug items.
		/// </summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			foreach (Transform t in UI.transform)
				if (t.gameObject.activeInHierarchy)
					Panel(sb, t.gameObject);
			if (notifAnim.GetBool("Show"))
			{
				notifAnim.ResetTrigger("Show");
				// An active canonTitle picks the "CANON" wording; anything else prints "AMBIANCE".
				bool canon = ((GameObject)Wire.Get(SkinNotif, "canonTitle")).activeSelf;
				sb.AppendLine("** NEW " + (canon ? "CANON" : "AMBIANCE") + " SKIN UNLOCKED! (see Skins) **");
			}
			var items = new List<string>();
			int n = 0, falling = 0;
			// Dead targets are skipped. A non-kinematic body that is awake is only counted as
			// falling, while its position changes. Every other target gets a tap point, and only
			// non-boss targets take a #n number.
			foreach (var t in UnityEngine.Object.FindObjectsOfType<HitTarget>().Where(h => !h.Dead))
			{
				var body = t.GetComponent<Rigidbody>();
				if (body != null && !body.isKinematic && !body.IsSleeping())
					falling++;
				else
					items.Add(t.GetComponent<Boss>() != null ? $"BOSS {t.RemainingHitCount}/{t.hitCount} hits {Pos(t)}" : $"#{++n} {Pos(t)}");
			}
			if (falling > 0)
				items.Add($"(+{falling} falling)");
			foreach (var p in UnityEngine.Object.FindObjectsOfType<BombBallPickup>())
				items.Add("FIREBALL pickup " + Pos(p));
			// The stage and its targets are hidden during WARMUP.
			if (Core.CurrentState != CoreController.GameState.WARMUP)
			{
				sb.AppendLine("== Stage ==" + (Core.NextIsExplosing ? " (fireball loaded: next ball explodes)" : ""));
				Line(sb, "targets (tap X Y)", items, " ");
			}
			foreach (var go in new[] { debugToggle, DebugPanel.gameObject })
				if (go.activeInHierarchy)
					Panel(sb, go);
			return sb.ToString();
		}

		/// <summary>
		/// Projects through Cam into pixels with 0,0 at the bottom left, as Help states, rounded to
		/// whole pixels; a target at the screen centre prints "(540,960)".
		/// </summary>
		string Pos(Component c)
		{
			var p = Cam.WorldToScreenPoint(c.transform.position);
			return $"({(int)Math.Round(p.x)},{(int)Math.Round(p.y)})";
		}

		/// <summary>
		/// An empty list prints nothing. A line wraps once adding the next item would pass 110
		/// characters, and continuation lines start with four spaces. The first item after the
		/// title takes a plain space; later items take sep.
		/// </summary>
		static void Line(StringBuilder sb, string title, List<string> items, string sep = ", ")
		{
			if (items.Count == 0)
				return;
			var line = new StringBuilder("  " + title + ":");
			foreach (var i in items)
			{
				if (line.Length + i.Length > 110)
				{
					sb.AppendLine(line.ToString());
					line.Clear().Append("    ");
				}
				line.Append(line.Length > title.Length + 3 ? sep : " ").Append(i);
			}
			sb.AppendLine(line.ToString());
		}

		void Panel(StringBuilder sb, GameObject panel)
		{
			var values = new List<string>();
			var buttons = new List<string>();
			var pops = new List<string>();
			Walk(panel.transform, values, buttons, pops);
			// A panel with no values, no popups and at most two buttons prints on one line.
			if (values.Count + pops.Count == 0 && buttons.Count < 3)
			{
				sb.AppendLine("== " + panel.name + " == " + string.Join(" ", buttons));
				return;
			}
			sb.AppendLine("== " + panel.name + " ==");
			Line(sb, "shows", values);
			Line(sb, "popups", pops, " ");
			Line(sb, "buttons (click NAME)", buttons, " ");
		}

		void Walk(Transform t, List<string> values, List<string> buttons, List<string> pops)
		{
			var go = t.gameObject;
			// Each active child of the popup container prints inside angle brackets while
			// PopupAlive holds. Its buttons join the panel's button list.
			if (t == popups)
			{
				foreach (Transform p in t)
				{
					var items = new List<string>();
					if (p.gameObject.activeSelf && PopupAlive(p.gameObject))
						Walk(p, items, buttons, pops);
					if (items.Count > 0)
						pops.Add("<" + string.Join(" ", items) + ">");
				}
				return;
			}
			string name = Norm(go.name);
			// Section pips print x for done, > for current and o for pending, with B or S added
			// for names starting "Boss" or "Bonus". "(Clone)" copies keep that prefix, e.g.
			// "sections [x > o oB]". The pip children are not walked further.
			var pips = t.Cast<Transform>().Where(ch => ch.gameObject.activeSelf).Select(ch => ch.GetComponent<UISectionSlot>()).Where(p => p != null).ToList();
			if (pips.Count > 0)
			{
				values.Add("sections [" + string.Join(" ", pips.Select(p => (((GameObject)Wire.Get(p, "doneMark")).activeSelf ? "x"
					: ((GameObject)Wire.Get(p, "currentMark")).activeSelf ? ">" : "o") + (p.name.StartsWith("Boss") ? "B" : p.name.StartsWith("Bonus") ? "S" : ""))) + "]");
				return;
			}
			// A skin slot reads its state from the animator: "(locked)" without Unlocked,
			// otherwise "(current)" if Current is set, plus "(new)" while its notif is active.
			// Children are not walked, so a button's label is not also printed as a value.
			if (go.GetComponent<Button>() is Button b && b.enabled)
			{
				string label = LabelOf(b);
				if (go.GetComponent<UISkinSlotBase>() != null)
				{
					var anim = go.GetComponent<Animator>();
					label += !anim.GetBool("Unlocked") ? " (locked)" : anim.GetBool("Current") ? " (current)" : "";
					if (((GameObject)Wire.Get(go.GetComponent<UISkinSlotBase>(), "notif")).activeSelf)
						label += " (new)";
				}
				buttons.Add("[" + label + "]");
				return;
			}
			if (go.GetComponent<Toggle>() is Toggle tg)
			{
				values.Add(name + ":" + (tg.isOn ? "on" : "off"));
				return;
			}
			// One object can add several entries. A non-empty TextWrapper takes precedence over a
			// plain Text.
			if (go.GetComponent<InputField>() is InputField f)
				values.Add(name + ":'" + f.text + "' (type " + name + " TEXT)");
			if (go.GetComponent<UIIncrementableCounter>() is UIIncrementableCounter c)
				values.Add(name + " " + c.DisplayedValue);
			if (go.GetComponent<TextWrapper>() is TextWrapper w && !string.IsNullOrEmpty(w.text))
				values.Add(name + ": " + w.text.Replace("\n", " "));
			else if (go.GetComponent<Text>() is Text tx && !string.IsNullOrEmpty(tx.text))
				values.Add(tx.text);
			// A registered gauge prints its fill as a percentage: a fillAmount of 0.75 prints
			// "75%".
			if (go.GetComponent<Image>() is Image img && gauges.Contains(img))
				values.Add(name + " " + (int)Math.Round(img.fillAmount * 100) + "%");
			// Only active children are walked, so hidden marks, notices and panels print nothing.
			foreach (Transform ch in t)
				if (ch.gameObject.activeSelf)
					Walk(ch, values, buttons, pops);
		}

		/// <summary>
		/// A popup stays listed for 1.5 seconds of game time after Screen first saw it. A
		/// LevelCleared popup stays listed for as long as it is active.
		/// </summary>
		bool PopupAlive(GameObject go)
		{
			if (!popupSeen.TryGetValue(go, out float seen))
				popupSeen[go] = seen = Time.time;
			return Time.time - seen < PopupTime || go.GetComponent<UILevelCleared>() != null;
		}
	}
}
