// Replacement for the toolkit library OHM.UnityToolkit (localization: a key/text table): small, written from its callers.
using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit.Localization
{
	public class LocalizationManager : UniqueInstance<LocalizationManager>
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public string text;
		}

		public List<Entry> table = new List<Entry>();

		/// <summary>The text of key; an unknown key comes back as itself.</summary>
		public string Localize(string key) => table.Find(e => e.key == key)?.text ?? key;
	}
}
