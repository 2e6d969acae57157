using UnityEngine;
using System.Collections.Generic;

namespace Moon.Core
{
	/// <summary>
	/// The texts of the loaded language, from the Texts table in Resources: one row a key, one
	/// column a language in the order of Language.
	/// </summary>
	public static class LanguageManager
	{
		private static Dictionary<string, string> texts = new Dictionary<string, string> ();

		public static void Load (Language language)
		{
			texts.Clear ();
			string[] lines = Resources.Load<TextAsset> ("Texts").text.Split ('\n');
			// The first line names the columns.
			for (int i = 1; i < lines.Length; i++) {
				string[] columns = lines [i].TrimEnd ('\r').Split ('\t');
				if (columns.Length > (int)language + 1) {
					texts [columns [0]] = columns [(int)language + 1];
				}
			}
		}

		/// <summary>
		/// A key with no text shows as itself.
		/// </summary>
		public static string GetText (string key)
		{
			string text;
			if (key != null && texts.TryGetValue (key, out text)) {
				return text;
			}
			return key;
		}
	}
}
